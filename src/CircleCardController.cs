/*
 * Spawns a CircleCard for each boss skill event of the circle-card type and keeps a list of live
 * cards so that Clear can destroy them all. Instance is set in Start and cleared in OnDestroy.
 * Cards call OnCardLifeEnd to leave the list before they destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CircleCardController : MonoBehaviour
{
    static CircleCardController s_instance = null;
    public static CircleCardController Instance
    {
        get { return s_instance; }
    }

    private List<CircleCard> m_circlecards = new List<CircleCard>();

    // Use this for initialization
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

    // Update is called once per frame
    void Update()
    {
    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_CircleCard)
        {
            // The cast relies on configs of this skill type being CircleCardConfig.
            CreateCircleCard((CircleCardConfig)skillConfig);
        }
    }

    public void CreateCircleCard(CircleCardConfig config)
    {
        GameObject circleCard = GameObject.Instantiate(config.m_cardInLevePrefab, transform);
        circleCard.SetActive(true);
        CircleCard card = circleCard.GetComponent<CircleCard>();
        // Init runs right after instantiation, so the card's path exists before its first Update.
        card.Init(config);
        m_circlecards.Add(card);
    }

    public void OnCardLifeEnd(CircleCard circleCard)
    {
        if (m_circlecards.Contains(circleCard))
        {
            m_circlecards.Remove(circleCard);
        }
    }

    public void Clear()
    {
        foreach (CircleCard card in m_circlecards)
        {
            GameObject.Destroy(card.gameObject);
        }
        m_circlecards.Clear();
    }
}
