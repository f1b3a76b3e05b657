/*
 * Spawns a Stone for every stone skill the boss casts and keeps the list of live stones.
 * GetAllStoneGrids reports only landed stones, so throws still in flight do not block cells.
 * RemoveStone destroys every stone locked on a given cell. The singleton and the boss event
 * subscription last from Start to OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoneController : MonoBehaviour
{
    static private StoneController s_instance = null;
    public GameObject m_stonePrefab;
    private List<Stone> m_stones = new List<Stone>();
    static public StoneController Instance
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
        if (skillConfig.m_skillType == SkillType.ST_Stone)
        {
            CreateStone((StoneConfig)skillConfig);
        }
    }

    public void CreateStone(StoneConfig config)
    {
        GameObject obj = GameObject.Instantiate(m_stonePrefab, transform);
        obj.SetActive(true);
        Stone compont = obj.GetComponent<Stone>();
        compont.Init(config);
        m_stones.Add(compont);
    }
    /// <summary>
    /// Cells can repeat when two landed stones share a target.
    /// </summary>
    public List<Vector2Int> GetAllStoneGrids()
    {
        List<Vector2Int> grids = new List<Vector2Int>();
        foreach (var stone in m_stones)
        {
            if (stone.IsStonePhase())
            {
                grids.Add(stone.m_targetPos);
            }
        }
        return grids;
    }

    public void Clear()
    {
        foreach (var stone in m_stones)
        {
            GameObject.Destroy(stone.gameObject);
        }
        m_stones.Clear();
    }
    public void RemoveStone(Vector2Int gridPos)
    {
        // Matches are gathered first because changing m_stones inside its own foreach would throw.
        // Every stone on the cell is removed, not just the first.
        List<Stone> temp = new List<Stone>();
        foreach (var stone in m_stones)
        {
            if (stone.m_targetPos == gridPos)
            {
                temp.Add(stone);
            }
        }
        foreach (var stone in temp)
        {
            GameObject.Destroy(stone.gameObject);
            m_stones.Remove(stone);
        }
    }
};
