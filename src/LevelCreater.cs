/*
 * Stands for one level on the map. Start centers the main camera on it when it is the current
 * level, waits a frame, and Init builds the level node from a boss or normal prefab only for
 * levels up to the highest reached, passing chapter and section to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelCreater : MonoBehaviour
{

    public bool m_boss;
    public int m_chapter = 1;
    public int m_section = 1;

    // Use this for initialization
    IEnumerator Start ()
    {
        if (m_chapter == GameInstance.Instance.m_levelChapter && m_section == GameInstance.Instance.m_levelSection)
            Camera.main.gameObject.transform.position = new Vector3(0, this.transform.position.y, -10);
        yield return new WaitForEndOfFrame();
        Init();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void Init()
    {
        int originMaxLevel = PlayerData.Instance().FightMaxLevel();
        // Levels are compared by chapter * SectionGap + section; e.g. if SectionGap were 100,
        // chapter 2 section 3 would give 203.
        int myID = m_chapter * GameConfig.SectionGap + m_section;
        if (myID > originMaxLevel)
            return;
        // The highest reached level caps how far the map may scroll up, keeping the smallest
        // height seen.
        if (myID == originMaxLevel)
            ScrollBigMap.Instance.m_sceneMaxHeight = Mathf.Min(
                    ScrollBigMap.Instance.m_sceneMaxHeight, transform.position.y);
        string resName;
        if (m_boss)
            resName = "BigMap/LevelPrefab/LevelBoss";
        else
            resName = "BigMap/LevelPrefab/LevelNormal";

        GameObject prefabObj = Resources.Load<GameObject>(resName);
        GameObject levelObj = GameObject.Instantiate(prefabObj, transform);

        LevelClickTriger clickTriger = levelObj.GetComponent<LevelClickTriger>();
        clickTriger.SetLevelInfo(this.m_chapter, this.m_section);
    }
}
