/*
 * Shows effects for the fourth boss from three sources: Spine animation events, the boss skill
 * event and the boss HP event. Start subscribes to the static Boss events and OnDestroy removes
 * the same handlers. Stone wall skills restart the eye effect, ray and ghost skills restart the
 * ray effect with a sound picked by type, the hook animation event restarts the blade effect, and
 * the fire effect is hidden when HP reaches zero.
 */
using UnityEngine;

public class Boss4Render : MonoBehaviour
{
    public SpineHelper m_spine;
    public GameObject m_bladeEffect;
    public GameObject m_fireEffect;
    public GameObject m_eyeEffect;
    public GameObject m_rayEffect;

    // Use this for initialization
    void Start ()
    {
        m_spine.AddAniCallBack(OnAniCallBack);
        Boss.BossHPDeltaEvent += OnBossHPEventHandler;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }

    private void OnDestroy()
    {
        Boss.BossHPDeltaEvent -= OnBossHPEventHandler;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_StoneWall)
        {
            m_eyeEffect.SetActive(true);
            Utils.RestartGameObjectParticle(m_eyeEffect);
        }
        // Ray and ghost skills share one effect; only the sound differs.
        if (skillConfig.m_skillType == SkillType.ST_Ray || skillConfig.m_skillType == SkillType.ST_Ghost)
        {
            m_rayEffect.SetActive(true);
            Utils.RestartGameObjectParticle(m_rayEffect);
            if(skillConfig.m_skillType == SkillType.ST_Ray)
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4BossCallRayGhost);
            else
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4BossCallWalkGhost);
        }
    }

    public void OnBossHPEventHandler(int hp)
    {
        if(hp <= 0)
        {
            m_fireEffect.SetActive(false);
        }
    }

    void OnAniCallBack(string name)
    {
        if(name == "hook")
        {
            m_bladeEffect.SetActive(true);
            Utils.RestartGameObjectParticle(m_bladeEffect);
        }
    }
}
