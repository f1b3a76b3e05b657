/*
 * Spawns reward cells on the battle grid and, when the hero steps on a shown cell, sends them
 * flying to damage the boss. The game loop calls Process every frame. Process counts down
 * m_nextCreate and then calls CreateReward, which fills m_rewards up to m_count at random free
 * cells and shows only the first m_showIndex of them. Movement events come in through
 * OnHeroUpdateGrid and OnBoxUpdateGrid. In two-grid mode, the box standing on a shown cell reveals
 * the next one. The hero then fires FlyToAttackBoss only while the box sits on the partner cell.
 * Until StartGame or SetForGuide sets a delay, the countdown stays at float.MaxValue and nothing
 * spawns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;




public class AttackGridsController : MonoBehaviour
{
    /// <summary>
    /// Raised by Fresh after every spawn round and every reveal, so listeners can redraw whichever
    /// grids are now shown.
    /// </summary>
    public static Action FreshAttackGrid;

    /// <summary>
    /// Indexed by bullet type minus one, so bullet type 1 uses the first prefab.
    /// </summary>
    public GameObject[] m_rewardPrefabs;
    /// <summary>
    /// Live reward grids in creation order; in two-grid mode, entries 0 and 1 form the pair that is
    /// checked against the box position.
    /// </summary>
    public List<AttackGrid> m_rewards;

    /// <summary>
    /// Seconds until the next spawn round. Subtracting a frame's deltaTime leaves float.MaxValue
    /// unchanged, so that value holds the countdown halted.
    /// </summary>
    private float m_nextCreate = float.MaxValue;
    /// <summary>
    /// Set by SetForGuide and consumed by the next GetRandomValidGrid call, so only one placement
    /// uses the guide position.
    /// </summary>
    private bool m_guide;
    /// <summary>
    /// Target number of grids per round: 2 in difficult mode, 1 otherwise.
    /// </summary>
    private int m_count = 1;
    /// <summary>
    /// How many grids, counted from the start of m_rewards, are visible.
    /// </summary>
    private int m_showIndex = 1;
    private BattleEffect m_bulletHitBoss = BattleEffect.BE_Bullet1;

    void Start()
    {
        // These subscriptions are removed in OnDestroy, so the static events never call into a
        // destroyed controller.
        HeroWalk.OnEnterGrid += OnHeroUpdateGrid;
        BoxController.OnEnterGrid += OnBoxUpdateGrid;
    }

    private void OnDestroy()
    {
        HeroWalk.OnEnterGrid -= OnHeroUpdateGrid;
        BoxController.OnEnterGrid -= OnBoxUpdateGrid;
    }

    void Update()
    {
    }

    public void Process()
    {
        m_nextCreate -= Time.deltaTime;
        if (m_nextCreate <= 0)
        {
            // A spawn round does not restart the timer itself. Spawning stays halted until
            // FreshCreateCD, OnAttckGridDestory or SetForGuide sets a new delay.
            m_nextCreate = float.MaxValue;
            CreateReward();
        }
    }


    public void StartGame()
    {
        PauseCreateGrid(false);

        OnGameModelChanged();

        // Indexed by the player's chosen bullet type: 0 maps to the default effect, and 1 to 6 map
        // to BE_Bullet1 to BE_Bullet6. For example, type 3 makes boss hits play BE_Bullet3.
        BattleEffect[] bulletEffect = new BattleEffect[7] { default(BattleEffect), BattleEffect.BE_Bullet1, BattleEffect.BE_Bullet2, BattleEffect.BE_Bullet3, BattleEffect.BE_Bullet4
        , BattleEffect.BE_Bullet5, BattleEffect.BE_Bullet6};
        int curUseBullet = PlayerData.Instance().GetUsedAttackBulletType();
        m_bulletHitBoss = bulletEffect[curUseBullet];
    }

    public void OnGameModelChanged()
    {
        // Clearing before setting m_count means grids placed under the old mode never survive into
        // the new one.
        OnAttackGridRest();

        m_count = GameFlowController.Instance.Difficult ? 2 : 1;
    }

    void FreshCreateCD()
    {
        m_nextCreate = AttackBulletManager.Instance().GetAttackBulletFlushCD();
    }

    public void PauseCreateGrid(bool pause)
    {
        if (pause)
        {
            m_nextCreate = float.MaxValue;
        }
        else
        {
            FreshCreateCD();
        }
    }

    public void ClearAllGrid()
    {
        foreach (AttackGrid reward in m_rewards)
        {
            Destroy(reward.gameObject);
        }
        m_rewards.Clear();
    }

    void CreateReward()
    {
        // An empty list means a fresh round starts, so only its first grid is shown.
        if (m_rewards.Count == 0)
        {
            m_showIndex = 1;
        }
        // Only the shortfall is created. For example, in difficult mode with one grid left, 2 - 1
        // gives one new grid. A zero shortfall skips the loop, but Fresh still runs.
        int need = m_count - m_rewards.Count;
        for (int i = 0; i < need; i++)
        {
            Vector2Int validGrid = GetRandomValidGrid();
            // A negative x is the marker for no free cell. The whole set is then cleared and the
            // countdown restarted, so a new round is tried after the next delay.
            if (validGrid.x < 0)
            {
                Debug.LogError("attack grid create fail!!!!!!!!!!!!!!!!!!!! 1's retry");
                OnAttackGridRest();
                return;
            }
            int bulletType = AttackBulletManager.Instance().GetBulletType();
            if (bulletType > m_rewardPrefabs.Length)
            {
                Debug.LogError("bullet type err!!!!!!!!!!!!!!!!!!!! ");
                return;
            }
            // Bullet types are 1-based, so type n takes prefab n - 1.
            GameObject prefab = m_rewardPrefabs[bulletType - 1];
            GameObject obj = Instantiate(prefab, this.transform);
            AttackGrid attackGrid = obj.GetComponent<AttackGrid>();
            attackGrid.Init(validGrid);
            m_rewards.Add(attackGrid);
        }
        Fresh();
    }



    void Fresh()
    {
        // For example, with two grids and m_showIndex 1, grid 0 is active and grid 1 is hidden.
        for (int i = 0; i < m_rewards.Count; i++)
        {
            m_rewards[i].gameObject.SetActive(i < m_showIndex);
        }
        if (FreshAttackGrid != null)
        {
            FreshAttackGrid();
        }
    }

    Vector2Int GetRandomValidGrid()
    {
        // The guide placement skips all occupancy filtering.
        if (m_guide)
        {
            return GuideValidGrid();
        }

        // Lists every (column, row) cell once, then removes cells taken by existing rewards, skill
        // cells, the hero and the box.
        List<Vector2Int> allGrid = new List<Vector2Int>();
        for (int i = 0; i < Scene.ColCount; i++)
        {
            for (int j = 0; j < Scene.RowCount; j++)
            {
                allGrid.Add(new Vector2Int(i, j));
            }
        }

        foreach (AttackGrid reward in m_rewards)
        {
            allGrid.Remove(reward.m_gridPos);
        }

        List<Vector2Int> skillGrids = SkillTool.GetSkillValidGrid();
        foreach (Vector2Int skillGrid in skillGrids)
        {
            allGrid.Remove(skillGrid);
        }

        allGrid.Remove(HeroWalk.CurGridPos);

        allGrid.Remove(BoxController.CurGridPos);

        if (allGrid.Count == 0)
        {
            return new Vector2Int(-1, -1);
        }

        // The integer Random.Range excludes its upper bound, so every remaining cell can be
        // picked.
        int gridIndex = Random.Range(0, allGrid.Count);
        return allGrid[gridIndex];
    }

    /// <summary>
    /// Applies the same trigger test as OnHeroUpdateGrid without firing the attack. It returns true
    /// when any shown grid at this cell qualifies.
    /// </summary>
    public bool CheckTrigerAttackGrid(Vector2Int grid)
    {
        bool triger = false;
        for (int i = 0; i < m_rewards.Count; i++)
        {
            if (m_rewards[i].gameObject.activeSelf && grid == m_rewards[i].m_gridPos)
            {
                if (m_count == 1)
                {
                    triger = true;
                }
                else
                {
                    // Picks the partner in the pair: grid 0 pairs with grid 1, and any other index
                    // pairs with grid 0.
                    int otherIndex = i == 0 ? 1 : 0;
                    if (m_rewards[otherIndex].m_gridPos == BoxController.CurGridPos)
                    {
                        triger = true;
                    }
                }
            }
        }
        return triger;
    }

    public void OnHeroUpdateGrid(Vector2Int heroGrid)
    {
        // Stops at the first shown grid under the hero, so one step fires at most one attack.
        for (int i = 0; i < m_rewards.Count; i++)
        {
            if (m_rewards[i].gameObject.activeSelf && heroGrid == m_rewards[i].m_gridPos)
            {
                bool attackBoss = false;
                if (m_count == 1)
                {
                    attackBoss = true;
                }
                else
                {
                    int otherIndex = i == 0 ? 1 : 0;
                    if (m_rewards[otherIndex].m_gridPos == BoxController.CurGridPos)
                    {
                        attackBoss = true;
                    }
                }
                if (attackBoss)
                {
                    FlyToAttackBoss();
                }
                break;
            }
        }
    }

    public void OnBoxUpdateGrid(Vector2Int boxGrid)
    {
        for (int i = 0; i < m_rewards.Count; i++)
        {
            // The m_count cap limits reveals. For example, with m_count 2, m_showIndex goes from 1
            // to 2 and then stops.
            if (m_rewards[i].gameObject.activeSelf && boxGrid == m_rewards[i].m_gridPos && m_showIndex < m_count)
            {
                ++m_showIndex;
                Fresh();
            }
        }
    }

    /// <summary>
    /// Sends every grid flying, empties the list and restarts the spawn countdown. The hit lands
    /// after the delay returned by the last grid's FlyToBoss.
    /// </summary>
    void FlyToAttackBoss()
    {
        float delayTime = 0;
        foreach (AttackGrid reward in m_rewards)
        {
            delayTime = reward.FlyToBoss();
        }
        m_rewards.Clear();
        FreshCreateCD();
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_BulletBubbleBroken, false, false);
        RunAfter.runAfter(this.gameObject, () =>
        {
            // The boss may be gone or dead when the delay ends. In that case no damage, camera
            // shake or hit sound happens.
            if (Boss.Instance && Boss.Instance.Alive())
            {
                OnAttckBoss();
                CameraController.Instance.ShakeCamera();
                SoundInstance.Instance.PlayBattleEffect(m_bulletHitBoss, false, false);
            }
        }, delayTime);
    }

    void OnAttackGridRest()
    {
        ClearAllGrid();
        FreshCreateCD();
    }

    void OnAttckBoss()
    {
        int damage = AttackBulletManager.Instance().GetAttackDamage();
        // The damage is negated because OnHitBoss takes an HP delta. Passing true also makes
        // AttackBulletManager.AttackBoss run.
        GameFlowController.Instance.OnHitBoss(-damage, true);
    }

    void OnAttckGridDestory(AttackGrid reward, float nextReadyTime)
    {
        m_rewards.Remove(reward);
        Destroy(reward.gameObject);
        // A delay of 0 makes the very next Process call start a spawn round.
        m_nextCreate = nextReadyTime;
    }

    public void KillAttckGridByPos(Vector2Int grid)
    {
        // Breaking right after the removal is required. Continuing a foreach over a list that has
        // just been modified would throw.
        foreach (AttackGrid reward in m_rewards)
        {
            if (grid == reward.m_gridPos)
            {
                OnAttckGridDestory(reward, 0);
                break;
            }
        }
    }



    public void SetForGuide()
    {
        // The first guide grid appears 1.5 seconds after this call.
        m_nextCreate = 1.5f;
        m_guide = true;
    }

    Vector2Int GuideValidGrid()
    {
        m_guide = false;

        int guideDist = 2;

        // Tries two cells right, then two left, then two up, checking each against the grid
        // bounds, and finally falls back to two cells down.
        Vector2Int gridPos = HeroWalk.CurGridPos + Vector2Int.right * guideDist;
        if (0 <= gridPos.x && gridPos.x < Scene.ColCount)
        {
            return gridPos;
        }

        gridPos = HeroWalk.CurGridPos + Vector2Int.left * guideDist;
        if (0 <= gridPos.x && gridPos.x < Scene.ColCount)
        {
            return gridPos;
        }

        gridPos = HeroWalk.CurGridPos + Vector2Int.up * guideDist;
        if (0 <= gridPos.y && gridPos.y < Scene.RowCount)
        {
            return gridPos;
        }

        gridPos = HeroWalk.CurGridPos + Vector2Int.down * guideDist;
        return gridPos;
    }

}
