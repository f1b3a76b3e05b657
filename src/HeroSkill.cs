/*
 * Holds the hero skills, one per hero type, behind a common base class, and HeroSkillManager
 * passes each of Hero's calls to the single instance it holds. The base class keeps a cooldown
 * read from the config: it counts down in Update, is ready at zero or below, and restarts in
 * ReleaseSkill. Blade damages the boss after a short delay when the hero stands within a row
 * limit. Iron raises a shield that absorbs a set number of hits. Octopus triggers an attack grid
 * within a Manhattan range. RedBubble dodges certain attacks by chance. Skills use Hero.Instance
 * and HeroWalk.CurGridPos, so the hero must exist first.
 */
using System;
using UnityEngine;

public class HeroSkillBase
{
    /// <summary>
    /// Seconds left until the skill is ready; zero or below means ready.
    /// </summary>
    protected float m_cd;
    protected HeroConfig m_cfg;

    public virtual void Init(HeroConfig cfg)
    {
        m_cfg = cfg;
        m_cd = m_cfg.m_skillCD;
    }

    public virtual void Reset()
    {
        m_cd = m_cfg.m_skillCD;
    }

    public virtual void Clear()
    {
    }

    public virtual void Update(float timeDelta)
    {
        if (m_cd > 0.0f)
        {
            m_cd -= Time.deltaTime;
        }
    }

    // 是否主动技能
    public virtual bool ActiveSkill()
    {
        return false;
    }

    // cd计数
    public virtual float GetCDFactor()
    {
        // Returns the fraction of the cooldown that has passed. For example, a 10 s cooldown with
        // 4 s left gives 0.6. With m_skillCD 0, m_cd starts at 0, so 1 is returned before any
        // division.
        if(m_cd <= 0.0f)
        {
            return 1.0f;
        }
        return (m_cfg.m_skillCD - m_cd) / m_cfg.m_skillCD;
    }

    // 可发动状态
    public virtual bool CanRelaseSkill()
    {
        return false;
    }

    // cd有效
    public virtual bool SkillCDValid()
    {
        return m_cd <= 0;
    }

    public virtual void ReleaseSkill()
    {
        // Subclasses call this only after their own checks pass, so a refused release does not
        // restart the cooldown.
        m_cd = m_cfg.m_skillCD;
    }

    public virtual void PlayerChangeState(PlayerState state)
    {

    }

    public virtual void OnUpdateGrid(Vector2Int gridPos)
    {

    }

    public virtual bool Immune(SkillType skillType)
    {
        return false;
    }

    public virtual bool Dodge(SkillType skillType)
    {
        return false;
    }
}
public class HeroSkillBlade : HeroSkillBase
{
    //0-damage;1-rowLimit;
    int m_damage;
    /// <summary>
    /// Read from m_params[0] and m_params[1] by Init and cast to int.
    /// </summary>
    int m_rowLimit;

    /// <summary>
    /// Seconds left until the delayed boss hit; zero or below means none is pending.
    /// </summary>
    float m_bossEvent;

    bool m_inReleaseSkillPos;

    public override void Init(HeroConfig cfg)
    {
        base.Init(cfg);
        m_damage = (int)m_cfg.m_params[0];
        m_rowLimit = (int)m_cfg.m_params[1];
    }

