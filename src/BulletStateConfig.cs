/*
 * Sets the bullet-state skill type and takes the step count from m_count, logging an error when
 * that count is zero.
 */
using UnityEngine;

public class BulletStateConfig : SkillBaseConfig
{
    public float m_life;
    public float m_speed;
    public int m_count;
    void Start()
    {
        m_skillType = SkillType.ST_BulletState;
        m_skillCount = m_count;
        if (m_count == 0)
        {
            Debug.LogError("count not config "+ gameObject.name);
        }
    }
};
