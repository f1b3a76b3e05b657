/*
 * Base for big map panels. Show stores the close callback and activates the object, and Close
 * deactivates it and then runs that callback if one was given.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class BigMapBaseUI : MonoBehaviour
{
    Action m_closeCallback;
    
    public virtual void Show(string param, Action closeCallback)
    {
        m_closeCallback = closeCallback;
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
        m_closeCallback?.Invoke();
    }
}