    public override void Update(float timeDelta)
    {
        base.Update(timeDelta);
        if(m_bossEvent > 0.0f)
        {
            m_bossEvent -= timeDelta;
            // Fires once, 0.2 s after a release, and the timer then stays at zero or below until
            // the next release.
            if(m_bossEvent <= 0.0f)
            {
                CreateBossHitEffect();
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_inReleaseSkillPos = false;
    }

    public override bool ActiveSkill()
    {
        return true;
    }

    public override bool CanRelaseSkill()
    {
        if (!SkillCDValid())
            return false;
        // Only rows strictly below the limit are allowed. For example, a limit of 3 allows rows 0
        // to 2.
        return HeroWalk.CurGridPos.y < m_rowLimit;
    }

    public override void OnUpdateGrid(Vector2Int gridPos)
    {

    }

    public override void ReleaseSkill()
    {
        // Only rows above the limit are refused here, and a refusal leaves the cooldown untouched.
        if (HeroWalk.CurGridPos.y > m_rowLimit)
        {
            return;
        }
        base.ReleaseSkill();
        Hero.Instance.OnReleaseSkill(true);
        PlayHeroBladeEffect();
        m_bossEvent = 0.2f;
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Hero4Blade);
    }
    // 播放英雄特效
    void PlayHeroBladeEffect()
    {
        var prefab = Resources.Load<GameObject>("HeroSkill/hero_4_blade");
        var pos = Hero.Instance.transform.position;
        pos.z = Scene.HeroLayer - 0.1f;
        var effect = Utils.PlayEffectObj(prefab, pos, 5.0f);
        if(Hero.Instance.RightDirction)
        {
            var ang = effect.transform.localEulerAngles;
            // The blade effect is mirrored about y when the hero faces right.
            ang.y = 180;
            effect.transform.localEulerAngles = ang;
        }
    }

    void CreateBossHitEffect()
    {
        // The damage is sent as a negative change to the boss.
        GameFlowController.Instance.OnHitBoss(-m_damage);
        var prefab = Resources.Load<GameObject>("HeroSkill/hero_4_hit");
        // The hit effect keeps the prefab's own x and y and only takes the hero layer depth.
        var pos = prefab.transform.position;
        pos.z = Scene.HeroLayer - 0.1f;
        Utils.PlayEffectObj(prefab, pos, 5.0f);
    }
}
public class HeroSKillIron : HeroSkillBase
{
    bool m_startRecord;
    float m_idleTime;
    float m_trigerTime;
    /// <summary>
    /// The number of hits the shield still absorbs, set from m_params[1] on release.
    /// </summary>
    int m_immuneTime;
    GameObject m_effect;

    public override void Init(HeroConfig cfg)
    {
        base.Init(cfg);
        m_trigerTime = m_cfg.m_params[0];
        // This creates the shield under Hero.Instance, so the hero must already exist.
        CreateShieldEffect();
    }

    public override void Reset()
    {
        base.Reset();
        m_immuneTime = 0;
        // This clears any remaining charges and hides the shield for a new battle.
        m_effect.SetActive(false);
    }

    public override bool ActiveSkill()
    {
        return true;
    }

    public override bool CanRelaseSkill()
    {
        if (!SkillCDValid())
            return false;
        return true;
    }

    public override void ReleaseSkill()
    {
        base.ReleaseSkill();
        m_idleTime = 0.0f;
        m_immuneTime = (int)m_cfg.m_params[1];
        m_effect.SetActive(true);
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Hero2ShieldReady);
    }

    public override void PlayerChangeState(PlayerState state)
    {
        if (state == PlayerState.S_Idle)
        {
            m_startRecord = true;
        }
        else
        {
            m_idleTime = 0.0f;
            m_startRecord = false;
        }
    }

    public override bool Immune(SkillType skillType)
    {
        // Each absorbed hit uses one charge. For example, m_params[1] of 3 absorbs three hits, and
        // the third also hides the shield and plays the broken sound. DeltaHP asks only after its
        // protection check, so hits inside that window use no charge.
        if (m_immuneTime > 0)
        {
            m_immuneTime--;
            if(m_immuneTime == 0)
            {
                m_effect.SetActive(false);
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Hero2ShieldBroken);
            }
            return true;
        }
        return false;
    }

    void CreateShieldEffect()
    {
        var prefab = Resources.Load<GameObject>("HeroSkill/hudun");
        m_effect = MonoBehaviour.Instantiate(prefab, Hero.Instance.transform);
        m_effect.transform.localPosition = new Vector3(0, -0.45f, -0.1f);
        m_effect.SetActive(false);
    }
}

public class HeroSkillManager
{
    HeroSkillBase m_skill;

