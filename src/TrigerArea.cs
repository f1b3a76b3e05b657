/*
 * Forwards 2D trigger entries, tagged with m_id, to TrigerHanderManager through a private delegate
 * subscribed at the end of the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrigerArea : MonoBehaviour
{
    public int m_id = 0;
    OnTrigerEvnet m_event;

    // Use this for initialization
    IEnumerator Start ()
    {
        yield return new WaitForEndOfFrame();
        this.m_event += TrigerHanderManager.Instance.OnTrigerEvent;       
	}

    private void OnDestroy()
    {
        this.m_event -= TrigerHanderManager.Instance.OnTrigerEvent;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Entries before the subscription are ignored because the delegate is still null.
        if (m_event != null)
            m_event.Invoke(this.m_id);
    }
}
