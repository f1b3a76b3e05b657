/*
 * Base for map click targets; subclasses override OnClick, which ScrollBigMap calls on a tap.
 */
using UnityEngine;

public class BaseClickTriger : MonoBehaviour
{
    public virtual void OnClick()
    {

    }
}
