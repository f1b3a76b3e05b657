/*
 * Keeps a registry of the big-map panels keyed by FunctionType and opens them on request. It
 * switches the background music when the house or shop opens and restores it when they close.
 * Start publishes this component as the static instance, registers the panels and closes them all,
 * so Instance is null before Start and after destroy. It also reports whether a pointer or touch
 * is over UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BigMapUIManager : MonoBehaviour
{
	public BigMapHouseUI m_houseUI;

	public BigMapShopUI m_shopUI;

	public BigMapSelectLevelUI m_selectUI;

	public BigMapHeroSelectUI m_heroSelectUI;

	public BigMapAttackBulletSelectUI m_attackBulletSelectUI;

	public BigMapSettingUI m_settingUI;

	public BigMapDaillyRewardUI m_dailyRewardUI;

	public BigMapUpgradeHeroUI m_upgradeHeroUI;

	public BigMapUpgradeBulletUI m_upgradeBulletUI;

	private Dictionary<FunctionType, BigMapBaseUI> m_bigMapAllUIs = new Dictionary<FunctionType, BigMapBaseUI>();

	public static BigMapUIManager s_instance = null;

	public static BigMapUIManager Instance
	{
		get
		{
			return s_instance;
		}
	}

	private void Start()
	{
		s_instance = this;
		InitUI();
	}

	private void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so registration must run only once; Start is its
	/// caller here.
	/// </summary>
	private void InitUI()
	{
		m_bigMapAllUIs.Add(FunctionType.House, this.m_houseUI);
		m_bigMapAllUIs.Add(FunctionType.Shop, this.m_shopUI);
		m_bigMapAllUIs.Add(FunctionType.SelectLevel, this.m_selectUI);
		m_bigMapAllUIs.Add(FunctionType.HeroSelect, this.m_heroSelectUI);
		m_bigMapAllUIs.Add(FunctionType.AttackBulletSelect, this.m_attackBulletSelectUI);
		m_bigMapAllUIs.Add(FunctionType.Settting, this.m_settingUI);
		m_bigMapAllUIs.Add(FunctionType.DailyReward, this.m_dailyRewardUI);
		m_bigMapAllUIs.Add(FunctionType.UpgradeHero, this.m_upgradeHeroUI);
		m_bigMapAllUIs.Add(FunctionType.UpgradeBullet, this.m_upgradeBulletUI);

		CloseAllUI();
	}

	private void CloseAllUI()
	{
		foreach (KeyValuePair<FunctionType, BigMapBaseUI> item in m_bigMapAllUIs)
		{
			item.Value.Close();
        }
	}

	/// <summary>
	/// A mouse pointer over UI answers first. Otherwise each touch is raycast, and the first one
	/// that hits returns true.
	/// </summary>
	public bool UITop()
	{
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return true;
        }
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (IsPointerOverUIObject(Input.GetTouch(i).position))
			{
				Debug.LogError("IsPointerOverUIObject(Input.GetTouch(i).position)");
				return true;
            }
		}

		return false;
	}

	/// <summary>
	/// Raycasts through every raycaster of the current EventSystem, and any hit at all counts.
	/// </summary>
	public bool IsPointerOverUIObject(Vector2 screenPosition)
	{
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(screenPosition.x, screenPosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	public void ShowUI(FunctionType type, string param = "", Action closeCallback = null)
	{
		// A panel that is already open is left alone, so its stored close callback is not
		// replaced.
		if (m_bigMapAllUIs[type].gameObject.activeSelf)
        {
			return;
        }

		if (type == FunctionType.House || type == FunctionType.Shop)
		{
			SoundInstance.Instance.PlayBigmapMainUIBGM();
        }

		// The panel receives this wrapper instead of the caller's callback. When the house or shop
		// closes, big-map music resumes before the caller's callback runs, and a null callback is
		// skipped.
		Action action = () =>
		{
			if (type == FunctionType.House || type == FunctionType.Shop)
			{
				SoundInstance.Instance.PlayBigMapBGM();
            }

			if (closeCallback != null)
			{
				closeCallback();
			}
		};

		if (m_bigMapAllUIs.ContainsKey(type))
        {
			m_bigMapAllUIs[type].Show(param, action);
        }		
	}
}
