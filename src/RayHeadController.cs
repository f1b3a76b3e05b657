/*
 * Controls a ray head's come and out animations and passes animation event names on to
 * m_actionEvent. It also stretches three groups of ray sprites. Start caches each group's original
 * scales. Scale then multiplies the X group's x, the Y group's y and the Z group's z from those
 * cached values, so Start must have run before Scale is called.
 */
using UnityEngine;
using System;
public class RayHeadController : MonoBehaviour
{

    public Animator m_animator;
    public SpineHelper m_spine;
    public Action<string> m_actionEvent;
    public Transform[] m_raySpriteX;
    public Transform[] m_raySpriteY;
    public Transform[] m_raySpriteZ;
    private Vector3[] m_orgScaleX;
    private Vector3[] m_orgScaleY;
    private Vector3[] m_orgScaleZ;
    public GameObject m_rayEffect;
    // Use this for initialization
    void Start()
    {
        // A cache array is created only for a non-empty group. Scale's loops never run over an
        // empty group, so a null cache is never read.
        if (m_raySpriteX.Length > 0)
        {
            m_orgScaleX = new Vector3[m_raySpriteX.Length];
            for (int c = 0; c < m_raySpriteX.Length; c++)
            {
                m_orgScaleX[c] = m_raySpriteX[c].localScale;
            }
        }
        if (m_raySpriteY.Length > 0)
        {
            m_orgScaleY = new Vector3[m_raySpriteY.Length];
            for (int c = 0; c < m_raySpriteY.Length; c++)
            {
                m_orgScaleY[c] = m_raySpriteY[c].localScale;
            }
        }
        if (m_raySpriteZ.Length > 0)
        {
            m_orgScaleZ = new Vector3[m_raySpriteZ.Length];
            for (int c = 0; c < m_raySpriteZ.Length; c++)
            {
                m_orgScaleZ[c] = m_raySpriteZ[c].localScale;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnAniCallBack(string name)
    {
        // Every event name reaches the listener without filtering; with no listener the event is
        // dropped.
        if (m_actionEvent != null)
        {
            m_actionEvent(name);
        }
    }

    public void PlayCome()
    {
        m_animator.Play("ComeAni");
    }

    public void PlayOut()
    {
        // The ray effect is hidden before the out animation starts.
        m_rayEffect.SetActive(false);
        m_animator.Play("OutAni");
    }

    public void Scale(float scale, int offset)
    {
        for (int c = 0; c < m_raySpriteX.Length; c++)
        {
            // With scale 0.5, an X sprite cached at (2, 1, 1) becomes (1, 1, 1).
            m_raySpriteX[c].localScale = new Vector3(m_orgScaleX[c].x * scale, m_orgScaleX[c].y, m_orgScaleX[c].z);
        }
        for (int c = 0; c < m_raySpriteY.Length; c++)
        {
            m_raySpriteY[c].localScale = new Vector3(m_orgScaleY[c].x, m_orgScaleY[c].y * scale, m_orgScaleY[c].z);
        }
        for (int c = 0; c < m_raySpriteZ.Length; c++)
        {
            m_raySpriteZ[c].localScale = new Vector3(m_orgScaleZ[c].x, m_orgScaleZ[c].y, m_orgScaleZ[c].z * scale);
        }
    }
}
