/*
 * Configures follow-bullet casts, one per born grid. GetBornGrid returns the grid for the current
 * cast index, so callers must check Valid first to stay inside the array.
 */
using UnityEngine;
public class FollowBulletConfig : SkillBaseConfig
{
    public float m_life;
	public float m_speed;
	public Vector2 m_volume;
    public Vector2 m_bombArea;
    public Vector2Int[] m_bornPoses;
    public bool m_bindBone;
    public bool m_left;
    public float m_bornTime = 1f;

	// Use this for initialization
	void Start()
	{
		m_skillType = SkillType.ST_FollowBullet;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("follow configs pos not config " + gameObject.name);
        }
	}

    public Vector2Int GetBornGrid()
    {
        return m_bornPoses[m_curDoSkill];
    }
}
