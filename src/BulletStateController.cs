/*
 * Spawns a BulletState for each boss skill event of type ST_BulletState and tracks the live ones.
 * It drops them when they report their end, or destroys them all on Clear. FixTargetGrid lets a
 * bullet that is settling avoid a cell another bullet stands on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game management for Attack Bullet
/// </summary>
public class BulletStateController : MonoBehaviour
{
    public GameObject m_bombParticlePrefab;
    private List<BulletState> m_bullets = new List<BulletState>();

    private static BulletStateController s_instance = null;
    public static BulletStateController Instance
    {
        get
        {
            return s_instance;
        }
    }

    // Use this for initialization
    void Start ()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }
    void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_BulletState)
        {
            CreateBullet((BulletStateConfig)skillConfig);
        }
    }

    private void CreateBullet(BulletStateConfig config)
    {
        GameObject obj = Instantiate(m_bombParticlePrefab, transform);
        obj.SetActive(true);
        BulletState bullet = obj.GetComponent<BulletState>();
        bullet.Init(config);
        m_bullets.Add(bullet);
    }

    public void OnBulletEnd(BulletState bullet)
    {
        if (m_bullets.Contains(bullet))
        {
            m_bullets.Remove(bullet);
        }
    }

    /// <summary>
    /// Collects the cells other bullets stand on, skipping the caller and (-1, -1). While the
    /// target is taken, it steps from the current target in the next of eight directions, skipping
    /// steps that leave the board. After eight tries it returns the last cell reached, which may
    /// still be taken. Example: with (2, 2) and (1, 2) taken, (2, 2) moves to (1, 2) and then to
    /// (0, 3).
    /// </summary>
    public Vector2Int FixTargetGrid(BulletState bullet, Vector2Int grid)
    {
        HashSet<Vector2Int> standGrids = new HashSet<Vector2Int>();
        Vector2Int invalidGrid = new Vector2Int(-1, -1);
        foreach(BulletState blt in m_bullets)
        {
            if (blt == bullet) continue;
            if (blt.StandGrid != invalidGrid)
            {
                standGrids.Add(blt.StandGrid);
            }
        }
        Vector2Int target = grid;
        Vector2Int[] dirs = new Vector2Int[]{
            new Vector2Int(-1, 0),
            new Vector2Int(-1, 1),
            new Vector2Int(0, 1),
            new Vector2Int(1, 1),
            new Vector2Int(1, 0),
            new Vector2Int(1, -1),
            new Vector2Int(0, -1),
            new Vector2Int(-1, -1)
        };
        int dirCount = 0;
        while (standGrids.Contains(target))
        {
            Vector2Int testGrid = target + dirs[dirCount];
            if (0 <= testGrid.x && testGrid.x < Scene.ColCount && 0 <= testGrid.y && testGrid.y < Scene.RowCount)
            {
                target = testGrid;
            }
            dirCount++;
            if (dirCount >= 8)
                break;
        }
        return target;
    }

    public void Clear()
    {
        foreach (BulletState bullet in m_bullets)
        {
            Destroy(bullet.gameObject);
        }
        m_bullets.Clear();
    }
}
