/*
 * Configures a single machine-gun cast: target grid, random range, speed and its spread, bullet
 * count and spawn range.
 */
using UnityEngine;

public class MachineGunConfig : SkillBaseConfig
{
    public Vector2Int m_targetGrid;
    public Vector2 m_rangRandom;
    public float m_speed;
    public float m_speedRandom;
    public int m_count;
    public Vector2 m_bornRang;

    // Use this for initialization
    void Start()
    {
        m_skillType = SkillType.ST_MachineGun;
        m_skillCount = 1;
    }

}
