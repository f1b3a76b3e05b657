/*
 * Fires one card from the boss's target point toward the hero's position at spawn time. Each frame
 * its position is published through GuideSkillPos. When it leaves the screen or hits the hero, it
 * invokes GuideSkillOver with whether it hit, reports to FlyCardController and destroys itself.
 * States run through a table of handlers that Start fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlyCardInLevelNewbie : FlyCardBase
{
    public GameObject m_arrow;

    /// <summary>
    /// Shared by every instance; holds the last position written by Init or Update.
    /// </summary>
    private static Vector3 s_objpos = Vector3.zero;
    public static Vector3 GuideSkillPos
    {
        get
        {
            return s_objpos;
        }
    }

    /// <summary>
    /// Static hook invoked as each card ends, with true if that card damaged the hero.
    /// </summary>
    public static Action<bool> GuideSkillOver = null;

    private enum State
    {
        S_Start,
        S_Fly,
        S_End,
    }

    private State m_state;
    private float m_stateTime;
    private Vector2 m_volume;
    private Dictionary<State, Action> m_stateFunc = new Dictionary<State, Action>();

    private Vector3 m_dir;
    private float m_speed;

    private bool m_hitHero;

    private void Start()
    {
        m_stateFunc.Add(State.S_Start, ProcessStart);
        m_stateFunc.Add(State.S_Fly, ProcessFly);
        m_stateFunc.Add(State.S_End, ProcessEnd);
    }

    private void Update()
    {
        // Start fills the table before the first Update, so every state has a handler.
        m_stateFunc[m_state]();
        s_objpos = transform.position;
    }

    public override void Init(FlyCardConfig config)
    {
        base.Init(config);
        m_volume = config.m_volume;
        m_speed = config.m_speed;

        Vector3 bossPos = Boss.Instance.GetTargetPos();
        bossPos.z = Scene.CardLayer;
        Vector3 heroPos = Hero.Instance.transform.position;

        Vector3 bornPos = bossPos;
        transform.position = bornPos;
        s_objpos = bornPos;

        m_dir = heroPos - bossPos;
        m_dir.z = 0;
        // Turns the card so its local -Y axis faces the hero: a hero straight below gives 0°, and
        // one directly to the right gives 90°.
        float radian = Mathf.Atan2(m_dir.x, -m_dir.y);
        float angle = radian * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0, 0, angle);

        // Normalized after the angle so that the speed alone sets distance per second; the
        // direction is fixed and does not follow the hero.
        m_dir.Normalize();
    }

    private void ChangeState(State state)
    {
        m_state = state;
        m_stateTime = 0;
    }

    private void ProcessStart()
    {
        ChangeState(State.S_Fly);
    }

    private void ProcessFly()
    {
        // The frozen factor is read every frame, so a change applies mid-flight.
        transform.position += m_dir * m_speed * AttackBulletManager.Instance()
            .FrozenFlyObjFactor() * Time.deltaTime;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        float boundary = 100;
        if (screenPos.x < -boundary || screenPos.x > Screen.width + boundary ||
            screenPos.y < -boundary || screenPos.y > Screen.height + boundary)
        {
            ChangeState(State.S_End);
        }
        else if (SkillTool.CheckSkillHitHero(transform.position, m_volume,
            m_skillCfg.m_skillType))
        {
            m_hitHero = true;

            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
            ChangeState(State.S_End);
        }
    }

    private void ProcessEnd()
    {
        if (GuideSkillOver != null)
        {
            GuideSkillOver(m_hitHero);
        }

        FlyCardController.Instance.OnCardLifeEnd(this);
        Destroy(gameObject);
    }
}
