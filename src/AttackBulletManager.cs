/*
 * A lazily created singleton that holds the single active bullet. InitAttackBullet reads the
 * player's chosen bullet ID, looks up its config and builds the subclass that matches the config's
 * item type, and the other methods forward game events and queries to that bullet.
 * GetAttackDamage, AttackBoss and FrozenFlyObjFactor return neutral results when there is no
 * bullet. Update, GetAttackBulletFlushCD and ForbidReleaseSkill call the bullet directly, so a
 * bullet must be built before they run and must not be dropped by Clear.
 */
using UnityEngine;

public class AttackBulletManager
{
    private static AttackBulletManager s_instance = null;
    public static AttackBulletManager Instance()
    {
        if (s_instance == null)
        {
            s_instance = new AttackBulletManager();
        }

        return s_instance;
    }

    AttackBulletBase m_currentBullet;
    int m_lastBulletID = -1;
    int m_bulletType = -1;

    private AttackBulletManager()
    {
    }

    public void InitAttackBullet()
    {
        int currBulletID = PlayerData.Instance().GetUsedAttackBulletID();
        AttackBulletConfig cfg = AttackBulletConfigs.Instance().GetConfig(currBulletID);
        // On a missing config, the current bullet and the stored ID and type are all left as they
        // were.
        if (cfg == null)
        {
            Debug.LogError("can't found bullet config: " + currBulletID);
            return;
        }

        m_lastBulletID = currBulletID;
        m_bulletType = cfg.m_itemType;

        // Types 1 to 6 map to fire, lightning, poison, arcane, frost and blood; any other value
        // leaves m_currentBullet unchanged while m_bulletType still records that value.
        switch (m_bulletType)
        {
            case 1:
                m_currentBullet = new AttackBulletFire();
                m_currentBullet.Init(cfg);
                break;
            case 2:
                m_currentBullet = new AttackBulletFlush();
                m_currentBullet.Init(cfg);
                break;
            case 3:
                m_currentBullet = new AttackBulletPoision();
                m_currentBullet.Init(cfg);
                break;
            case 4:
                m_currentBullet = new AttackBulletArcane();
                m_currentBullet.Init(cfg);
                break;
            case 5:
                m_currentBullet = new AttackBulletFrozen();
                m_currentBullet.Init(cfg);
                break;
            case 6:
                m_currentBullet = new AttackBulletBlood();
                m_currentBullet.Init(cfg);
                break;
        }
    }

    public int GetBulletType()
    {
        return m_bulletType;
    }

    public void Clear()
    {
        // The bullet's Clear runs before the reference is dropped, so effect objects owned by the
        // bullet are destroyed.
        if (m_currentBullet != null)
        {
            m_currentBullet.Clear();
            m_currentBullet = null;
        }
    }

    public void Update(float deltaTime)
    {
        m_currentBullet.Update(deltaTime);
    }

    public float GetAttackBulletFlushCD()
    {
        return m_currentBullet.FlushCD;
    }

    public int GetAttackDamage()
    {
        if (m_currentBullet != null)
        {
            return m_currentBullet.AttackDamage();
        }

        return 0;
    }

    // 攻击boss的弹药
    public void AttackBoss()
    {
        if (m_currentBullet != null)
        {
            m_currentBullet.AttackBoss();
        }
    }

    public bool ForbidReleaseSkill()
    {
        return m_currentBullet.ForbidReleaseSkill();
    }

    // 冰冻对飞行物的作用系数
    public float FrozenFlyObjFactor()
    {
        if (m_currentBullet != null)
        {
            return m_currentBullet.FrozenFlyObjFactor();
        }

        return 1;
    }
}
