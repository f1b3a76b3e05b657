/*
 * Makes one Ghost each time the boss casts a ghost skill. The ghost is cloned from the config's
 * prefab under this object and initialised right away. The controller keeps a list of live ghosts
 * so Clear can destroy them all; each ghost removes itself from the list through OnGhostLifeEnd
 * when it ends. Instance is only set between this component's Start and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostController : MonoBehaviour
{
    static GhostController s_instance = null;
    public static GhostController Instance
    {
        get
        {
            return s_instance;
        }
    }

    List<Ghost> m_ghosts = new List<Ghost>();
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
    void Update()
    {

    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_Ghost)
        {
            // The cast relies on the skill type matching the config type.
            CreateGhost((GhostConfig)skillConfig);
        }
    }

    public void CreateGhost(GhostConfig config)
    {
        var newObject = Object.Instantiate(config.m_prefab, transform);
        newObject.SetActive(true);
        var comp = newObject.GetComponent<Ghost>();
        {
            comp.Init(config);
            m_ghosts.Add(comp);
        }
    }

    public void OnGhostLifeEnd(Ghost ghost)
    {
        if (m_ghosts.Contains(ghost))
        {
            m_ghosts.Remove(ghost);
        }
    }

    public void Clear()
    {
        foreach (var ghost in m_ghosts)
        {
            Destroy(ghost.gameObject);
        }
        m_ghosts.Clear();
    }
}
