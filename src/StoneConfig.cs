using UnityEngine;
public class StoneConfig : SkillBaseConfig
{
    public int m_count = 1;
    public float m_followTime = 2.0f;
    public float m_delayTime = 1.0f;
    public float m_speed = 1.0f;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_Stone;
        // Runs m_count casts, with no position list.
        m_skillCount = m_count;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
