/*
 * Init stores the config, and the default hooks give the configured base damage, no skill block, a
 * frozen factor of 1 and no work on Update, Clear or boss hits; each bullet kind overrides only
 * the hooks it changes.
 */
using UnityEngine;

// 攻击弹药基类
public class AttackBulletBase
{
    protected AttackBulletConfig m_cfg;

    public float FlushCD{
        get{
            return m_cfg.m_flushCD;
        }
    }

    public virtual void Init(AttackBulletConfig cfg)
    {
        m_cfg = cfg;
    }

    public virtual void Clear()
    {
    }

    public virtual void Update(float deltaTime)
    {
    }

    public virtual int AttackDamage()
    {
        return m_cfg.m_baseDamage;
    }

    public virtual void AttackBoss()
    {
    }

    public virtual bool ForbidReleaseSkill()
    {
        return false;
    }

    // 冰冻对飞行物的作用系数
    public virtual float FrozenFlyObjFactor()
    {
        // 1 is the neutral factor, the same value the manager returns when no bullet exists.
        return 1;
    }
}