    public void Init(HeroConfig cfg)
    {
        // Types not listed, such as 3, get the base skill. It is never active, never releasable
        // and never dodges or absorbs.
        switch(cfg.m_heroType)
        {
            case 1:
                m_skill = new HeroSkillRedBubble();
                break;
            case 2:
                m_skill = new HeroSKillIron();
                break;
            case 4:
                m_skill = new HeroSkillBlade();
                break;
            case 5:
                m_skill = new HeroSkillOctopus();
                break;
            default:
                m_skill = new HeroSkillBase();
                break;
        }
        m_skill.Init(cfg);
    }

    public void Reset()
    {
        m_skill.Reset();
    }

    public void Clear()
    {
        m_skill.Clear();
    }

    public void Update(float deltaTime)
    {
        m_skill.Update(deltaTime);
    }

    public bool ActiveSkill()
    {
        return m_skill.ActiveSkill();
    }

    public float GetCDFactor()
    {
        return m_skill.GetCDFactor();
    }

    public bool CanRelaseSkill()
    {
        return m_skill.CanRelaseSkill();
    }

    public void RelaseSkill()
    {
        m_skill.ReleaseSkill();
    }

    public void OnPlayerChangeState(PlayerState state)
    {
        m_skill.PlayerChangeState(state);
    }

    public void OnUpdateGrid(Vector2Int gridPos)
    {
        m_skill.OnUpdateGrid(gridPos);
    }

    public bool Immune(SkillType skillType)
    {
        return m_skill.Immune(skillType);
    }

    public bool Dodge(SkillType skillType)
    {
        return m_skill.Dodge(skillType);
    }
}

public class HeroSkillOctopus : HeroSkillBase
{
    /// <summary>
    /// The trigger range from m_params[0], compared as a Manhattan distance in CanTrigerSkill.
    /// </summary>
    float m_rang;
    SpineHelper m_effectSpine;
    /// <summary>
    /// The cell found by the last successful CanTrigerSkill; ReleaseSkill places the effect there
    /// and triggers it.
    /// </summary>
    Vector2Int m_hitGrid;

    float m_spineHide;

    /// <summary>
    /// m_attackGridFresh means the cached answer in m_lastGridCanRelease is out of date and should
    /// be scanned again.
    /// </summary>
    bool m_attackGridFresh;
    bool m_lastGridCanRelease;

    public override void Init(HeroConfig cfg)
    {
        base.Init(cfg);
        m_rang = m_cfg.m_params[0];
        CreateLegSpine();
        // The event is static, so Clear must remove this handler; Hero.OnDestroy calls Clear
        // through the manager.
        AttackGridsController.FreshAttackGrid += OnAttackGridFresh;
        // Reset here hides the leg spine right after it is created and marks the cache out of
        // date.
        Reset();
    }

    public override void Reset()
    {
        base.Reset();
        m_attackGridFresh = true;
        m_effectSpine.gameObject.SetActive(false);
    }

    public override bool ActiveSkill()
    {
        return true;
    }

    public override bool CanRelaseSkill()
    {
        if (!SkillCDValid())
            return false;

        // Scans only when the hero is idle and the cache is out of date; otherwise it returns the
        // cached answer. For example, after an attack-grid refresh the cache reads false until the
        // next idle poll scans again.
        if(Hero.Instance.CanReleaseSkillState() && m_attackGridFresh)
        {
            m_lastGridCanRelease = CanTrigerSkill(HeroWalk.CurGridPos);
            m_attackGridFresh = false;
        }
        return m_lastGridCanRelease;
    }

    public override void Clear()
    {
        base.Clear();
        AttackGridsController.FreshAttackGrid -= OnAttackGridFresh;
    }

    public override void Update(float timeDelta)
    {
        base.Update(timeDelta);
        if(m_spineHide > 0.0f)
        {
            m_spineHide -= timeDelta;
            if (m_spineHide <= 0.0f)
            {
                m_effectSpine.gameObject.SetActive(false);
            }
        }
    }

    void OnAttackGridFresh()
    {
        m_attackGridFresh = true;
        m_lastGridCanRelease = false;
    }

