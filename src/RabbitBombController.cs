/*
 * Keeps a static instance that listens for boss skill events and spawns a rabbit bomb for each
 * rabbit-bomb skill. It tracks live bombs until each reports its end or Clear destroys them. The
 * instance and the event hookup exist only between Start and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RabbitBombController : MonoBehaviour
{
    private List<RabbitBomb> m_rabbitBombs = new List<RabbitBomb>();
    private static RabbitBombController s_instance = null;

    public static RabbitBombController Instance
    {
        get
        {
            return s_instance;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }

    private void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        // Other skill types are ignored; the cast relies on this type arriving with a
        // RabbitBombConfig.
        if (skillConfig.m_skillType == SkillType.ST_RabbitBomb)
        {
            CreateRabbitBomb((RabbitBombConfig)skillConfig);
        }
    }

    void CreateRabbitBomb(RabbitBombConfig config)
    {
        // The bomb is parented under the controller and initialised at once, before its own Start
        // runs.
        GameObject bombObj = GameObject.Instantiate(config.m_prefab, this.transform);
        bombObj.SetActive(true);
        RabbitBomb bomb = bombObj.GetComponent<RabbitBomb>();
        bomb.Init(config);
        m_rabbitBombs.Add(bomb);

    }

    public void OnRabbitBombEnd(RabbitBomb rabbitBomb)
    {
        if (m_rabbitBombs.Contains(rabbitBomb))
        {
            m_rabbitBombs.Remove(rabbitBomb);
        }
    }

    /// <summary>
    /// Destroys every tracked bomb and empties the list here instead of waiting for
    /// OnRabbitBombEnd.
    /// </summary>
    public void Clear()
    {
        foreach (RabbitBomb bomb in m_rabbitBombs)
        {
            GameObject.Destroy(bomb.gameObject);
        }
        m_rabbitBombs.Clear();
    }

}
