/*
 * Moves an object between its start position and a follow mode. Start records the origin;
 * SetFollowObject stores the offset from target to origin, and FollowTarget makes Update pin the
 * object to the target plus that offset while hiding a named slot on the boss Spine. ResetPos
 * restores the slot, stops following and eases the object back to its origin at m_speed.
 */
using UnityEngine;

public class Level3BulletMoveController : MonoBehaviour
{
    private Vector3 m_origPos;
    private float m_moveTimeLeft;
    private float m_moveTime;
    private Vector3 m_prePos;

    public bool m_boss;
    public float m_speed = 5;

    private bool m_follow = false;
    private GameObject m_followTarget;
    private Vector3 m_offsetTraget;

    // Use this for initialization
    void Start ()
    {
        m_origPos = this.transform.position;
    }

    // Update is called once per frame
    void Update ()
    {
        if(m_moveTimeLeft > 0)
        {
            m_moveTimeLeft -= Time.deltaTime;
            m_moveTimeLeft = Mathf.Max(0, m_moveTimeLeft);

            // As time left falls from m_moveTime to 0, the lerp runs from the return's start
            // position to the origin; e.g. 2 units at speed 5 take 0.4 seconds.
            transform.position = Vector3.Lerp(m_origPos, m_prePos, m_moveTimeLeft / m_moveTime);
        }

        if (m_follow)
            transform.position = m_followTarget.transform.position + m_offsetTraget;
    }
    
    public void ResetPos()
    {
        if(m_follow)
        {
            SpineHelper spine = Boss.Instance.GetBossRender().m_spine;
            spine.SetSlotColorByName("boss3_zhuangshiqiang", Color.white);
        }
        m_follow = false;
        // At the origin the time is 0, so Update skips the lerp and never divides by it.
        m_moveTime = (this.transform.position - m_origPos).magnitude / m_speed;
        m_moveTimeLeft = m_moveTime;
        m_prePos = this.transform.position;
    }

    public void SetFollowObject(GameObject target)
    {
        m_followTarget = target;
        m_offsetTraget = m_origPos - target.transform.position;
    }

    public void FollowTarget()
    {
        m_follow = true;
        SpineHelper spine = Boss.Instance.GetBossRender().m_spine;
        spine.SetSlotColorByName("boss3_zhuangshiqiang", Color.clear);
    }
}
