using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// First boss tutorial. It holds the boss still and then steps through guide panels driven by game
/// events.
/// </summary>
public class BossNewbie : MonoBehaviour
{
    NewbieGuideUI m_newbieUI;
    NewbieStep m_curStep;

	// Use this for initialization
	IEnumerator Start ()
    {
        AttackGridsController.FreshAttackGrid += FreshAttackBullet;
        Boss.BossHPDeltaEvent += OnBossHPEventHandler;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
        FlyCardInLevelNewbie.GuideSkillOver += OnGuideSkillOver;

        yield return new WaitForSeconds(0.5f);
        // 86400 seconds keeps the boss from attacking until the first hit on the boss shortens the
        // wait.
        Boss.Instance.SetSkillForGuide(86400);
        GuideBossHP();
    }

    private void OnDestroy()
    {
        AttackGridsController.FreshAttackGrid -= FreshAttackBullet;
        Boss.BossHPDeltaEvent -= OnBossHPEventHandler;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
        FlyCardInLevelNewbie.GuideSkillOver -= OnGuideSkillOver;
    }

    // Update is called once per frame
    void Update ()
    {
        
	}

    void GuideBossHP()
    {
        GameObject obj = GameObject.Find("UIRoot/NewbieGuideUI");
        m_newbieUI = obj.GetComponent<NewbieGuideUI>();
        this.m_curStep = NewbieStep.NS_BossHP;
        m_newbieUI.ShowGuideStep(m_curStep, () => { });

        AttackGridsController gridControl = GameFlowController.Instance.m_attckGrids;
        gridControl.SetForGuide();
    }

    void FreshAttackBullet()
    {
        // Handles only the first grid refresh.
        AttackGridsController.FreshAttackGrid -= FreshAttackBullet;
        StartCoroutine(GuideAttackBullet());
    }

    IEnumerator GuideAttackBullet()
    {
        Hero.Instance.StopForGuide(0.1f);
        yield return new WaitForSeconds(0.1f);
        this.m_curStep = NewbieStep.NS_AttackBullet;
        m_newbieUI.ShowGuideStep(m_curStep, () => { GuideJoystick(); });
    }

    void GuideJoystick()
    {
        this.m_curStep = NewbieStep.NS_Joystick;
        m_newbieUI.ShowGuideStep(m_curStep, () => { GuideHero(); });
    }

    void GuideHero()
    {
        this.m_curStep = NewbieStep.NS_Hero;
        m_newbieUI.ShowGuideStep(m_curStep, () => { });
    }

    void OnBossHPEventHandler(int hp)
    {
        // Handles only the first HP change. After it, the boss attacks in 1.5 seconds.
        Boss.BossHPDeltaEvent -= OnBossHPEventHandler;
        Boss.Instance.SetSkillForGuide(1.5f); 
    }

    void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        // The first skill leads to the hero HP step, which chains to the boss skill step. Later
        // skills in that step repeat it; once the hero HP step has come, no skill shows it again.
        if (m_curStep == NewbieStep.NS_BossSkill)
            GuideBossSkill();
        else if (m_curStep < NewbieStep.NS_HeroHP)
            StartCoroutine(GuideHeroHP());
    }

    IEnumerator GuideHeroHP()
    {
        yield return new WaitForSeconds(0.1f);
        this.m_curStep = NewbieStep.NS_HeroHP;
        m_newbieUI.ShowGuideStep(m_curStep, () => { GuideBossSkill(); });
    }

    void GuideBossSkill()
    {
        this.m_curStep = NewbieStep.NS_BossSkill;
        m_newbieUI.ShowGuideStep(m_curStep, () => { });
    }

    void OnGuideSkillOver(bool heroHit)
    {
        // If the hero was hit, the boss attacks again after 0.5 seconds so the player retries.
        // Otherwise the guide ends. A card after the end leads to nothing.
        if (m_curStep == NewbieStep.NS_End)
            return;
        if (heroHit)
            Boss.Instance.SetSkillForGuide(0.5f);
        else
            OnGuideOver();
    }

    void OnGuideOver()
    {
        this.m_curStep = NewbieStep.NS_End;
        m_newbieUI.ShowGuideStep(m_curStep, () => { });
    }
}
