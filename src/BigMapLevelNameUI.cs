/*
 * Creates level name labels under a shared node. Each frame it shows the top and bottom scroll
 * hints while ScrollBigMap has not reached that edge. The static Instance is set in Start, so
 * callers that run before this object starts see null.
 */
using UnityEngine;
using UnityEngine.UI;

public class BigMapLevelNameUI : MonoBehaviour
{
    public GameObject m_textPrefab = null;
    public GameObject m_nameNode = null;

    public GameObject m_topScrollTip = null;
    public GameObject m_bottomScrollTip = null;

    static BigMapLevelNameUI s_instance = null;
    public static BigMapLevelNameUI Instance
    {
        get { return s_instance; }
    }

    private void Start()
    {
        s_instance = this;
    }

    void Update()
    {
        m_topScrollTip.SetActive(!ScrollBigMap.Instance.ReachTop);
        m_bottomScrollTip.SetActive(!ScrollBigMap.Instance.ReachBottom);
    }

    public GameObject CreateLevelLabel(string text)
    {
        var obj = GameObject.Instantiate<GameObject>(m_textPrefab, m_nameNode.transform);
        obj.GetComponent<Text>().text = text;
        obj.SetActive(true);
        return obj;
    }
}