    public override void OnUpdateGrid(Vector2Int gridPos)
    {
        m_attackGridFresh = true;
        // When the cooldown is not ready, the method only marks the cache out of date.
        if (!SkillCDValid())// 优化
            return;
        if (CanTrigerSkill(gridPos))
        {
            // When a grid in range can trigger, the cached answer is set to false until the next
            // idle poll scans again.
            m_lastGridCanRelease = false;
        }
    }

    public override void ReleaseSkill()
    {
        // Scans again at the current cell, which also sets m_hitGrid for the steps below.
        if(!CanTrigerSkill(HeroWalk.CurGridPos))
        {
            return;
        }

        base.ReleaseSkill();
        Hero.Instance.OnReleaseSkill(true);

        m_effectSpine.gameObject.SetActive(true);
        m_effectSpine.gameObject.transform.position = Scene.GetGridCenterPos(m_hitGrid, Scene.RewardGridLayer) + new Vector3(0, -0.4f, -0.1f);
        m_effectSpine.PlayAni("born");
        // After 0.5 s the attack grids are told the hero reached m_hitGrid. The callback is tied
        // to the leg spine object.
        RunAfter.runAfter(m_effectSpine.gameObject, () =>
        {
            GameFlowController.Instance.m_attckGrids.OnHeroUpdateGrid(m_hitGrid);
        }, 0.5f);
        // Update hides the leg effect 3 s after release.
        m_spineHide = 3.0f;
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_hero5Triger);
    }

    bool CanTrigerSkill(Vector2Int gridPos)
    {
        // The loop bounds use the truncated range, while the test below uses the float. For
        // example, 1.5 scans a 3x3 square and keeps only cells at distance 1.
        int distance = (int)m_rang;
        for (int i = gridPos.y - distance; i <= gridPos.y + distance; i++)
        {
            int deltaY = Mathf.Abs(i - gridPos.y);
            for (int j = gridPos.x - distance; j <= gridPos.x + distance; j++)
            {
                int deltaX = Mathf.Abs(j - gridPos.x);
                int rang = deltaY + deltaX;
                // Skips the hero's own cell and cells outside the Manhattan range. For example,
                // with range 1 at (2,2), the cells are checked in the order (2,1), (1,2), (3,2),
                // (2,3), and the first one accepted is returned.
                if (rang == 0 || rang > m_rang)
                    continue;
                Vector2Int grid = new Vector2Int(j, i);
                if (GameFlowController.Instance.m_attckGrids.CheckTrigerAttackGrid(grid))
                {
                    m_hitGrid = grid;
                    return true;
                }
            }
        }
        return false;
    }

    void CreateLegSpine()
    {
        var prefab = Resources.Load<GameObject>("HeroSkill/hero_5_leg");
        var go = GameObject.Instantiate(prefab, Hero.Instance.gameObject.transform);
        m_effectSpine = go.GetComponent<SpineHelper> ();
        go.SetActive(true);
        // The new leg spine is parked at the center of cell (100,100) on the reward layer.
        m_effectSpine.gameObject.transform.position = Scene.GetGridCenterPos(new Vector2Int(100, 100), Scene.RewardGridLayer);
        m_spineHide = 1.5f;
    }
}
public class HeroSkillRedBubble : HeroSkillBase
{
    float m_odds;

    public override void Init(HeroConfig cfg)
    {
        base.Init(cfg);
        m_odds = m_cfg.m_params[0];
    }

    public override bool Dodge(SkillType skillType)
    {
        if(SkillCDValid() && (skillType == SkillType.ST_Normal || skillType == SkillType.ST_FollowBullet || skillType == SkillType.ST_Bullet))
        {
            // Range(1, 101) on integers gives 1 to 100, so m_odds is a percentage. For example, 30
            // dodges about three attacks in ten.
            bool dodge = UnityEngine.Random.Range(1, 101) <= m_odds;
            if(dodge)
            {
                // A dodge also restarts the cooldown, so no other dodge happens until it runs out.
                ReleaseSkill();
                return true;
            }
        }
        return false;
    }
}
