/*
 * Shared ray state: direction, row or column index and skill config, with Init storing the config
 * for subclasses.
 */
using UnityEngine;

public class RayAniBase : MonoBehaviour
{
    protected Direction m_direct;
    protected int m_posIndex;
    protected SkillBaseConfig m_skillCfg;

    public Direction Direct
    {
        get { return m_direct; }
    }

    public int PosIndex
    {
        get { return m_posIndex; }
    }

    public virtual void Init(RayConfig config)
    {
        m_skillCfg = config;
    }
}
