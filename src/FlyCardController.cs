/*
 * Spawns a fly-card prefab for each boss fly-card skill event and tracks live cards until they
 * report their end or Clear destroys them. Instance exists only between Start and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyCardController : MonoBehaviour
{
    static FlyCardController s_instance = null;
    public static FlyCardController Instance
    {
        get { return s_instance; }
    }

    private List<FlyCardBase> m_cards = new List<FlyCardBase>();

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
        if (skillConfig.m_skillType == SkillType.ST_FlyCard)
        {
            // The cast assumes fly-card skill configs are FlyCardConfig.
            FlyOneCard((FlyCardConfig)skillConfig);
        }
    }

    public void FlyOneCard(FlyCardConfig config)
    {
        GameObject flyCard = GameObject.Instantiate(config.m_cardInLevePrefab, transform);
        flyCard.SetActive(true);
        // Looking up the base type lets any FlyCardBase subclass on the prefab work, and Init
        // dispatches to the subclass override.
        FlyCardBase card = flyCard.GetComponent<FlyCardBase>();
        card.Init(config);
        m_cards.Add(card);
    }

    public void OnCardLifeEnd(FlyCardBase card)
    {
        // Unknown cards are ignored, so a card that ends twice or ends after Clear has no effect.
        if (m_cards.Contains(card))
        {
            m_cards.Remove(card);
        }
    }

    public void Clear()
    {
        foreach (var card in m_cards)
        {
            GameObject.Destroy(card.gameObject);
        }
        m_cards.Clear();
    }
}
