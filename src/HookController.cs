/*
 * Makes a Hook from the inspector-assigned prefab whenever the boss casts a hook skill. The new
 * hook is initialised with the config and added to a list of live hooks. Each hook removes itself
 * through OnHookLifeEnd when it finishes, and Clear destroys any hooks still in the list. Instance
 * is only valid between this component's Start and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class HookController : MonoBehaviour
{
    static HookController s_instance = null;
    public static HookController Instance
    {
        get
        {
            return s_instance;
        }
    }

    public GameObject m_hookPrefab;

    List<Hook> m_hooks = new List<Hook>();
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
        if (skillConfig.m_skillType == SkillType.ST_Hook)
        {
            this.CreateHook((HookConfig)skillConfig);
        }
    }

    private void CreateHook(HookConfig config)
    {
        var newHook = Object.Instantiate(m_hookPrefab, transform);
        newHook.SetActive(true);
        var comp = newHook.GetComponent<Hook>();
        {
            comp.Init(config);
            m_hooks.Add(comp);
        }
    }

    public void OnHookLifeEnd(Hook hook)
    {
        if (m_hooks.Contains(hook))
        {
            m_hooks.Remove(hook);
        }
    }

    public void Clear()
    {
        foreach (var hook in m_hooks)
        {
            Destroy(hook.gameObject);
        }
        m_hooks.Clear();
    }
}
