/*
 * Yes/no dialog built under UIRoot by ShowConfirm, which sets its text and stores the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmUI : MonoBehaviour
{
    /// <summary>
    /// If the prefab or UIRoot is missing, it logs and returns, so the callback is never invoked.
    /// </summary>
    public static void ShowConfirm(string content, Action<bool> callback)
    {
        GameObject prefab = Resources.Load<GameObject>("UI/Prefab/UIConfirm");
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
        var comp = obj.GetComponent<ConfirmUI>();
        comp.Init(content, callback);
    }

    public Text m_text;

    /// <summary>
    /// Receives true from OK and false from Cancel, and each button then destroys the dialog.
    /// </summary>
    private Action<bool> m_callback; 

    void Start()
    {
    }

    void Update()
    {
    }

    public void Init(string content, Action<bool> callback)
    {
        m_text.text = content;
        m_callback = callback;
    }

    public void OnClickOK()
    {
        m_callback(true);
        Destroy(gameObject);
    }

    public void OnClickCancel()
    {
        m_callback(false);
        Destroy(gameObject);
    }
}
