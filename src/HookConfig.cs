/*
 * Configures hook casts as nested arrays: each HookOffset in m_hooks is one cast, and each of its
 * groups lists grid offsets. GetHookGroups returns the groups for the current cast index.
 */
using UnityEngine;
[System.Serializable]
public class HookGroup
{
    public Vector2Int[] m_offsetPoss;
}

[System.Serializable]
public class HookOffset
{
    public HookGroup[] m_groups;
}

public class HookConfig : SkillBaseConfig
{
    public float m_followTime;
    public float m_life;
    public float m_delay;
    public HookOffset[] m_hooks;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_Hook;
        m_skillCount = m_hooks.Length;
        if (m_skillCount == 0)
        {
            Debug.LogError("hook config eror!" + name);
        }
    }

    public HookGroup[] GetHookGroups()
    {
        return m_hooks[m_curDoSkill].m_groups;
    }
}
