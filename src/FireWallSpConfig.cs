/*
 * Places several rectangular fire-wall blocks around centers taken from one randomly chosen preset
 * group. Reset fills the inherited born-position array with m_count blocks of m_width by m_height
 * grids, one block after another, and records each block's first index. GetPreEffect and
 * GetEffectPos look up those indexes. As a result only the first cast of each block gets the
 * pre-effect, with that block's center as the effect position.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireWallSpConfig : FireWallConfig
{
    public PosGroup[] m_centerPos;
    public int m_width = 1;
    public int m_height = 1;
    public int m_count = 1;
    List<Vector2> m_center = new List<Vector2>();
    List<int> m_effectIndexs = new List<int>();

	// Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_FireWall;
        // Each preset group must hold exactly m_count centers, because Reset reads one center per
        // block.
        if (m_centerPos.Length == 0)
        {
            Debug.LogError("sp fire wall center pos err!");
        }
        foreach (var p in m_centerPos)
        {
            if (p.m_pos.Length != m_count)
            {
                Debug.LogError("sp fire wall center pos err!");
            }
        }
	}

    public override GameObject GetPreEffect()
    {
        if (m_effectIndexs.Contains(m_curDoSkill))
        {
            return m_preEffectPrefab;
        }
        return null;   
    }

    public override void Reset()
    {
        base.Reset();
        // The position array is rebuilt only when the cast count is unset or differs from width ×
        // height × count.
        if (m_skillCount == 0 || m_skillCount != m_width * m_height * m_count)
        {
            m_skillCount = m_width * m_height * m_count;
            m_bornPoses = new Vector2Int[m_skillCount];
            for (int c = 0; c < m_count; ++c)
            {
                m_effectIndexs.Add(c * (m_width * m_height));
            }
        }
        RandCenterGrid();
        // Subtracting half the size and applying Ceil centers each block: width 3 around x 5 gives
        // columns 4, 5, 6, and width 2 around x 5 gives columns 4, 5.
        float diffX = m_width / 2.0f; 
        float diffY = m_height / 2.0f;
        for (int c = 0; c < m_count; ++c)
        {
            Vector2 center = m_center[c];
            int firstIndex = c * (m_width * m_height);
            for (int row = 0; row < m_height; ++row)
            { 
                int y = (int)Mathf.Ceil(center.y - diffY + row);
                for (int col = 0; col < m_width; ++col)
                {
                    int x = (int)Mathf.Ceil(center.x - diffX + col);
                    // Cells are stored row by row inside each block, after all cells of the
                    // earlier blocks.
                    m_bornPoses[firstIndex + row * m_width + col] = new Vector2Int(x, y);
                }
            }
        }
    }

    public override Vector3 GetEffectPos()
    {
        // Compares the current cast index with each block's start index; any other cast falls back
        // to m_effectPos.
        for (int c = 0; c < m_effectIndexs.Count; ++c)
        {
            if (m_effectIndexs[c] == m_curDoSkill)
            {
                return m_center[c];
            }
        }
        return m_effectPos;
    }

    void RandCenterGrid()
    {
        m_center.Clear();
        // The integer form of Random.Range excludes its upper bound, so the chosen group index is
        // always in range.
        var group = m_centerPos[Random.Range(0, m_centerPos.Length)];
        foreach (var pos in group.m_pos)
        {
            m_center.Add(pos);
        }
    }
}
