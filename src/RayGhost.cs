/*
 * Draws a ghost's ray from its head in one fixed direction and damages the hero inside it. Start
 * caches the four sprites' scales and the grid step for m_direct. Process walks grids from the
 * head until it reaches a breakable stone or the board edge, stretches the sprites to that length,
 * then tests the hero against the beam. Process2 is a simpler hit test around the head, with no
 * stone search. In both, each call that hits subtracts 1 HP.
 */
using UnityEngine;

public class RayGhost : MonoBehaviour
{
    public GameObject m_rayNode;
    public Direction m_direct;
    private Vector2Int m_offset;

    public Transform m_raySprite1;
    public Transform m_raySprite2;
    public Transform m_raySprite3;
    public Transform m_raySprite4;

    private Vector3 m_orgScale1;
    private Vector3 m_orgScale2;
    private Vector3 m_orgScale3;
    private Vector3 m_orgScale4;

    // Use this for initialization
    void Start()
    {
        // Original scales are cached so that Scale always multiplies from them instead of
        // compounding earlier scaling.
        m_orgScale1 = m_raySprite1.localScale;
        m_orgScale2 = m_raySprite2.localScale;
        m_orgScale3 = m_raySprite3.localScale;
        m_orgScale4 = m_raySprite4.localScale;

        if (m_direct == Direction.LEFT)
        {
            m_offset = new Vector2Int(-1, 0);
        }
        else if (m_direct == Direction.RIGHT)
        {
            m_offset = new Vector2Int(1, 0);
        }
        else if (m_direct == Direction.UP)
        {
            m_offset = new Vector2Int(0, -1);
        }
        else
        {
            // Any direction other than LEFT, RIGHT or UP steps +1 in grid y.
            m_offset = new Vector2Int(0, 1);
        }
    }

