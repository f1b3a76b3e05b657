/*
 * Slot-machine logic: CanPlay checks the balance, and Play charges GameConfig.TigerMoney, rolls a
 * win chance, then picks a prize from TigerMachineConfigs by cumulative odds. Prizes with a
 * nonzero m_total draw on a per-prize stock kept in PlayerPrefs. Special hero or attack prizes
 * grant one random sub-item not yet at max level; otherwise the stock is returned and nothing is
 * won. Results come back through the out parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TigerData
{
	private static TigerData s_instance  = null;
	
	public static TigerData Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new TigerData();
				s_instance.Init();
			}
			return s_instance;
		}
	}

	public void Init()
	{
	}

	public bool CanPlay()
	{
		return PlayerData.Instance().GetMoney() >= GameConfig.TigerMoney;
	}

	public bool Play(out int itemType, out int count, out int subItemType)
	{
		itemType = 0;
		count = 0;
		subItemType = 0;

		PlayerData.Instance().DeltaMoney(-GameConfig.TigerMoney);

		float randomTotal = 100f;
		// Whole percent 1 to 100 scaled to 0.01–1; with TigerRewardOdd 0.3, rolls up to 30 win.
		float gameofrandom = UnityEngine.Random.Range(1, 101) / randomTotal;

		bool bRreward = (gameofrandom <= GameConfig.TigerRewardOdd);
		
		if (!bRreward) {
			return false;
		}

		float rewardRandomTotal = 10000f;
		float rewardRandom = UnityEngine.Random.Range(1, 10001) / rewardRandomTotal;
		var configs = TigerMachineConfigs.Instance().GetConfigs();

		float lastOdds = 0f;
		TigerMachineConfig rewardConfig = null;
		foreach (var config in configs) {
			// Cumulative pick: odds 0.2 and 0.5 with a roll of 0.6 skip the first (0.2 < 0.6) and
			// take the second (0.7 ≥ 0.6); a roll above the odds sum yields no prize.
			if (lastOdds + config.m_odds >= rewardRandom) {
				rewardConfig = config;
				break;
			}
			lastOdds += config.m_odds;
		}

		if(rewardConfig == null)
		{
			return false;
		}

		if (rewardConfig.m_total != 0) {
			// A missing key starts at the full stock.
			int left = PlayerPrefs.GetInt("tiger_" + rewardConfig.m_id, rewardConfig.m_total);
			if(left <= 0)
			{
				return false;
			}

			PlayerPrefs.SetInt("tiger_" + rewardConfig.m_id, left - 1);
		}

		if (rewardConfig.m_rewardType == (int)TigerRewardType.SPECIAL_HERO 
		    || rewardConfig.m_rewardType == (int)TigerRewardType.SPECIAL_ATTCK) {
			List<int> specialItems = new List<int>();
			for (int i = 0; i < rewardConfig.m_subType.Count; i++)
			{
				specialItems.Add(i);
			}
			
			// Fisher–Yates shuffle of indices so sub-types are tried in random order.
			for (int i = 0; i < specialItems.Count; i++)
			{
				int swapIndex = UnityEngine.Random.Range(i, specialItems.Count);
				int temp = specialItems[i];
				specialItems[i] = specialItems[swapIndex];
				specialItems[swapIndex] = temp;
			}

			if(rewardConfig.m_rewardType == (int)TigerRewardType.SPECIAL_HERO)
			{
				for(int i = 0; i < specialItems.Count; i++)
				{
					int heroType = rewardConfig.m_subType[specialItems[i]];
					int heroLevel = PlayerData.Instance().GetHeroLevel(heroType);
					int maxLevel = HeroConfigs.Instance().GetMaxLevel(heroType);
					// A max level of 0 skips the type.
					if(maxLevel != 0 && heroLevel < maxLevel)
					{
						itemType = rewardConfig.m_rewardType;
						count = 1;
						subItemType = heroType;
						return true;
					}
				}
			}
			else
			{
				for(int i = 0; i < specialItems.Count; i++)
				{
					int attackBulletType = rewardConfig.m_subType[specialItems[i]];
					int attackBulletLevel = PlayerData.Instance().GetAttackBulletLevel(attackBulletType);
					int maxLevel = AttackBulletConfigs.Instance().GetMaxLevel(attackBulletType);
					if(maxLevel != 0 && attackBulletLevel < maxLevel)
					{
						itemType = rewardConfig.m_rewardType;
						count = 1;
						subItemType = attackBulletType;
						return true;
					}
				}
			}

			// Nothing was given, so the prize keeps its stock.
			if (rewardConfig.m_total != 0) {
				PlayerPrefs.SetInt("tiger_" + rewardConfig.m_id, PlayerPrefs.GetInt("tiger_" + rewardConfig.m_id) + 1);
			}
			return false;
		}
		
		// Ordinary prizes pay the configured count and no sub-type.
		itemType = rewardConfig.m_rewardType;
		count = rewardConfig.m_count;
		subItemType = 0;
		
		return true;
	}
}
