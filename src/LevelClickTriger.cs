/*
 * Clickable level node on the big map. SetLevelInfo stores chapter and section and shows the
 * enabled or disabled look and up to three stars from saved progress. Start waits a frame, creates
 * a UI name label and finds the UI camera, and Update keeps the label over the level tag by
 * mapping its world position to screen through the main camera and back through the UI camera. A
 * click caches the level and opens the level select screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelClickTriger : BaseClickTriger
{

    public GameObject m_enableObj;
    public GameObject m_disableObj;
    public GameObject[] m_stars;
    public GameObject m_levelTag;
    private int m_chapter;
    private int m_section;

    private RectTransform m_label;

    private Camera m_uiCamera;

    // Use this for initialization
    IEnumerator Start ()
    {
        // The wait lets SetLevelInfo, called right after instantiation, set chapter and section
        // before the label text is built.
        yield return new WaitForEndOfFrame();
        CreateLabel();
        m_uiCamera = GameObject.Find("Camera2D").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 leveltagPoos = Camera.main.WorldToScreenPoint(m_levelTag.gameObject.transform.position);
        if (m_label)
            m_label.position = m_uiCamera.ScreenToWorldPoint(leveltagPoos);
    }

    public void SetLevelInfo(int chapter, int section)
    {
        this.m_chapter = chapter;
        this.m_section = section;

        var starCount = PlayerData.Instance().GetLevelStar(m_chapter, m_section);
        m_enableObj.SetActive(starCount > 0);
        m_disableObj.SetActive(starCount == 0);

        // A star count of 2 turns on stars 0 and 1; m_stars needs at least three entries.
        for (int ii = 0; ii < 3; ii++)
            m_stars[ii].SetActive(starCount > ii);
    }

    void CreateLabel()
    {
        var obj = BigMapLevelNameUI.Instance.CreateLevelLabel(m_chapter+"-"+m_section);
        m_label = obj.GetComponent<RectTransform>();
    }

    override public void OnClick()
    {
        var content = this.m_chapter + "-" + this.m_section;
        GameInstance.Instance.CacheLevelInfo(this.m_chapter, this.m_section);
        BigMapUIManager.Instance.ShowUI(FunctionType.SelectLevel, content);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }
}
