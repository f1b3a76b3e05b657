/*
 * Builds the fire wall's cells as an m_width by m_height rectangle around a center cell. The
 * rectangle is rebuilt on every Reset, so RandPos centers are drawn again each time.
 */
using UnityEngine;

public class FireWallRandConfig : FireWallConfig
{
    public int m_width = 1;
    public int m_height = 1;
    public Vector2Int m_centerGrid = new Vector2Int(0,0);
    void Start()
    {
        m_skillType = SkillType.ST_FireWall;
    }

    public override void Reset()
    {
        base.Reset();
        Vector2Int center = m_centerGrid;
        if (center.x == RandPos)
        {
            center.x=Random.Range(0,Scene.ColCount);
        }
        if (center.y == RandPos)
        {
            center.y=Random.Range(0,Scene.RowCount);
        }

        int halfW = (int)Mathf.Floor(m_width / 2.0f);
        int halfH = (int)Mathf.Floor(m_height / 2.0f);

        // The center is clamped so the rectangle stays inside the grid. For example, width 3 on 10
        // columns gives halfW 1 and a center x in 1..8, so the edge cases cover columns 0..2 or
        // 7..9.
        center.x = Mathf.Clamp(center.x, halfW, Scene.ColCount+ halfW - m_width);
        center.y = Mathf.Clamp(center.y, halfH, Scene.RowCount+ halfH - m_height);

        // The array is reallocated only when the cell count changes. Otherwise it is overwritten
        // row by row at index i * m_width + j.
        if (m_skillCount == 0 || m_skillCount != m_width * m_height)
        {
            m_skillCount = m_width * m_height;
            m_bornPoses = new Vector2Int[m_skillCount];
        }
        for (int i = 0; i < m_height; ++i)
        {
            int y = center.y - halfH + i;
            for (int j = 0; j < m_width; ++j)
            {
                int x = center.x - halfW + j;
                m_bornPoses[i * m_width + j] = new Vector2Int(x,y);
            }
        }
        // The effect sits at the rectangle's middle in grid units. Even sizes land between cells;
        // for example, width 2 puts it half a column right of the leftmost cell.
        m_effectPos=new Vector2(center.x- halfW + (m_width-1) * 0.5f, center.y - halfH + (m_height - 1) * 0.5f);
    }
};