    public void Enable(bool enabled)
    {
        m_rayNode.SetActive(enabled);
    }
    public void Process2(Vector3 headPos, float deltaTime)
    {
        bool hitHero = false;
        if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
        {
            // A horizontal ray hits within 1.7 units of the head along x and within 0.4 grid
            // height of this object's y. The test is symmetric around the head, so the hero can be
            // on either side of it.
            float heroFarth = 0.85f * 2f;
            if (Mathf.Abs(Hero.Instance.transform.position.x - headPos.x) < heroFarth)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.y - transform.position.y) < Scene.GridHeight * 0.4f)
                {
                    hitHero = true;
                }
            }
        }
        else
        {
            float heroFarth = 1.5f;
            if (Mathf.Abs(Hero.Instance.transform.position.y - headPos.y) < heroFarth)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.x - transform.position.x) < Scene.GridWidth * 0.4f)
                {
                    hitHero = true;
                }
            }
        }
        if (hitHero)
        {
            Hero.Instance.DeltaHP(-1, SkillType.ST_Ghost);
        }
    }
    public void Process(Vector3 headPos, float deltaTime)
    {
        //find first stone grid
        Vector2Int[] offsets = new Vector2Int[] { new Vector2Int(-1, 0),
            new Vector2Int(1, 0),
            new Vector2Int(0, -1),
            new Vector2Int(0, 1) };
        // The offsets table is indexed by the integer value of m_direct. Its entries mirror the
        // steps Start assigns to LEFT, RIGHT, UP and the remaining direction.
        Vector2Int hgrid = Scene.GetGridPos(headPos);
        var tmpGrid = hgrid;
        Vector3 stonePos = new Vector3();
        // An x of float.MaxValue marks that no stone was found; CheckHitHero tests the same
        // marker.
        stonePos.x = float.MaxValue;
        var stones = SkillTool.GetAllCanBreakGrid();
        // The loop steps before it tests, so the head's own grid is never checked. The step that
        // leaves the board is still tested against the stone list before the loop ends.
        do
        {
            tmpGrid += offsets[(int)m_direct];
            if (stones.Contains(tmpGrid))
            {
                stonePos = Scene.GetGridCenterPos(tmpGrid);
                break;
            }

        }
        while (tmpGrid.x >= 0 && tmpGrid.x < Scene.ColCount && tmpGrid.y >= 0 && tmpGrid.y < Scene.RowCount);

        float scale = 1.0f;
        if (stonePos.x != float.MaxValue)
        {
            if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
            {
                // The length is the grid distance to the stone, at least half a grid, as a
                // fraction of the board. A head in column 2 and a stone in column 6 on a 10-column
                // board give 0.4.
                float gridDis = Mathf.Max(Mathf.Abs(hgrid.x - tmpGrid.x), 0.5f);
                scale = gridDis / Scene.ColCount;
            }
            else if (m_direct == Direction.UP)
            {
                float gridDis = Mathf.Max(Mathf.Abs(hgrid.y - tmpGrid.y), 0.5f);
                scale = gridDis / Scene.RowCount;
            }
        }
        else
        {
            if (m_direct == Direction.LEFT)
            {
                // Without a stone the ray runs to the board edge plus half a grid. For a head in
                // column 3 of 10 that gives 3.5/10 going left and (10 - 3 + 0.5)/10 = 0.75 going
                // right.
                float gridDis = Mathf.Max(hgrid.x + 0.5f, 0.5f);
                scale = gridDis / Scene.ColCount;
            }
            else if (m_direct == Direction.RIGHT)
            {
                float gridDis = Mathf.Max(Scene.ColCount - hgrid.x + 0.5f, 0.5f);
                scale = gridDis / Scene.ColCount;
            }
            else if (m_direct == Direction.UP)
            {
                float gridDis = Mathf.Max(hgrid.y + 0.5f, 0.5f);
                scale = gridDis / Scene.RowCount;
            }
            else
            {
                float gridDis = Mathf.Max(Scene.RowCount - hgrid.y + 0.5f, 0.5f);
                scale = gridDis / Scene.RowCount;
            }
        }
        Scale(scale);
        //check hit hero
        CheckHitHero(headPos, stonePos);
    }

    void CheckHitHero(Vector3 headPos, Vector3 stonePos)
    {
        bool hit = false;
        bool hasStone = stonePos.x != float.MaxValue;
        if (m_direct == Direction.LEFT)
        {
            // The hero must lie between the head and the stone along the ray, or within a ±100
            // bound when there is no stone. It must also be within 0.4 grid of this object's
            // position on the other axis.
            float minX = hasStone ? stonePos.x : -100.0f;
            if (minX < Hero.Instance.transform.position.x && Hero.Instance.transform.position.x < headPos.x)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.y - transform.position.y) < Scene.GridHeight * 0.4f)
                {
                    hit = true;
                }
            }
        }
        else if (m_direct == Direction.RIGHT)
        {
            float maxX = hasStone ? stonePos.x : 100.0f;
            if (headPos.x < Hero.Instance.transform.position.x && Hero.Instance.transform.position.x < maxX)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.y - transform.position.y) < Scene.GridHeight * 0.4f)
                {
                    hit = true;
                }
            }
        }
        else if (m_direct == Direction.UP)
        {
            float maxY = hasStone ? stonePos.y : 100.0f;
            if (headPos.y < Hero.Instance.transform.position.y && Hero.Instance.transform.position.y < maxY)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.x - transform.position.x) < Scene.GridWidth * 0.4f)
                {
                    hit = true;
                }
            }
        }
        else
        {
            float minY = hasStone ? stonePos.y : -100.0f;
            if (minY < Hero.Instance.transform.position.y && Hero.Instance.transform.position.y < headPos.y)
            {
                if (Mathf.Abs(Hero.Instance.transform.position.x - transform.position.x) < Scene.GridWidth * 0.4f)
                {
                    hit = true;
                }
            }
        }
        if (hit)
        {
            Hero.Instance.DeltaHP(-1, SkillType.ST_Ghost);
        }
    }

    private void Scale(float scale)
    {
        // Sprites 1, 3 and 4 stretch along x and sprite 2 along y; every other axis keeps its
        // cached value.
        m_raySprite1.localScale = new Vector3(m_orgScale1.x * scale, m_orgScale1.y, m_orgScale1.z);
        m_raySprite2.localScale = new Vector3(m_orgScale2.x, m_orgScale2.y * scale, m_orgScale2.z);
        m_raySprite3.localScale = new Vector3(m_orgScale3.x * scale, m_orgScale3.y, m_orgScale3.z);
        m_raySprite4.localScale = new Vector3(m_orgScale4.x * scale, m_orgScale4.y, m_orgScale4.z);
    }
}
