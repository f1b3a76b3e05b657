/*
 * Each boss hit blocks skill release for m_params[0] seconds and shows a debuff effect. Init
 * creates the effect hidden, Update hides it again when the timer runs out, and Clear destroys it.
 */
using UnityEngine;

// 闪电弹
public class AttackBulletFlush : AttackBulletBase
{
    private float m_forbidTime = 0; // 禁止释放技能的时间
    private GameObject m_effect;

    public override void Init(AttackBulletConfig cfg)
    {
        base.Init(cfg);
        CreateFlushEffect();
    }

    public override void Clear()
    {
        base.Clear();
        GameObject.Destroy(m_effect);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (m_forbidTime > 0)
        {
            m_forbidTime -= deltaTime;
            // The effect is hidden only on the frame the timer crosses zero, because the outer
            // check skips all later frames.
            if (m_forbidTime <= 0)
            {
                m_effect.SetActive(false);
            }
        }
    }

    public override void AttackBoss()
    {
        base.AttackBoss();
        // A new hit restarts the timer at the full value rather than adding to it.
        m_forbidTime = m_cfg.m_params[0];
        m_effect.SetActive(true);
    }

    public override bool ForbidReleaseSkill()
    {
        return m_forbidTime > 0;
    }

    void CreateFlushEffect()
    {
        GameObject prefab = Resources.Load<GameObject>("AttackBullet/shandian_debuff");
        m_effect = GameObject.Instantiate<GameObject>(prefab);
        var pos = m_effect.transform.position;
        pos.z = Hero.Instance.transform.position.z - 0.1f;
        m_effect.transform.position = pos;
        m_effect.SetActive(false);
    }
}
