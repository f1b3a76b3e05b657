/*
 * Base for fly-card prefabs; it keeps the skill config for subclasses.
 */
using UnityEngine;

public class FlyCardBase : MonoBehaviour
{
    protected SkillBaseConfig m_skillCfg;

    public virtual void Init(FlyCardConfig config)
    {
        m_skillCfg = config;
    }
}
