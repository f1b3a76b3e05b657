/*
 * Lazily built singleton mapping store product IDs to item IDs from the purchase configs.
 * BuyProduct starts a store purchase for an item; PurchaseCallBack, given the product ID back,
 * credits that config's count as money and plays a sound, ignoring unknown IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchasedData
{
	private static PurchasedData s_instance  = null;
	private Dictionary<string, int> m_productMap = new Dictionary<string, int>();

	public static PurchasedData Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new PurchasedData();
				s_instance.Init();
			}
			return s_instance;
		}
	}

	public void Init()
	{
		var configs = PurchaseConfigs.Instance().GetAllConfigs();
		foreach(var c in configs)
		{
			// A repeated product ID keeps the last item ID.
			m_productMap[c.m_productID] = c.m_itemID;
		}
	}

	public void BuyProduct(int itemID)
	{
		var t = PurchaseConfigs.Instance().GetConfig(itemID);
		GameServiceHelper.instance.BuyItem(t.m_productID);
	}

	public void PurchaseCallBack(string productID)
	{
		if (m_productMap.ContainsKey(productID))
		{
			var t = PurchaseConfigs.Instance().GetConfig(m_productMap[productID]);
			PlayerData.Instance().DeltaMoney(t.m_count);
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_PurchaseBtn, false);
        }
    }
}
