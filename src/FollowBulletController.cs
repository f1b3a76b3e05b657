/*
 * Creates follow bullets when the boss casts a follow-bullet skill and tracks the live ones. Start
 * publishes the instance and subscribes to Boss.OnBossDoSkillEvent, and OnDestroy undoes both.
 * Bullets remove themselves through OnFollowBulletLifeEnd, and Clear destroys the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowBulletController : MonoBehaviour
{
    private static FollowBulletController s_instance = null;
    public GameObject m_bulletPrefab;

    private List<FollowBullet> m_bullets = new List<FollowBullet>();

    public static FollowBulletController Instance
    {
        get { return s_instance; }
    }

    private void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }

    private void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    private void Update()
    {
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_FollowBullet)
        {
            // Configs of this skill type are cast to FollowBulletConfig.
            CreateFollowBullet((FollowBulletConfig)skillConfig);
        }
    }

    public void CreateFollowBullet(FollowBulletConfig config)
    {
        // Parented under this controller and activated before Init.
        GameObject obj = Instantiate<GameObject>(m_bulletPrefab, transform);
        obj.SetActive(true);
        FollowBullet followBullet = obj.GetComponent<FollowBullet>();
        followBullet.Init(config);
        m_bullets.Add(followBullet);
    }

    public void OnFollowBulletLifeEnd(FollowBullet followBullet)
    {
        if (m_bullets.Contains(followBullet))
        {
            m_bullets.Remove(followBullet);
        }
    }

    public void Clear()
    {
        // Destroying a bullet does not remove it from the list (only OnObjectOver does), so the
        // list is emptied after the loop.
        foreach (var bullet in m_bullets)
        {
            Destroy(bullet.gameObject);
        }
        m_bullets.Clear();
    }
}
