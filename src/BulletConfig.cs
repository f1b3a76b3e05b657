using UnityEngine;

/// <summary>
/// m_direction holds one entry per shot, and its length sets the skill count.
/// </summary>
public class BulletConfig : SkillBaseConfig
{
    public Direction[] m_direction;
    public float m_aimTime = 2.0f;
    public float m_speed = 10;
    public int m_shootCount = 1;
    public float m_shootGap = 1.5f;

    // Start is called before the first frame update
    void Start()
    {
        m_skillType = SkillType.ST_Bullet;
        m_skillCount = m_direction.Length;
        if (m_skillCount == 0)
        {
            Debug.LogError("bullet config err!" + name);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// m_curDoSkill must stay below m_direction.Length.
    /// </summary>
    public Direction GetDirection()
    {
        return m_direction[m_curDoSkill];
    }
};
