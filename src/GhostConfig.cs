/*
 * Configures a ghost skill that always counts as a single cast, with prefab, lifetime, speed,
 * volume and ray settings.
 */
using UnityEngine;
public class GhostConfig : SkillBaseConfig
{
    public GameObject m_prefab;
    public float m_life;
	public float m_speed;
	public Vector2 m_volume;
    public bool m_ray;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_Ghost;
        m_skillCount = 1;
    }
}
