/*
 * Serializable wrapper holding one array of 2D positions.
 */
using UnityEngine;

[System.Serializable]
public class PosGroup {
    public Vector2[] m_pos;
}
