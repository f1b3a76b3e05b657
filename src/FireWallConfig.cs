/*
 * Holds the cells a fire wall spawns on, one per skill step, plus an optional warning effect.
 * GetBornGrid returns the current step's cell, and GetPreEffect returns the prefab only on the
 * step equal to m_effectIndex, otherwise null.
 */
using UnityEngine;

public class FireWallConfig : SkillBaseConfig
{
    public float m_life;
    public Vector2Int[] m_bornPoses;

    public GameObject m_preEffectPrefab;
    public int m_effectIndex;
    public Vector2 m_effectPos;
    public GameObject m_fireEffectPrefab;
    void Start()
    {
        m_skillType = SkillType.ST_FireWall;
        m_skillCount = m_bornPoses.Length;
        if (m_bornPoses.Length == 0 || m_fireEffectPrefab == null)
        {
            Debug.LogError("fire wall configs pos not config " + gameObject.name);
        }
    }


    public Vector2Int GetBornGrid()
    {
        return m_bornPoses[m_curDoSkill];
    }

    public virtual GameObject GetPreEffect()
    {
        if (m_curDoSkill == m_effectIndex)
        {
            return m_preEffectPrefab;
        }
        return null;
    }
    public virtual Vector3 GetEffectPos()
    {
        return m_effectPos;
    }
};
