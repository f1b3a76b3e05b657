/*
 * Heals the hero on every (m_count+1)th boss hit and attaches a buff effect to the hero that is
 * destroyed after 5 seconds.
 */
using UnityEngine;

public class AttackBulletBlood : AttackBulletBase
{
    private int m_count = 1; // 攻击次数触发
    private int m_leftCount = 0;
    private int m_recovery; // 恢复血量

    public override void Init(AttackBulletConfig cfg)
    {
        base.Init(cfg);
        // m_params[0] is the hit count and m_params[1] the HP restored; both are truncated to int.
        m_count = (int)m_cfg.m_params[0];
        m_recovery = (int)m_cfg.m_params[1];
        m_leftCount = m_count;
    }

    public override void AttackBoss()
    {
        base.AttackBoss();
        // The counter starts at m_count and drops by one per hit, and it heals only when already
        // at zero: with m_count 2, hits 1 and 2 bring it to 0, and hit 3 heals and resets it to 2.
        if (m_leftCount <= 0)
        {
            m_leftCount = m_count;
            Hero.Instance.DeltaHP(m_recovery, SkillType.ST_FlyCard);
            CreateBufferEffect();
        }
        else
        {
            --m_leftCount;
        }
    }

    void CreateBufferEffect()
    {
        GameObject prefab = Resources.Load<GameObject>("AttackBullet/xixue_buff");
        var effect = GameObject.Instantiate<GameObject>(prefab, Hero.Instance.transform);
        effect.transform.localPosition = new Vector3(0, -0.35f, -0.1f);
        RunAfter.runAfter(effect, () => {
            GameObject.Destroy(effect);
        }, 5f);
    }
}
