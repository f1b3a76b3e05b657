/*
 * A boss hit starts a buffer of m_cfg.m_bufferTime seconds during which Update deals m_damage to
 * the boss every m_gapTime seconds through GameFlowController.OnHitBoss, while a debuff effect is
 * shown.
 */
using UnityEngine;

// 毒液弹
public class AttackBulletPoision : AttackBulletBase
{
    private float m_bufferTime = 0;
    private float m_lastElapsedTime = 0; // 上次触发的时间
    private float m_gapTime; // 固定间隔
    private int m_damage = 0;
    private GameObject m_effect;

    public override void Init(AttackBulletConfig cfg)
    {
        base.Init(cfg);
        m_gapTime = m_cfg.m_params[0];
        m_damage = (int)m_cfg.m_params[1];
        CreatePoisonEffect();
    }

    public override void Clear()
    {
        base.Clear();
        GameObject.Destroy(m_effect);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (m_bufferTime > 0)
        {
            m_bufferTime -= deltaTime;
            // A tick can land only while time is left after this frame's decrement, so the frame
            // that ends the buffer deals no damage.
            if (m_bufferTime > 0)
            {
                m_lastElapsedTime += deltaTime;
                // Example: with gap 1, damage 5, buffer 3.5 and 0.5 s frames, damage lands at 1, 2
                // and 3 seconds, and the frame at 3.5 s only hides the effect.
                if (m_lastElapsedTime >= m_gapTime)
                {
                    m_lastElapsedTime = 0;
                    // The damage is passed as a negative value.
                    GameFlowController.Instance.OnHitBoss(-m_damage, false);
                }
            }

            if (m_bufferTime <= 0)
            {
                m_effect.SetActive(false);
            }
        }
    }

    public override void AttackBoss()
    {
        base.AttackBoss();
        // Refreshing a poison that is still active restarts the tick interval as well as the
        // buffer, so the next tick comes a full gap later.
        if (m_bufferTime > 0)
        {
            // 重置
            m_lastElapsedTime = 0;
        }

        m_bufferTime = m_cfg.m_bufferTime;
        m_effect.SetActive(true);
    }

    void CreatePoisonEffect()
    {
        GameObject prefab = Resources.Load<GameObject>("AttackBullet/duye_debuff");
        m_effect = GameObject.Instantiate<GameObject>(prefab);
        var pos = m_effect.transform.position;
        pos.z = Hero.Instance.transform.position.z - 0.1f;
        m_effect.transform.position = pos;
        m_effect.SetActive(false);
    }
}
