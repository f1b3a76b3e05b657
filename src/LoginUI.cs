/*
 * Login screen whose button plays a sound, hides itself and starts GoToDead. GoToDead removes the
 * screen and calls PrepareLoad on the helper singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginUI : MonoBehaviour
{
    public GameObject m_btnLogin;

    private GameObject m_objCamer;

    public static void Show()
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefab/UILogin");
        if (prefab == null)
        {
            Debug.LogError("confirm resouces load fail!");
            return;
        }

        GameObject root = GameObject.Find("UIRoot");
        if (root == null)
        {
            Debug.LogError("uiroot can't found!");
            return;
        }

        GameObject obj = GameObject.Instantiate<GameObject>(prefab, root.transform);
        var comp = obj.GetComponent<LoginUI>();
        comp.Init();
    }

    public void Init()
    {
    }


    public void OnClickLogin()
    {
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_ChangeHeroBullet);
        m_btnLogin.SetActive(false);

        StartCoroutine(GoToDead());
    }

    private void OnAniEvent(string name)
    {
        StartCoroutine(GoToDead());
    }
    private IEnumerator GoToDead()
    {
        // The wait defers removal until the end of the current frame. Destroy does not halt this
        // coroutine step, so PrepareLoad below still runs.
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);

        YomobHelper.Instance.PrepareLoad();
    }
}
