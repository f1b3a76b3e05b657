/*
 * Chooses the cell where each circle-card step is born and the direction the card will travel from
 * it. GetBornGrid reads the current step's entry (m_curDoSkill) from m_bornPoses and replaces
 * RandPos placeholders with a random edge or cell. It then sets m_curDirection so the card heads
 * inward from the side where it starts.
 */
using UnityEngine;

public class CircleCardConfig : SkillBaseConfig
{
    public Vector2Int[] m_bornPoses;
    public GameObject m_cardInLevePrefab;
    public float m_speed;
    public float m_bezierSpeed = 10;
    public Vector2 m_volume;
    [HideInInspector]
    public Direction m_curDirection;
    void Start()
    {
        m_skillType = SkillType.ST_CircleCard;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("circle card configs pos not config " + gameObject.name);
        }
    }

    public Vector2Int GetBornGrid()
    {

        int x = m_bornPoses[m_curDoSkill].x;
        int y = m_bornPoses[m_curDoSkill].y;
        // When both axes are random, one of four sides just outside the grid is picked. The other
        // axis keeps RandPos and is filled below, so n == 0 gives x = -1 and a random row.
        if (x == RandPos && y == RandPos)
        {
            int n = Random.Range(0, 4);
            if (n == 0)
            {
                x = -1;
            }
            else if (n == 1)
            {
                x= Scene.ColCount;
            }
            else if (n == 2)
            {
                y = -1;
            }
            else 
            {
                y = Scene.RowCount;
            }
        }

        // Only one axis is filled in. If x is still 100 here, y is left as it is.
        if (x == RandPos)
        {
            x = Random.Range(0, Scene.ColCount);
        }else if (y == RandPos)
        {
            y = Random.Range(0, Scene.RowCount);
        }
        // The direction points back into the grid: x = -1 (left of column 0) gives RIGHT, and y =
        // RowCount gives UP. A cell inside the grid falls through to LEFT.
        if (x <= -1)
        {
            m_curDirection = Direction.RIGHT;
        }
        else if (x >= Scene.ColCount)
        {

            m_curDirection = Direction.LEFT;
        }
        else if (y <= -1)
        {
            m_curDirection = Direction.DOWN;
        }
        else if (y >= Scene.RowCount)
        {
            m_curDirection = Direction.UP;
        }
        else
        {
            m_curDirection = Direction.LEFT;
        }
        return  new Vector2Int(x, y);
    }
};
