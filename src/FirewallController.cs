/*
 * Creates firewalls on boss fire-wall skill events, tracks the live ones, and picks free cells for
 * new ones. Firewall.Init calls GetValidGridPos before CreatFirewall adds the new wall to the
 * list, so only earlier walls count as occupied.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirewallController : MonoBehaviour
{
    static FirewallController s_instance = null;
    public static FirewallController Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// A coordinate equal to this in a requested cell means any column or any row.
    /// </summary>
    private const int NoGrid = 100;

    public GameObject m_firewallPrefab;

    private List<Firewall> m_firwalls = new List<Firewall>();

    // Use this for initialization
    void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }

    void OnDestroy()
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
        if (skillConfig.m_skillType == SkillType.ST_FireWall)
        {
            CreatFirewall((FireWallConfig)skillConfig);
        }
    }

    public void CreatFirewall(FireWallConfig config)
    {
        GameObject firewall = GameObject.Instantiate(m_firewallPrefab, transform);
        firewall.SetActive(true);
        Firewall fw = firewall.GetComponent<Firewall>();
        fw.Init(config);
        m_firwalls.Add(fw);
    }

    /// <summary>
    /// For example, (100, 2) scans every column of row 2, (3, 100) scans every row of column 3, and
    /// (100, 100) scans the whole board, then a random cell not held by a firewall is picked. A
    /// request without 100 comes back unchanged, occupied or not. If no cell is free, the error is
    /// logged and the input comes back, sentinel included.
    /// </summary>
    public Vector2Int GetValidGridPos(Vector2Int gridPos)
    {
        Vector2Int result = gridPos;
        if (gridPos.x == NoGrid || gridPos.y == NoGrid)
        {
            int beginX = gridPos.x == NoGrid ? 0 : gridPos.x;
            int endX = gridPos.x == NoGrid ? Scene.ColCount : gridPos.x + 1;
            int beginY = gridPos.y == NoGrid ? 0 : gridPos.y;
            int endY = gridPos.y == NoGrid ? Scene.RowCount : gridPos.y + 1;

            List<Vector2Int> valids = new List<Vector2Int>();
            for (int i = beginX; i < endX; i++)
            {
                for (int j = beginY; j < endY; j++)
                {
                    Vector2Int pos = new Vector2Int(i, j);
                    if (CheckGridValid(pos))
                    {
                        valids.Add(pos);
                    }
                }
            }

            if (valids.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so every index is
                // valid.
                int index = Random.Range(0, valids.Count);
                result = valids[index];
            }
            else
            {
                Debug.LogError("firwall not found empty grid!");
            }
        }

        return result;
    }

    bool CheckGridValid(Vector2Int pos)
    {
        foreach (var firewall in m_firwalls)
        {
            if (firewall.m_gridPos == pos)
            {
                return false;
            }
        }
        return true;
    }

    public List<Vector2Int> GetAllFirewallGrids()
    {
        // Returns a new list on each call, so callers may change it without touching the tracked
        // walls.
        List<Vector2Int> results = new List<Vector2Int>();
        foreach (var firewall in m_firwalls)
        {
            results.Add(firewall.m_gridPos);
        }
        return results;
    }

    public void OnFirewallEnd(Firewall firewall)
    {
        if (m_firwalls.Contains(firewall))
        {
            m_firwalls.Remove(firewall);
        }
    }

    public void Clear()
    {
        foreach (var firewall in m_firwalls)
        {
            GameObject.Destroy(firewall.gameObject);
        }
        m_firwalls.Clear();
    }
}
