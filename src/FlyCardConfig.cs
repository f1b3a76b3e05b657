/*
 * Configures flying-card casts, one per entry in m_bornPoses, and turns each entry into a start
 * grid and a travel direction. A coordinate equal to RandPos is replaced by a random value. The
 * direction comes from the side of the board the start grid lies on.
 */
using UnityEngine;
public class FlyCardConfig : SkillBaseConfig
{
	public GameObject m_cardInLevePrefab;
	public float m_speed;
	public Vector2 m_volume;
    public Vector2Int[] m_bornPoses;
    public bool m_breakBarrier;
    
    public float m_preAniTime = 0.5f;
    [HideInInspector]
    public Direction m_curDirection;

	// Use this for initialization
	void Start()
	{
		m_skillType = SkillType.ST_FlyCard;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0)
        {
            Debug.LogError("fly card configs pos not config " + gameObject.name);
        }
	}

    public Vector2Int GetBornGrid()
    {
        int x = m_bornPoses[m_curDoSkill].x;
        int y = m_bornPoses[m_curDoSkill].y;
        // When both coordinates are random, one of four edges just off the board is picked. The
        // other coordinate stays RandPos and is randomized below; for example, ran 0 gives x = -1
        // and then a random row.
        if (x == RandPos && y == RandPos)
        {
            int ran = Random.Range(0, 4);
            if (ran == 0)
            {
                x = -1;
            }
            else if (ran == 1)
            {
                x = Scene.ColCount;
            }
            else if (ran == 2)
            {
                y = -1;
            }
            else
            {
                y = Scene.RowCount;
            }
        }
        if (x == RandPos)
        {
            x = Random.Range(0, Scene.ColCount);
        }
        else if (y == RandPos)
        {
            y = Random.Range(0, Scene.RowCount);
        }
        // A card starting left of the board moves right and one right of it moves left. A card
        // with y below 0 moves down and one past the last row moves up. A grid inside the board
        // defaults to LEFT.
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
        return new Vector2Int(x, y);
    }

}
