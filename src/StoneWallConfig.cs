/*
 * Configures stone-wall casts, one per born grid. GetBornGrid returns the grid at the current cast
 * index, so Valid must hold before it is called.
 */
using UnityEngine;
public class StoneWallConfig : SkillBaseConfig
{
    public Vector2Int[] m_bornPoses;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_StoneWall;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("stone wall configs pos not config " + gameObject.name);
        }
    }

    public Vector2Int GetBornGrid()
    {
        return m_bornPoses[m_curDoSkill];
    }
}
