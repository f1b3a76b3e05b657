/*
 * Adds no behaviour of its own; damage and every hook come unchanged from AttackBulletBase.
 */
using UnityEngine;

public class AttackBulletArcane : AttackBulletBase
{
}
