/*
 * Eagerly created singleton whose constructor starts sound, preloads the config tables and player
 * data, and initializes YomobHelper. It stores the chosen chapter and section and routes scene
 * changes through the "Load" scene, setting exactly one destination flag. CacheLevelInfo must come
 * first, as the boss prefab path and star saving use those values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInstance
{
	private GameInstance()
	{
		SoundInstance.Instance.Init ();
		InitConfigs ();
		InitData ();
		YomobHelper.Instance.Init();
	}

	public string m_bossPrefabPath;

	public static GameInstance s_instance = new GameInstance();
	public static GameInstance Instance
	{
		get
		{
			return s_instance;
		}
	}

	public int m_levelChapter = -1;
	public int m_levelSection = -1;
	public bool m_toBigMap = false;
	public bool m_toBattle = false;

	private void InitConfigs()
	{
		//prepare some configs
		Language.Instance ();
		AttackBulletConfigs.Instance();
		HeroConfigs.Instance();
		PurchaseConfigs.Instance();
		TigerMachineConfigs.Instance ();
		DailyRewardConfigs.Instance ();
		LevelRewardConfigs.Instance ();
	}

	private void InitData()
	{
		PlayerData.Instance ();
	}

	private void Reset()
	{
		m_toBigMap = false;
		m_toBattle = false;
	}

	public void CacheLevelInfo(int chapter, int section)
	{
		m_levelChapter = chapter;
		m_levelSection = section;
	}

	public void ChangeBattleScene()
	{
		Reset();
		// Chapter 2, section 3 gives Boss/BossLevel2-3.
		m_bossPrefabPath = "Boss/BossLevel" + m_levelChapter + "-" + m_levelSection;
		m_toBattle = true;
		SceneManager.LoadScene ("Load");
	}

	public void ChangeBigMapScene()
	{
		Reset();
		m_toBigMap = true;
		SceneManager.LoadScene ("Load");
	}

	public void SetLevelStar(int star)
	{
		int orgStar = PlayerData.Instance().GetLevelStar(m_levelChapter, m_levelSection);
		// Stars only ever rise; a worse replay keeps the stored score.
		if (star > orgStar) {
			PlayerData.Instance().SetLevelStar(m_levelChapter, m_levelSection, star);
		}
	}
}
