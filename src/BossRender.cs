/*
 * Spine-driven presentation of a boss, created by Boss and used through it. BossDoSkillGroup
 * chooses the animation for a skill's first firing: the config's own action name when set, the
 * follow animation for follow bullets, otherwise the normal attack unless it is already playing.
 * PlayBossDeadthAni plays a chapter death sound and the death animation, then after two seconds
 * tells the game flow the death animation is over and destroys the render object. Animation events
 * trigger sound effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossRender : MonoBehaviour
{
    public static string LEFTHANDEFFECT = "leftHand";
    public static string RIGHTHANDEFFECT = "rightHand";
    public static string ANIFOLLOW = "followAttack1";

    public SpineHelper m_spine;
    public Transform m_targetPos;

    const string EVENTDEATHOVER = "deathover";
    const string ANIATTACK = "normalAttack";
    const string ANIDEATH = "death";

    /// <summary>
    /// Point that Boss.GetTargetPos returns, from which bomb particles start.
    /// </summary>
    public Vector3 TargetPos {  get { return m_targetPos.position; } }

    // Use this for initialization
    void Start ()
    {
        m_spine.AddAniCallBack(OnAniCallBack);
	}

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public void BossDoSkillGroup(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_bossActionName != string.Empty)
        {
            m_spine.PlayAni(skillConfig.m_bossActionName);
            // Two named actions add timed sounds: the fly-card sound plays 1.2 seconds in, and the
            // fire-wall action cries at once and plays a second sound 1.2 seconds later.
            if(skillConfig.m_bossActionName == "level2FlyCardAttack")
            {
                RunAfter.runAfter(this.gameObject, () => {
                    SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FlycardUp);
                }, 1.2f);
            }
            if(skillConfig.m_bossActionName == "SpFirewall5")
            {
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallRandFireBossCry);
                RunAfter.runAfter(this.gameObject, () => {
                    SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallRandom);
                }, 1.2f);
            }
        }
        else if (skillConfig.m_skillType == SkillType.ST_FollowBullet)
            m_spine.PlayAni(ANIFOLLOW);
        else if(!m_spine.IsStateName(ANIATTACK))
            m_spine.PlayAni(ANIATTACK);
    }

    public void PlayBossDeadthAni()
    {
        var auidoMap = new Dictionary<int, BattleEffect>();
        auidoMap[0] = BattleEffect.BE_Level0BossDead;
        auidoMap[1] = BattleEffect.BE_Level1BossDead;
        auidoMap[2] = BattleEffect.BE_Level2BossDead;
        auidoMap[3] = BattleEffect.BE_Level3BossDead;
        auidoMap[4] = BattleEffect.BE_Level4BossDead;
        // Only chapters 0 to 4 have a death sound; any other chapter plays the animation silently.
        if (auidoMap.ContainsKey(GameInstance.Instance.m_levelChapter))
            SoundInstance.Instance.PlayBattleEffect(auidoMap[GameInstance.Instance.m_levelChapter]);

        m_spine.PlayAni(ANIDEATH);
        RunAfter.runAfter(this.gameObject, () =>
        {
            GameFlowController.Instance.BossOrHeroDeathAniOver();
            GameObject.Destroy(this.gameObject);
        }, 2);
    }

    void OnAniCallBack(string name)
    {
        if (name == "roar")
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level1BossRoar);
        if (name == "boss2PressBtn")
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallPressButton);
    }

    public void SetFollowHero(bool follow)
    {
    }

    public Vector3 GetBossPos()
    {
        return m_spine.gameObject.transform.position;
    }

    public void SetSpineTriger(string triger)
    {
        m_spine.Triger(triger);
    }
}
