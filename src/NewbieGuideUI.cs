/*
 * Runs the tutorial overlay. ShowGuideStep pauses the game, shows the content and calls the
 * handler for the requested step. That handler cuts a rectangular hole in a four-panel mask around
 * a UI element or world spot and shows a localized tip. OnClick hides the overlay, restores time
 * scale 1 and calls the callback stored by the last ShowGuideStep. The handler table is filled in
 * Start, so steps can only be shown after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class NewbieGuideUI : MonoBehaviour {
	/// <summary>
	/// Values 0, 1 and 2 double as indices into m_tips and m_objTips in SetTip.
	/// </summary>
	enum TipPos
	{
		TP_Top,
		TP_Center,
		TP_Bottom,
	}

	public GameObject m_content;
	/// <summary>
	/// Four panels frame the hole: index 0 lies below it, 1 above, 2 to the left and 3 to the
	/// right. Index 0's transform also defines the local space that every hole corner is converted
	/// into.
	/// </summary>
	public RectTransform[] m_maskTrans;
	Action m_overCallback;

	/// <summary>
	/// Maps each registered step to its handler; a step missing from it makes the indexer in
	/// ShowGuideStep throw KeyNotFoundException.
	/// </summary>
	Dictionary<NewbieStep, Action> m_stepUIInit = new Dictionary<NewbieStep, Action>();

	public GameObject[] m_objTips;
	public Text[] m_tips;

	// Use this for initialization
	void Start () {
		m_stepUIInit.Add(NewbieStep.NS_BossHP, InitGuideBossHP);
		m_stepUIInit.Add(NewbieStep.NS_AttackBullet, InitGuideAttackBullet);
		m_stepUIInit.Add(NewbieStep.NS_Joystick, InitGuideJoystick);
		m_stepUIInit.Add(NewbieStep.NS_Hero, InitGuideHero);
		m_stepUIInit.Add(NewbieStep.NS_HeroHP, InitGuideHeroHP);
		m_stepUIInit.Add(NewbieStep.NS_BossSkill, InitGuideBossSkill);
		m_stepUIInit.Add(NewbieStep.NS_End, InitGuideEnd);

		m_content.SetActive(false);
	}
	
	public void OnClick() {
		Time.timeScale = 1;

		m_content.SetActive(false);
		m_overCallback();
	}

	public void ShowGuideStep(NewbieStep step, Action callback) {
		// Time scale 0 stops time-scaled updates while the guide is shown; OnClick sets it back to
		// 1.
		Time.timeScale = 0;
		
		m_content.SetActive(true);
		m_overCallback = callback;
		m_stepUIInit[step]();
	}

	/// <summary>
	/// Corner values are used directly as offsets, so both points must already be in
	/// m_maskTrans[0]'s local space; panels 1 and 3 reach out to a fixed far corner.
	/// </summary>
	void InitMask(Vector3 leftBottom, Vector3 rightTop) {
		m_maskTrans[0].offsetMax = new Vector2(m_maskTrans[0].offsetMax.x, leftBottom.y);
		m_maskTrans[1].offsetMin = new Vector2(0, rightTop.y);
		m_maskTrans[1].offsetMax = new Vector2(1080, 2500);
		m_maskTrans[2].offsetMin = new Vector2(0, leftBottom.y);
		m_maskTrans[2].offsetMax = new Vector2(leftBottom.x, rightTop.y);
		m_maskTrans[3].offsetMin = new Vector2(rightTop.x, leftBottom.y);
		m_maskTrans[3].offsetMax = new Vector2(1080, rightTop.y);
	}

	void SetTip(string tip, TipPos tipPos) {
		foreach (var txt in m_tips) {
			txt.text = tip;
		}
		// Only the object whose index equals tipPos stays active, so TP_Bottom keeps index 2; both
		// arrays need at least three entries.
		for (int i = 0; i < 3; ++i) {
			m_tips[i].text = tip;
			m_objTips[i].SetActive(i == (int)tipPos);
		}
	}

	void InitGuideBossHP() {
		var bossHP = GameObject.Find("UIRoot/BattleUI/BossHPSlider");
		var bossHPRect = bossHP.GetComponent<RectTransform>();
		// Converts the slider rect's corners from its local space to world space, then into the
		// mask's local space.
		var pLeft = bossHP.transform.TransformPoint(bossHPRect.rect.x, bossHPRect.rect.y, 0);
		var pRight = bossHP.transform.TransformPoint(bossHPRect.rect.xMax, bossHPRect.rect.yMax, 0);
		pLeft = m_maskTrans[0].transform.InverseTransformPoint(pLeft);
		pRight = m_maskTrans[0].transform.InverseTransformPoint(pRight);
		InitMask(pLeft, pRight);
		SetTip(Language.Instance().GetValue("newbieguide_bossHP"), TipPos.TP_Top);
	}

	void InitGuideAttackBullet() {
		var gridPos = GameFlowController.Instance.m_attckGrids.m_rewards[0].m_gridPos;
		var worldPos = Scene.GetGridCenterPos(gridPos, 0);
		var leftBottom = worldPos + new Vector3(-Scene.GridWidth / 2, -Scene.GridHeight / 2, 0);
		var rightTop = worldPos + new Vector3(+Scene.GridWidth / 2, +Scene.GridHeight / 2, 0);
		// The grid cell is in the main camera's world. Projecting it to screen and back through
		// Camera2D puts its corners in the UI's world space before the mask conversion.
		var leftBottomScreen = Camera.main.WorldToScreenPoint(leftBottom);
		var rightTopScreen = Camera.main.WorldToScreenPoint(rightTop);
		var cam = GameObject.Find("Camera2D").GetComponent<Camera>();
		leftBottomScreen = cam.ScreenToWorldPoint(leftBottomScreen);
		rightTopScreen = cam.ScreenToWorldPoint(rightTopScreen);
		leftBottomScreen = m_maskTrans[0].transform.InverseTransformPoint(leftBottomScreen);
		rightTopScreen = m_maskTrans[0].transform.InverseTransformPoint(rightTopScreen);
		InitMask(leftBottomScreen, rightTopScreen);
		SetTip(Language.Instance().GetValue("newbieguide_attackBullet"), TipPos.TP_Bottom);
	}

	void InitGuideJoystick() {
		var guideMask = GameObject.Find("UIRoot/BattleUI/GuideMask");
		var guideMaskRect = guideMask.GetComponent<RectTransform>();
		var pLeft = guideMask.transform.TransformPoint(guideMaskRect.rect.x, guideMaskRect.rect.y, 0);
		var pRight = guideMask.transform.TransformPoint(guideMaskRect.rect.xMax, guideMaskRect.rect.yMax, 0);
		pLeft = m_maskTrans[0].transform.InverseTransformPoint(pLeft);
		pRight = m_maskTrans[0].transform.InverseTransformPoint(pRight);
		InitMask(pLeft, pRight);
		SetTip(Language.Instance().GetValue("newbieguide_joystick"), TipPos.TP_Center);
	}

	void InitGuideHero() {
		// Uses the same conversion as the attack bullet step, centred on the hero's current grid
		// cell.
		var gridPos = (HeroWalk.CurGridPos);
		var worldPos = Scene.GetGridCenterPos(gridPos, 0);
		var leftBottom = worldPos + new Vector3(-Scene.GridWidth / 2, -Scene.GridHeight / 2, 0);
		var rightTop = worldPos + new Vector3(+Scene.GridWidth / 2, +Scene.GridHeight / 2, 0);
		var leftBottomScreen = Camera.main.WorldToScreenPoint(leftBottom);
		var rightTopScreen = Camera.main.WorldToScreenPoint(rightTop);
		var cam = GameObject.Find("Camera2D").GetComponent<Camera>();
		leftBottomScreen = cam.ScreenToWorldPoint(leftBottomScreen);
		rightTopScreen = cam.ScreenToWorldPoint(rightTopScreen);
		leftBottomScreen = m_maskTrans[0].transform.InverseTransformPoint(leftBottomScreen);
		rightTopScreen = m_maskTrans[0].transform.InverseTransformPoint(rightTopScreen);
		InitMask(leftBottomScreen, rightTopScreen);
		SetTip(Language.Instance().GetValue("newbieguide_hero"), TipPos.TP_Bottom);
	}

	void InitGuideHeroHP() {
		var heroHP = GameObject.Find("UIRoot/BattleUI/HerroHPSlider");
		var heroHPRect = heroHP.GetComponent<RectTransform>();
		var pLeft = heroHP.transform.TransformPoint(heroHPRect.rect.x, heroHPRect.rect.y, 0);
		var pRight = heroHP.transform.TransformPoint(heroHPRect.rect.xMax, heroHPRect.rect.yMax, 0);
		pLeft = m_maskTrans[0].transform.InverseTransformPoint(pLeft);
		pRight = m_maskTrans[0].transform.InverseTransformPoint(pRight);
		InitMask(pLeft, pRight);
		SetTip(Language.Instance().GetValue("newbieguide_heroHP"), TipPos.TP_Center);
	}

	void InitGuideBossSkill() {
		var pos = FlyCardInLevelNewbie.GuideSkillPos;
		// Fixed half extents give a hole of 1.6 by 2.0 world units around the skill position.
		float bias_x = 0.8f;
		float bias_y = 1.0f;
		var leftBottom = pos + new Vector3(-bias_x, -bias_y, 0);
		var rightTop = pos + new Vector3(bias_x, bias_y, 0);
		var leftBottomScreen = Camera.main.WorldToScreenPoint(leftBottom);
		var rightTopScreen = Camera.main.WorldToScreenPoint(rightTop);
		var cam = GameObject.Find("Camera2D").GetComponent<Camera>();
		leftBottomScreen = cam.ScreenToWorldPoint(leftBottomScreen);
		rightTopScreen = cam.ScreenToWorldPoint(rightTopScreen);
		leftBottomScreen = m_maskTrans[0].transform.InverseTransformPoint(leftBottomScreen);
		rightTopScreen = m_maskTrans[0].transform.InverseTransformPoint(rightTopScreen);
		InitMask(leftBottomScreen, rightTopScreen);
		SetTip(Language.Instance().GetValue("newbieguide_bossSkill"), TipPos.TP_Bottom);
	}

	void InitGuideEnd() {
		// Both corners are set to the same point, so the hole has zero width and height.
		var leftBottom = new Vector3(Screen.width, Screen.height, 0);
		var rightTop = new Vector3(Screen.width, Screen.height, 0);
		InitMask(leftBottom, rightTop);
		SetTip(Language.Instance().GetValue("newbieguide_end"), TipPos.TP_Bottom);
	}
}
