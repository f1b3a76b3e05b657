/*
 * Answers the boss's machine-gun skill by cloning the bomb-particle prefab m_count times under
 * this object. Each clone is initialised with the same config and added to a list. Particles
 * remove themselves through OnParticleEnd, and Clear destroys whatever is still listed. A count of
 * zero or less creates nothing. Instance is only set between this component's Start and OnDestroy,
 * the same window in which the boss-skill handler is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MachineGunController : MonoBehaviour
{
    static MachineGunController s_instance = null;
    public static MachineGunController Instance
    {
        get
        {
            return s_instance;
        }
    }

    public GameObject m_bombParticlePrefab;

    List<BombParticle> m_particles = new List<BombParticle>();
    void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }
    void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_MachineGun)
        {
            this.CreateBomParticles((MachineGunConfig)skillConfig);
        }
    }

    private void CreateBomParticles(MachineGunConfig config)
    {
        // All particles get the same config; any spread between them would come from
        // BombParticle.Init.
        for(int i = 0; i < config.m_count; ++i)
        { 
            var newParticle = Object.Instantiate(m_bombParticlePrefab, transform);
            newParticle.SetActive(true);
            var comp = newParticle.GetComponent<BombParticle>();
            {
                comp.Init(config);
                m_particles.Add(comp);
            }
        }
    }

    public void OnParticleEnd(BombParticle particle)
    {
        if (m_particles.Contains(particle))
        {
            m_particles.Remove(particle);
        }
    }

    public void Clear()
    {
        foreach(var item in m_particles)
        {
            Destroy(item.gameObject);
        }
        m_particles.Clear();
    }
}
