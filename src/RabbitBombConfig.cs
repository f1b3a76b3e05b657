/*
 * Configures rabbit-bomb casts, one per born grid, with separate speed and volume values for the
 * rabbit and for its bomb.
 */
using UnityEngine;

public class RabbitBombConfig : SkillBaseConfig
{
    public Vector2Int[] m_bornPoses;
    public GameObject m_prefab;
    public bool m_breakBarrier;
    public float m_bombSpeed = 1.0f;
    public Vector2 m_bombvolume = new Vector2(1.0f, 1.0f);
    public bool m_bombBreakBarrier;

    public float m_rabbitSpeed = 1.0f;
    public Vector2 m_volume = new Vector2(0.5f, 0.5f);

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_RabbitBomb;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("rabbit bomb configs pos not config " + gameObject.name);
        }
    }

    public Vector2Int GetBornGrid(Vector2Int heroPos)
    {
        int x = m_bornPoses[m_curDoSkill].x;
        int y = m_bornPoses[m_curDoSkill].y;
        // 100 and 99 equal the RandPos and HeroPos markers. 100 becomes a random column or row,
        // and 99 in either coordinate returns the hero's grid. Randomizing happens first, so (100,
        // 99) still returns heroPos.
        if (x == 100)
        {
            x = Random.Range(0, Scene.ColCount);
        }
        if (y == 100)
        {
            y = Random.Range(0, Scene.RowCount);
        }
        if (x == 99 || y == 99)
        {
            return heroPos;
        }
        return new Vector2Int(x, y);
    }
}
