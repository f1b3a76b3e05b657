/*
 * Spawns a Bullet attack for each boss skill event of type ST_Bullet, keeps the live attacks in a
 * list and destroys them all on Clear. Each Bullet removes itself through OnBulletLifeEnd when its
 * life ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game management for Attack Bullet
/// </summary>
public class BulletController : MonoBehaviour
{
    public GameObject m_bulletPrefab;
    private List<Bullet> m_bullets = new List<Bullet>();

    private static BulletController s_instance = null;
    public static BulletController Instance
    {
        get
        {
            return s_instance;
        }
    }

	// Use this for initialization
	void Start ()
    {
        // Instance is null until Start runs and again after OnDestroy, where the event handler is
        // also removed.
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }
    void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }
	// Update is called once per frame
	void Update ()
    {
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_Bullet)
        {
            CreateBullet((BulletConfig)skillConfig);
        }
    }

    private void CreateBullet(BulletConfig config)
    {
        GameObject obj = Instantiate(m_bulletPrefab, transform);
        obj.SetActive(true);
        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.Init(config);
        m_bullets.Add(bullet);
    }

    public void OnBulletLifeEnd(Bullet bullet)
    {
        if(m_bullets.Contains(bullet))
        {
            m_bullets.Remove(bullet);
        }
    }

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, so this loop can run over the list before
        // it is cleared.
        foreach (Bullet bullet in m_bullets)
        {
            Destroy(bullet.gameObject);
        }
        m_bullets.Clear();
    }
}
