/*
 * Runs a boss projectile that starts on a boss hand bone or a grid cell, chases the hero and
 * explodes. Update moves through S_None (waits m_delay), S_Born (birth effect for the configured
 * time), S_Follow (moves toward the hero until its life runs out or it hits) and S_Bomb (holds the
 * blast for m_bombTime). It then reports to FollowBulletController and destroys itself. A single
 * hero check per frame uses a volume that depends on the state, and m_hit limits damage to one per
 * bullet. A looping sound plays during the chase and stops at the blast or on destruction.
 */
using UnityEngine;

public class FollowBullet : MonoBehaviour
{
    private float m_life;
    private float m_speed;
    private Vector2 m_volume;
    private Vector2 m_bombArea;
    public float m_bombTime = 1f;
    private Transform m_target;
    /// <summary>
    /// Seconds spent in S_None before the birth effects start.
    /// </summary>
    private float m_delay = 0.6f;
    private bool m_hit;

    private GameObject m_bindGameObj;
    private float m_bornTime;

    public GameObject m_bornEffect;
    public GameObject m_fireEffect;
    public GameObject m_bombEffect;

    private const string BOSSANITRIGER = "followSKill";

    private enum State
    {
        S_None,
        S_Born,
        S_Follow,
        S_Bomb,
    }

    private State m_state;
    private SkillBaseConfig m_skillCfg;

    private void Start()
    {
    }

    /// <summary>
    /// Loop sound started on entering S_Follow; StopLoopVoice clears it, so stopping twice does
    /// nothing.
    /// </summary>
    private AudioSource m_loopAudio;

    private void OnDestroy()
    {
        StopLoopVoice();
    }

    private void Update()
    {
        // Stays zero unless the state sets it: S_None checks with a zero volume, S_Follow uses
        // m_volume and S_Bomb the blast area.
        Vector2 volume = Vector2.zero;

        switch (m_state)
        {
            case State.S_None:
                // While waiting, the bullet rides the bone found in Init, if any.
                if (m_bindGameObj != null)
                {
                    transform.position = m_bindGameObj.transform.position;
                }

                m_delay -= Time.deltaTime;
                if (m_delay <= 0)
                {
                    m_state = State.S_Born;
                    m_bornEffect.SetActive(true);
                    m_fireEffect.SetActive(true);

                    SoundInstance.Instance.PlayBattleEffect(
                        BattleEffect.BE_Level1BossReleaseFollowFire, false);
                }
                break;
            case State.S_Born:
                m_bornTime -= Time.deltaTime;
                if (m_bornTime <= 0)
                {
                    m_bornEffect.SetActive(false);
                    m_state = State.S_Follow;

                    m_loopAudio = SoundInstance.Instance.PlayBattleEffect(
                        BattleEffect.BE_Level1BossFollowFire, true);
                }
                break;
            case State.S_Follow:
                volume = m_volume;
                m_life -= Time.deltaTime;
                float step = m_speed * Time.deltaTime;
                // Chases the hero's live position with a step of speed × frame time; speed 4 at
                // 0.02 s per frame gives 0.08 units.
                transform.position = SkillTool.GoToDestinationByLength(
                    transform.position, m_target.position, step, true);

                // A hit sets m_life to 0, so the next frame lands here and enters S_Bomb.
                if (m_life <= 0)
                {
                    BlombEffect();
                    m_state = State.S_Bomb;
                }
                break;
            case State.S_Bomb:
                m_bombTime -= Time.deltaTime;
                if (m_bombTime <= 0)
                {
                    OnObjectOver();
                    // Returns so that no hit check runs after destruction has been requested.
                    return;
                }
                else
                {
                    volume = m_bombArea;
                }
                break;
        }

        // S_Born is skipped; once m_hit is set no further damage is dealt, including by the blast.
        if (!m_hit && m_state != State.S_Born &&
            SkillTool.CheckSkillHitHero(transform.position, volume, m_skillCfg.m_skillType))
        {
            OnHitHero();
        }
    }

    private void BlombEffect()
    {
        m_fireEffect.SetActive(false);
        m_bombEffect.SetActive(true);
        // The boss animation trigger is skipped when GameFlowController has no boss.
        Boss boss = GameFlowController.Instance.GetBoss();
        if (boss)
        {
            BossRender render = boss.GetBossRender();
            render.SetSpineTriger(BOSSANITRIGER);
        }
        StopLoopVoice();
    }

    private void StopLoopVoice()
    {
        if (m_loopAudio != null)
        {
            m_loopAudio.Stop();
            m_loopAudio = null;
        }
    }

    public void Init(FollowBulletConfig config)
    {
        m_skillCfg = config;
        m_life = config.m_life;
        // The frozen factor is applied once at spawn, so later changes do not affect this bullet.
        m_speed = config.m_speed * AttackBulletManager.Instance().FrozenFlyObjFactor();
        m_volume = config.m_volume;
        m_bombArea = config.m_bombArea;
        m_bornTime = config.m_bornTime;
        if (config.m_bindBone)
        {
            m_bindGameObj = FindBindBone(config.m_left);
        }
        m_target = Hero.Instance.transform;

        // Start position; while a bone is bound, S_None overwrites it each frame.
        transform.position = Scene.GetGridCenterPos(config.GetBornGrid(), Scene.FollowBulletLayer);
    }

    public void OnObjectOver()
    {
        FollowBulletController.Instance.OnFollowBulletLifeEnd(this);
        Destroy(gameObject);
    }

    private void OnHitHero()
    {
        m_hit = true;
        m_life = 0;
        Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        BlombEffect();
        return;
    }

    private GameObject FindBindBone(bool left)
    {
        BossRender render = Boss.Instance.GetBossRender();
        return render.m_spine.FindChildByName(left ? BossRender.LEFTHANDEFFECT :
            BossRender.RIGHTHANDEFFECT);
    }
}
