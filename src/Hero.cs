/*
 * Runs the player's hero. It loads a Spine model chosen by the hero type in the config, holds
 * current and maximum HP, and drives two countdown windows: one that blocks repeated damage and
 * one that blocks repeated dodges. StartGame must run before Update does anything. Each StartGame
 * resets HP, the walker and the skill manager for a new battle. Walker state changes and grid
 * entries are passed on to the skill manager. DeltaHP and Dodge share the protection timers,
 * report HP through HeroHPDeltaEvent, and report death to GameFlowController.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Hero : MonoBehaviour
{
    /// <summary>
    /// This event is invoked without a null check, so it must have at least one subscriber before
    /// StartGame, Reborn or DeltaHP run.
    /// </summary>
    public static Action<int> HeroHPDeltaEvent;

    const string ANIIDLE = "idle";
    const string ANIHIT = "hit";
    const string ANIDEAD = "death";
    const string ANISKILL = "attack";
    const string EVENTDEATHOVER = "deathover";
    const string EVENTBLADE = "blade";
    const string EVENTOCTOPUS = "octopus";
    public HeroWalk m_walker;
    /// <summary>
    /// m_realLife is the current HP. m_life is the maximum from the config and is the upper bound
    /// in the DeltaHP clamp.
    /// </summary>
    int m_realLife = 0;
    public int m_life = 5;
    SpineHelper m_spine;

    const float HurtProtectTime = 1.0f;
    /// <summary>
    /// While positive, both timers block their action. They count down in Update only while the
    /// game is running, and StartGame sets both to zero.
    /// </summary>
    float m_hpProtectTime = HurtProtectTime;
    float m_dogeProtectTime = HurtProtectTime;
    HeroConfig m_cfg;
    HeroSkillManager m_skillManager;
    bool m_init = false;

    int m_hurtCount = 0;
    /// <summary>
    /// When set, DeltaHP turns every change into zero, so HP never moves, but the event, the hit
    /// animation and the sound still run.
    /// </summary>
    public static bool HEROBUG = false;

    static Hero s_instance = null;
    public static Hero Instance
    {
        get { return s_instance; }
    }

    public float HeroSpeed
    {
        get { return m_walker.Speed; }
    }

    public bool RightDirction    // 默认向左
    {
        get { return m_spine.FlipX; }
    }

    public HeroSkillManager SkillManager
    {
        get { return m_skillManager; }
    }

    public int HurtCountInBattle
    {
        get { return m_hurtCount; }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Skill constructors read Hero.Instance while building their effects, so StartGame must
        // come after this Start.
        s_instance = this;
        // The event is static, so the matching removal in OnDestroy keeps it from calling into a
        // destroyed hero.
        HeroWalk.OnEnterGrid += UpdateGrid;
    }

    void OnDestroy()
    {
        s_instance = null;
        HeroWalk.OnEnterGrid -= UpdateGrid;
        if (m_skillManager != null)
        {
            m_skillManager.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Before StartGame, m_skillManager is still null.
        if (!m_init)
            return;

        if (!GameFlowController.Instance.IsGaming())
            return;

        if (m_hpProtectTime > 0.0f)
        {
            m_hpProtectTime -= Time.deltaTime;
        }
        if (m_dogeProtectTime > 0.0f)
        {
            m_dogeProtectTime -= Time.deltaTime;
        }
        m_skillManager.Update(Time.deltaTime);
    }

    void OnAniCallBack(string name)
    {
        if (name == EVENTDEATHOVER)
        {
            GameFlowController.Instance.BossOrHeroDeathAniOver();
        }
        // Blade and octopus animation events end the skill pause early by returning the walker to
        // idle, but only if it is still in ReleaseSkill.
        if (name == EVENTBLADE || name == EVENTOCTOPUS)
        {
            if (m_walker.GetState() == PlayerState.S_ReleaseSkill)
            {
                m_walker.SetState(PlayerState.S_Idle);
            }
        }
    }

    public void StartGame()
    {
        int heroId = PlayerData.Instance().GetUsedHeroID();
        m_cfg = HeroConfigs.Instance().GetConfig(heroId);
        if (m_cfg == null)
        {
            Debug.LogError("hero config err!!!!!!!!!!!");
            return;
        }
        int type = m_cfg.m_heroType;
        // The model is loaded only on the first StartGame; later calls reuse it.
        if (m_spine == null)
        {
            var prefab = Resources.Load<GameObject>("Hero/hero_" + type);
            var go = Instantiate(prefab, transform);
            m_spine = go.GetComponent<SpineHelper>();
            if (m_spine == null)
            {
                Debug.LogError("prefab err! hero_" + type);
                return;
            }
            m_spine.AddAniCallBack(OnAniCallBack);
        }
        m_spine.PlayAni(ANIIDLE);

        m_life = m_cfg.m_hp;
        m_realLife = m_life;
        m_hpProtectTime = 0.0f;
        m_dogeProtectTime = 0.0f;
        HeroHPDeltaEvent(m_realLife);
        // HeroWalk treats Speed as seconds per grid step. For example, a config speed of 2 gives
        // 0.5 s per cell.
        m_walker.Speed = 1 / m_cfg.m_speed;
        // Removed first, so a replay's StartGame subscribes the callback only once.
        m_walker.StateChange -= StateChangeCallback;
        m_walker.StateChange += StateChangeCallback;
        m_walker.SetState(PlayerState.S_Idle);
        m_walker.SetGridPos(new Vector2Int(2, 2));

        // The skill is built from the first config only; later StartGame calls just Reset it.
        if (m_skillManager == null)
        {
            m_skillManager = new HeroSkillManager();
            m_skillManager.Init(m_cfg);
        }
        else
        {
            m_skillManager.Reset();
        }
        // SetState returns early when the state does not change, so an already idle walker raises
        // no StateChange. This call tells the skill the starting state directly.
        StateChangeCallback(m_walker.GetState());

        m_init = true;
        m_hurtCount = 0;
    }

    public void Reborn(int hp)
    {
        m_realLife = hp;
        // HP is set directly, without clamping to m_life. The 2 s dodge window protects the
        // revived hero, but the hurt window is not restarted.
        m_dogeProtectTime = 2.0f;
        HeroHPDeltaEvent(m_realLife);
        m_spine.PlayAni(ANIIDLE);
        m_walker.SetState(PlayerState.S_Idle);
    }

    public bool Dodge(SkillType skillType)
    {
        // Inside the dodge window every attack counts as dodged without asking the skill.
        if (m_dogeProtectTime > 0.0f)
        {
            return true;
        }
        if (m_skillManager.Dodge(skillType))
        {
            // A successful skill dodge starts both windows, so DeltaHP also ignores damage for the
            // next second.
            m_dogeProtectTime = HurtProtectTime;
            m_hpProtectTime = HurtProtectTime;
            if (!m_spine.IsStateName(ANISKILL))
            {
                m_spine.PlayAni(ANIHIT);
            }
            return true;
        }
        return false;
    }

    public void DeltaHP(int delta, SkillType skillType)
    {
        if (HEROBUG)
            delta = 0;
        // Only damage is gated. Healing skips protection and immunity, and still plays the hurt
        // sound below.
        if (delta < 0)
        {
            if (m_hpProtectTime > 0.0f)
            {
                return;
            }
            // The window restarts even when the skill then absorbs the hit, so an immune hit still
            // uses up one second of protection.
            m_hpProtectTime = HurtProtectTime;
            if (m_skillManager.Immune(skillType))
            {
                return;
            }
            m_hurtCount++;
        }
        m_realLife += delta;
        // For example, with m_life 5, m_realLife 2 and delta -3, HP becomes 0 and the death branch
        // runs; with delta +9 it is capped at 5.
        m_realLife = Mathf.Clamp(m_realLife, 0, m_life);
        HeroHPDeltaEvent(m_realLife);

        // DO DIE
        if (m_realLife <= 0)
        {
            m_spine.PlayAni(ANIDEAD);
            m_walker.SetState(PlayerState.S_Dead);
            GameFlowController.Instance.OnHeroDead();
        }// DO ANI
        else if (!m_spine.IsStateName(ANISKILL)) 
        {
            m_spine.PlayAni(ANIHIT);
        }

        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_HeroHurt);
    }

    /// <summary>
    /// HeroWalk reaches this through SendMessage. Up and down leave the facing unchanged.
    /// </summary>
    public void OnChangeDirection(DIRECTION direction)
    {
        if (direction == DIRECTION.D_Left)
        {
            m_spine.FlipX = false;
        }
        else if (direction == DIRECTION.D_Right)
        {
            m_spine.FlipX = true;
        }
    }

    public bool CanReleaseSkillState()
    {
        return m_walker.GetState() == PlayerState.S_Idle;
    }

    public void OnReleaseSkill(bool stopWalk)
    {
        m_spine.PlayAni(ANISKILL);
        if (stopWalk)
        {
            // The walker pauses for 2 s. The pause ends on that timer or on the blade or octopus
            // animation event, whichever comes first.
            m_walker.SetState(PlayerState.S_ReleaseSkill);
            m_walker.SetSkillTime(2);
        }
    }

    void StateChangeCallback(PlayerState state)
    {
        m_skillManager.OnPlayerChangeState(state);
    }
   
    void UpdateGrid(Vector2Int gridPos)
    {
        m_skillManager.OnUpdateGrid(gridPos);
    }

    public void StopForGuide(float time)
    {
        m_walker.SetState(PlayerState.S_ReleaseSkill);
        // Uses the same pause as a skill release but plays no animation.
        m_walker.SetSkillTime(time);
    }
}
