/*
 * Configures ray casts, one per integer in m_bornPoses, with a fixed direction, offset options,
 * lifetime and pre-animation time. GetBornGrid returns the integer for the current cast index.
 */
using UnityEngine;
public class RayConfig : SkillBaseConfig
{
    public GameObject m_rayInLevelPrefab;
    public bool m_offsetRandom;
    public int m_offset;
    public float m_life;
    public Direction m_direct;
    public int[] m_bornPoses;
    public float m_preAniTime = 0.5f;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_Ray;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("ray configs pos not config " + gameObject.name);
        }
    }

    public int GetBornGrid()
    {
        return m_bornPoses[m_curDoSkill];
    }

}
