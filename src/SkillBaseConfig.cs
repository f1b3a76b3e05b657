/*
 * Base for skill configs. m_curDoSkill is a cursor over m_skillCount casts: Reset sets it to 0,
 * NextConfig advances it and Valid checks it. RandPos and HeroPos are coordinate markers that
 * subclasses resolve.
 */
using UnityEngine;

public class SkillBaseConfig : MonoBehaviour
{
    [HideInInspector]
    public SkillType m_skillType;
    [HideInInspector]
    public int m_curDoSkill;
    [HideInInspector]
    public int m_skillCount;
    public float m_initDelayTime;
    public float m_gapTime;
    public string m_bossActionName = string.Empty;
    protected const int RandPos = 100;
    protected const int HeroPos = 99;

    public void NextConfig()
    {
        ++m_curDoSkill;
    }

    public bool Valid()
    {
        return m_curDoSkill < m_skillCount;
    }

    public virtual void Reset()
    {
        m_curDoSkill = 0;
    }
}
