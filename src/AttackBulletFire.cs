/*
 * Adds a bonus to the base damage on every (m_count+1)th damage query and spawns a fire effect
 * when the bonus applies.
 */
using UnityEngine;

public class AttackBulletFire : AttackBulletBase
{
    private int m_count = 1; // 攻击次数触发伤害
    private int m_leftCount = 0;
    private int m_additionDamage; // 附加伤害

    public override void Init(AttackBulletConfig cfg)
    {
        base.Init(cfg);
        m_count = (int)m_cfg.m_params[0];
        m_additionDamage = (int)m_cfg.m_params[1];
        m_leftCount = m_count;
    }

    public override int AttackDamage()
    {
        int damage = 0;
        // With m_count 2, base 10 and bonus 5, successive calls return 10, 10, 15, and then the
        // cycle repeats.
        if (m_leftCount <= 0)
        {
            m_leftCount = m_count;
            damage = m_additionDamage;
            CreateFireEffect();
        }
        else
        {
            --m_leftCount;
        }

        return base.AttackDamage() + damage;
    }

    void CreateFireEffect()
    {
        GameObject prefab = Resources.Load<GameObject>("AttackBullet/fire_debuff");
        // The effect is placed at world x/y 0 with z 0.1 below the hero's z, and it is destroyed
        // after 5 seconds.
        var effect = GameObject.Instantiate<GameObject>(prefab);

        var pos = Vector3.zero;
        pos.z = Hero.Instance.transform.position.z - 0.1f;
        effect.transform.position = pos;
        RunAfter.runAfter(effect, () =>
        {
            GameObject.Destroy(effect);
        }, 5f);
    }
}
