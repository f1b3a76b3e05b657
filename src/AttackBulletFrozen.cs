/*
 * A boss hit opens a window of m_cfg.m_bufferTime seconds during which FrozenFlyObjFactor returns
 * the configured factor instead of 1, and a debuff effect is shown for the same span.
 */
using UnityEngine;

// 霜冻弹
public class AttackBulletFrozen : AttackBulletBase
{
    private float m_frozenFactor;
    private float m_bufferTime = 0;
    private GameObject m_effect;

    public override void Init(AttackBulletConfig cfg)
    {
        base.Init(cfg);
        // A zero or negative factor is rejected: it falls back to the neutral 1 and logs an error.
        if (m_cfg.m_params[0] <= 0)
        {
            m_frozenFactor = 1;
            Debug.LogError("frozen cfg param err!");
        }
        else
        {
            m_frozenFactor = m_cfg.m_params[0];
        }

        CreateFrozenEffect();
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
            if (m_bufferTime <= 0)
            {
                m_effect.SetActive(false);
            }
        }
    }

    public override void AttackBoss()
    {
        base.AttackBoss();
        // Each hit resets the window to the full buffer time, so hits never stack.
        m_bufferTime = m_cfg.m_bufferTime;
        m_effect.SetActive(true);
    }

    public override float FrozenFlyObjFactor()
    {
        // Example: with factor 0.5 and buffer 3, this returns 0.5 for 3 seconds after a hit and
        // then 1 again.
        if (m_bufferTime <= 0)
        {
            return base.FrozenFlyObjFactor();
        }

        return m_frozenFactor;
    }

    void CreateFrozenEffect()
    {
        GameObject prefab = Resources.Load<GameObject>("AttackBullet/hb_debuff");
        m_effect = GameObject.Instantiate<GameObject>(prefab);
        var pos = m_effect.transform.position;
        pos.z = Hero.Instance.transform.position.z - 0.1f;
        m_effect.transform.position = pos;
        m_effect.SetActive(false);
    }
}
