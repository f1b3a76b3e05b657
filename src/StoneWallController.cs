/*
 * Creates and tracks walls spawned by the boss's stone-wall skill and reports which cells they
 * occupy. Each new wall gets a cell from GetValidGridPos, which avoids cells already holding a
 * wall. The attack grid on that cell is cleared once the wall exists. RemoveStonewall removes
 * walls on a cell with a break effect, and Clear removes all without one. The singleton and the
 * event subscription last from Start to OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoneWallController : MonoBehaviour
{
    static private StoneWallController s_instance = null;
    public GameObject m_stonewallPrefab;
    private List<StoneWall> m_stonewalls= new List<StoneWall>();
    static public StoneWallController Instance
    {
        get { return s_instance; }
    }
    private void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }
    private void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_StoneWall)
        {
            CreatStonewall((StoneWallConfig)skillConfig);
        }
    }


    public void CreatStonewall(StoneWallConfig config)
    {
        GameObject obj = GameObject.Instantiate(m_stonewallPrefab, transform);
        obj.SetActive(true);
        StoneWall compont = obj.GetComponent<StoneWall>();
        compont.Init(config);
        m_stonewalls.Add(compont);

        // Uses m_gridPos as resolved in Init, so it must come after Init.
        GameFlowController.Instance.m_attckGrids.KillAttckGridByPos(compont.m_gridPos);
    }


    /// <summary>
    /// Removing a wall that is not tracked does nothing.
    /// </summary>
    public void OnStonewallEnd(StoneWall stonewall)
    {
        if (m_stonewalls.Contains(stonewall))
        {
            m_stonewalls.Remove(stonewall);
        }
    }


    public List<Vector2Int> GetAllStonewallGrids()
    {
        List<Vector2Int> list = new List<Vector2Int>();
        foreach (var wall in m_stonewalls)
        {
            list.Add(wall.m_gridPos);
        }
        return list;
    }

    /// <summary>
    /// A coordinate of 100 means any value on that axis. For example, (100, 2) tests every column
    /// of row 2, and (100, 100) tests the whole grid; one wall-free cell is then chosen at random.
    /// Fixed coordinates come back unchanged even if a wall already stands there. If no candidate
    /// is free, an error is logged and the input, still holding 100, is returned.
    /// </summary>
    public Vector2Int GetValidGridPos(Vector2Int gridPos)
    {
        Vector2Int gird = gridPos;
        if (gridPos.x == 100 || gridPos.y == 100)
        {
            int minX = gridPos.x == 100 ? 0 : gridPos.x;
            int maxX = gridPos.x == 100 ? Scene.ColCount : gridPos.x + 1;
            int minY = gridPos.y == 100 ? 0 : gridPos.y;
            int maxY = gridPos.y == 100 ? Scene.RowCount : gridPos.y + 1;
            List<Vector2Int> points=new List<Vector2Int>();
            for(int i=minX;i< maxX;++i)		
            {				
                for(int n=minY;n< maxY;++n)
                {
                    Vector2Int pos = new Vector2Int(i, n);
                    if (CheckGridValid(pos))
                    {
                        points.Add(pos);
                    }
                }	
            }
            if (points.Count > 0)
            {
                int index=Random.Range(0, points.Count);
                gird = points[index];
            }
            else
            {
                Debug.LogError("stonewall not found empty grid!");
            }
        }
        return gird;
    }

    /// <summary>
    /// A cell counts as valid when no tracked wall stands on it; nothing else on the cell is
    /// checked.
    /// </summary>
    bool CheckGridValid(Vector2Int pos)
    {
        foreach (var wall in m_stonewalls)
        {
            if (wall.m_gridPos == pos)
            {
                return false;
            }
        }
        return true;
    }


 
    public void RemoveStonewall(Vector2Int gridPos)
    {
        // Matches are gathered first so the list is not changed during the foreach. Every wall on
        // the cell breaks, with its effect played before it is destroyed.
        List<StoneWall> temp = new List<StoneWall>();
        foreach (var wall in m_stonewalls)
        {
            if (wall.m_gridPos == gridPos)
            {
                temp.Add(wall);
            }
        }
        foreach (var wall in temp)
        {
            wall.PlayBreakEffect();
            GameObject.Destroy(wall.gameObject);
            m_stonewalls.Remove(wall);
        }
    }

    public void Clear()
    {
        foreach(var wall in m_stonewalls)
        {
            GameObject.Destroy(wall.gameObject);
        }
        m_stonewalls.Clear();
    }
};
