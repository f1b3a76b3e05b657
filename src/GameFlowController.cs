/*
 * Drives a battle's lifecycle. Every frame while gaming, it ticks the attack grids, the boss and
 * AttackBulletManager. Start waits for the end of the first frame, then either starts a battle
 * with GameInstance's boss path or goes idle. StartGame loads the boss and scene, then resets the
 * battle subsystems in a fixed order. OnHeroDead and OnBossDead move to S_GameOver and pay money
 * through GetLevelReward, and BossOrHeroDeathAniOver later shows the result screen. A hero gets
 * one rebirth, and m_rebornChance is restored only when StartGame runs from the game-over state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameFlowController : MonoBehaviour
{
    /// <summary>
    /// Update ticks the battle only in S_Gaming, so the grids, boss and bullets stay frozen during
    /// S_HeroReborn and S_GameOver.
    /// </summary>
    public enum GAMESTATE
    {
        S_None,
        S_Idle,
        S_Gaming,
        S_HeroReborn,
        S_GameOver
    }
    /// <summary>
    /// Assigned in Start rather than Awake, so Instance is null for any code that runs before this
    /// object's Start.
    /// </summary>
    private static GameFlowController s_instance;
    public static Action OnStartGame;

    public UIManager m_uiManager;

    GameObject m_curScene;
    private Boss m_boss;
    // Level-Boss Prefab管理
    public int m_maxBossLevel;
    /// <summary>
    /// Indexed by level minus one, so level 1 uses the first prefab.
    /// </summary>
    public GameObject[] m_bossPrefabs;

    public AttackGridsController m_attckGrids;

    GAMESTATE m_gameState = GAMESTATE.S_None;

    private Dictionary<int, GameObject> m_levelScenes = new Dictionary<int, GameObject>();

    /// <summary>
    /// 1-based level number chosen by StartGame.
    /// </summary>
    public int m_currentLevel = 1;

    private bool m_difficult;
    public bool Difficult { get { return m_difficult; } }

    /// <summary>
    /// Cleared by HeroReborn. OnHeroDead reads it to decide whether to tear the battle down.
    /// </summary>
    private bool m_rebornChance = true;
    private bool m_win;
    private int m_stars = 0;
    /// <summary>
    /// The last result, kept until BossOrHeroDeathAniOver passes it to the UI.
    /// </summary>
    private int m_money = 0;
    public bool RebornChance { get { return m_rebornChance; } }

    /// <summary>
    /// Set when OnHeroDead stops the music, so that the next StartGame or HeroReborn restarts it.
    /// </summary>
    private bool m_bgmStop;

    IEnumerator Start()
    {
        s_instance = this;
        // Waiting to the end of the frame lets the other Start methods of this frame finish first,
        // such as the one in Scene that copies the row and column counts.
        yield return new WaitForEndOfFrame();

        if (GameInstance.Instance.m_toBattle)
        {
            // The level passed is 1, but a non-empty prefab path makes StartGame load that boss
            // instead of an entry from the array.
            StartGame(1, GameInstance.Instance.m_bossPrefabPath);
            SoundInstance.Instance.PlayBattleBGM(GameInstance.Instance.m_levelChapter);
        }
        else
        {
            SetGameState(GAMESTATE.S_Idle);
            SoundInstance.Instance.PlayBattleBGM(1);
        }
    }

    void Awake()
    {
    }

    void InitCallback()
    {
    }

    void OnHideUnity(bool isGameShown)
    {
    }

    public static GameFlowController Instance { get { return s_instance; } }

    void OnDestroy()
    {
        s_instance = null;
    }

    void Update()
    {
        if (m_gameState == GAMESTATE.S_Gaming)
        {
            m_attckGrids.Process();

            m_boss.Process(Time.deltaTime);

            AttackBulletManager.Instance().Update(Time.deltaTime);
        }
    }

    public void SetGameState(GAMESTATE state)
    {
        m_gameState = state;
        m_uiManager.OnGameStateChange(m_gameState);

        // Going idle destroys the battle scene; any other state keeps it.
        if (m_curScene != null && m_gameState == GAMESTATE.S_Idle)
        {
            m_curScene.SetActive(false);
            Destroy(m_curScene);
            m_curScene = null;
        }
    }

    public bool IsGaming()
    {
        return m_gameState == GAMESTATE.S_Gaming;
    }

    public void StartGame(int level, string bossPrefabPath = "")
    {
        // Rejects level 0 and any level beyond both m_maxBossLevel and the prefab count.
        if (level == 0 || level > m_maxBossLevel || level > m_bossPrefabs.Length)
        {
            Debug.LogError(string.Format("level errror! max : {0};  input {1}", m_maxBossLevel, level));
            return;
        }

        // 如果是从游戏结束重新开始，则立即清理战斗，并再次赋予玩家复活机会
        if (m_gameState == GAMESTATE.S_GameOver)
        {
            ClearBattle();
            // 再次赋予玩家复活机会
            m_rebornChance = true;
        }
        m_currentLevel = level;
        SetGameState(GAMESTATE.S_Gaming);

        // A non-empty path loads the boss from Resources; otherwise the level picks an entry from
        // m_bossPrefabs.
        if (bossPrefabPath != string.Empty)
        {
            GameObject bossPrefab = Resources.Load<GameObject>(bossPrefabPath);
            LoadBoss(bossPrefab);
        }
        else
        {
            GameObject bossPrefab = m_bossPrefabs[m_currentLevel - 1];
            LoadBoss(bossPrefab);
        }
        // Runs after LoadBoss, so the boss's scene prefab already exists when the grid geometry is
        // measured.
        Scene.InitSceneAttribute();
        Hero.Instance.StartGame();
        AttackBulletManager.Instance().InitAttackBullet();
        // Restarts the spawn countdown, clears old grids and reads the player's bullet type for
        // hit sounds.
        m_attckGrids.StartGame();
        BoxController.Instance.OnGameModelChanged();

        if (OnStartGame != null)
        {
            OnStartGame();
        }


        if (m_bgmStop)
        {
            m_bgmStop = false;
            SoundInstance.Instance.PlayBGM();
        }

        // Entering any chapter except chapter 0 costs one action point.
        if (GameInstance.Instance.m_levelChapter != 0)
        {
            PlayerData.Instance().DeltaAction(-1);
        }
    }

    public void OnHitHero(int delta)
    {
    }

    public void ChangeModel(bool difficult)
    {
        // Stored before notifying the listeners, because AttackGridsController.OnGameModelChanged
        // reads Difficult.
        m_difficult = difficult;
        m_attckGrids.OnGameModelChanged();
        BoxController.Instance.OnGameModelChanged();
    }

    // 判敌血量都在Boss类内部处理，类外部只关心boss血量变动
    public void OnHitBoss(int delta, bool fromAttackBullet = false)
    {
        // Without a loaded boss, the call does nothing.
        if (m_boss)
        {
            m_boss.DeltaHP(delta);

            if (fromAttackBullet)
            {
                AttackBulletManager.Instance().AttackBoss();
            }
        }
    }

    void ClearBattle()
    {
        m_attckGrids.ClearAllGrid();
        BulletController.Instance.Clear();
        FirewallController.Instance.Clear();
        FlyCardController.Instance.Clear();
        FollowBulletController.Instance.Clear();
        HookController.Instance.Clear();
        RayController.Instance.Clear();
        StoneController.Instance.Clear();
        StoneWallController.Instance.Clear();
        MachineGunController.Instance.Clear();
        BulletStateController.Instance.Clear();
        CircleCardController.Instance.Clear();
        RabbitBombController.Instance.Clear();
        GhostController.Instance.Clear();
        AttackBulletManager.Instance().Clear();
    }

    public void OnHeroDead()
    {
        // With no rebirth left, the battle is cleared and the boss dropped. Otherwise everything
        // stays in place so HeroReborn can resume the fight.
        if (!m_rebornChance)
        {
            ClearBattle();
            m_boss.OnHeroDead();
            m_boss = null;
        }
        SetGameState(GAMESTATE.S_GameOver);
        SoundInstance.Instance.StopBGM();
        m_bgmStop = true;

        // A loss always counts as zero stars, which selects the failed reward range.
        m_win = false;
        m_stars = 0;
        GetLevelReward();
    }

    public void HeroReborn()
    {
        m_rebornChance = false;
        Hero.Instance.Reborn(1);
        if (m_bgmStop)
        {
            m_bgmStop = false;
            SoundInstance.Instance.PlayBGM();
        }
        SetGameState(GAMESTATE.S_HeroReborn);
    }

    public void HeroRebornOver()
    {
        SetGameState(GAMESTATE.S_Gaming);
    }

    public void OnBossDead()
    {
        ClearBattle();
        SetGameState(GAMESTATE.S_GameOver);
        SoundInstance.Instance.StopBGM();
        m_boss = null;

        m_attckGrids.ClearAllGrid();
        m_attckGrids.PauseCreateGrid(true);

        m_win = true;
        m_stars = 1;
        // Stars come from hits taken: 0 hits give 3 stars, 1 hit gives 2, and more give 1. The
        // guide chapter always gives 3.
        if (Hero.Instance.HurtCountInBattle <= 1)
        {
            m_stars = Hero.Instance.HurtCountInBattle == 0 ? 3 : 2;
        }
        if (GameInstance.Instance.m_levelChapter == GameConfig.GuideChapter)
        {
            m_stars = 3;
        }

        // Called before SetLevelStar, so the chapter 0 check in GetLevelReward still sees the
        // previously stored stars.
        GetLevelReward();
        GameInstance.Instance.SetLevelStar(m_stars);
    }

    private void GetLevelReward()
    {
        // Combines chapter and section into one key using GameConfig.SectionGap.
        int curLevel = GameInstance.Instance.m_levelChapter * GameConfig.SectionGap + GameInstance.Instance.m_levelSection;
        LevelRewardConfig rewardCfg = LevelRewardConfigs.Instance().GetLevelRewardConfig(curLevel);
        if (m_stars == 0)
        {
            // Integer Random.Range excludes its upper bound, so the + 1 makes the configured
            // maximum reachable. For example, a range of [10, 20] yields 10 to 20.
            m_money = UnityEngine.Random.Range(rewardCfg.m_failedReward[0], rewardCfg.m_failedReward[1] + 1);
        }
        else if (m_stars == 1)
        {
            m_money = UnityEngine.Random.Range(rewardCfg.m_star1Reward[0], rewardCfg.m_star1Reward[1] + 1);
        }
        else if (m_stars == 2)
        {
            m_money = UnityEngine.Random.Range(rewardCfg.m_star2Reward[0], rewardCfg.m_star2Reward[1] + 1);
        }
        else
        {
            m_money = UnityEngine.Random.Range(rewardCfg.m_star3Reward[0], rewardCfg.m_star3Reward[1] + 1);
        }
        // A chapter 0 section that already has a star pays nothing when played again.
        if (GameInstance.Instance.m_levelChapter == 0)
        {
            int starCount = PlayerData.Instance().GetLevelStar(GameInstance.Instance.m_levelChapter, GameInstance.Instance.m_levelSection);
            if (starCount > 0)
            {
                m_money = 0;
            }
        }

        PlayerData.Instance().DeltaMoney(m_money);
    }

    public void BossOrHeroDeathAniOver()
    {
        if (m_win)
        {
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Victory, false, false);
        }
        else
        {
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Failed, false, false);
        }
        m_uiManager.ShowGameEnd(m_win, m_money, m_stars);
    }

    void LoadBoss(GameObject bossPrefab)
    {
        // Destroys the previous boss first, so only one boss exists at a time.
        if (m_boss != null)
        {
            Destroy(m_boss.gameObject);
            m_boss = null;
        }

        GameObject obj = Instantiate(bossPrefab, transform);
        if (!obj)
        {
            Debug.LogError("no boss cfg!");
            return;
        }
        m_boss = obj.GetComponent<Boss>();

        // The scene is built only once and kept across restarts until SetGameState(S_Idle)
        // destroys it.
        if (m_curScene == null)
        {
            m_curScene = Instantiate(m_boss.m_scenePrefab, transform);
            m_curScene.SetActive(true);
        }
    }

    public Boss GetBoss()
    {
        return m_boss;
    }
}
