/*
 * Drives a hand animation that enters and leaves the scene, and shows or hides a separator line
 * alongside it.
 */
using UnityEngine;
using System;
public class Level3BulletSceneAni : MonoBehaviour
{
    private Animator m_animator;
    public SpineHelper m_handSpine;
    public GameObject m_upSepLine;
    public string m_lineSlotName;
    public Action m_callBack;
    private Vector3 m_orgPos;
    // Use this for initialization
    void Start()
    {
        m_animator = GetComponent<Animator>();
        // The animator stays frozen until PlayCome sets its speed back to 1. The start position is
        // saved so that every entry begins from the same place.
        m_animator.speed = 0;
        m_orgPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// On the "come" event the stored callback runs once and is then cleared, after which the line
    /// is shown.
    /// </summary>
    public void OnAniCallBack(string name)
    {
        if (name == "come")
        {
            if(m_callBack != null)
            {
                m_callBack();
            }
            m_callBack = null;
            ShowLine(true);
        }
    }

    public void PlayCome(Action callback)
    {
        transform.position = m_orgPos;
        m_callBack = callback;
        m_animator.speed = 1;
        m_animator.Play("HandComeAni");
        ShowLine(false);
    }

    public void PlayOut()
    {
        ShowLine(false);
        m_animator.Play("HandOutAni");
    }

    public void ShowLine(bool show)
    {
        // Uses the line object when one is assigned. Otherwise it switches the named Spine slot
        // between white and transparent.
        if(m_upSepLine)
        {
            m_upSepLine.SetActive(show);
        }
        else
        {
            Color color = show ? Color.white : Color.clear;
            m_handSpine.SetSlotColorByName(m_lineSlotName, color);
        }
        
    }
}
