/*
 * Wraps a Spine SkeletonAnimator and a Unity Animator on the same object so callers can flip the
 * skeleton, play states, fire triggers, recolor or swap slot attachments, and find descendants by
 * name. Animation-event names reach subscribers through OnAniCallBack, which forwards them to the
 * delegates added with AddAniCallBack. Both component references must be set, by the Inspector or
 * by Start, before any other member is used.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class SpineHelper : MonoBehaviour {

    public SkeletonAnimator m_skeletonAnimator;
    public Animator m_animator;
    Action<string> m_aniCallBack;

    public bool FlipX {

        get {
            return m_skeletonAnimator.skeleton.FlipX;
        }
        set {
            m_skeletonAnimator.skeleton.FlipX = value;
        }
    }

    public bool FlipY {

        get {
            return m_skeletonAnimator.skeleton.FlipY;
        }
        set {
            m_skeletonAnimator.skeleton.FlipY = value;
        }
    }


	// Use this for initialization
	void Start () {
		// If either reference is missing, both are read again from this object, replacing any
		// Inspector value.
		if (m_animator == null || m_skeletonAnimator == null) {
			m_animator = GetComponent<Animator> ();
			m_skeletonAnimator = GetComponent<SkeletonAnimator> ();
		}
	}
	
	public void SetSpeed(float speed)
	{
		m_animator.speed = speed;
	}

    public void AddAniCallBack(Action<string> aniCallBack) {
        m_aniCallBack += aniCallBack;
    }

    public void RemoveAniCallBack(Action<string> aniCallBack) {
        m_aniCallBack -= aniCallBack;
    }

    /// <summary>
    /// Subscribers run in the order they were added; with none, the call does nothing.
    /// </summary>
    public void OnAniCallBack(string name) {
        if (m_aniCallBack != null) {
            m_aniCallBack(name);
        }
    }

	public void PlayAni(String name)
	{
		// Layer 0 and normalized time 0, so the state restarts from its beginning even when it is
		// already playing.
		m_animator.Play (name,0,0);
	}

	public bool IsStateName(String name)
	{
		return m_animator.GetCurrentAnimatorStateInfo (0).IsName(name);
	}

	public void Triger(String triger)
	{
		m_animator.SetTrigger(triger);
	}

	public GameObject FindChildByName(string boneName)
	{
		return FindInChild (transform, boneName);
	}
	
	/// <summary>
	/// Depth-first search in which each child's name is checked before its subtree, so the first
	/// match in that order wins; parent itself is never compared, and null comes back when nothing
	/// matches.
	/// </summary>
	public GameObject FindInChild( Transform parent,string boneName)
	{
		foreach (Transform child in parent) {
			if (child.name == boneName) {
				return child.gameObject;
			}
			GameObject obj = FindInChild(child, boneName);
			if (obj != null) {
				return obj;
			}
		}
		return null;
	}

    public void SetSlotColorByIndex(int index, Color color) {
        // An index at or past Count logs an error and leaves colors unchanged.
        if (index >= m_skeletonAnimator.separatorSlots.Count) {
            Debug.LogError(gameObject.name + " index out rang: " + index);
            return;
        }
        m_skeletonAnimator.separatorSlots[index].SetColor(color);
    }

    public void SetSlotColorByName(string name, Color color) {
        Spine.Slot slot = m_skeletonAnimator.skeleton.FindSlot(name);
        if (slot != null) {
            slot.SetColor(color);
        }
    }

    public void RestSlot(string slot)
    {
        Spine.Slot _Slot = m_skeletonAnimator.skeleton.FindSlot(slot);
        _Slot.LockAttach = false;
    }

    public void ChangeSlotAttachment(string slot, string slotAttach, string attachment)
    {
        Spine.Slot _Slot = m_skeletonAnimator.skeleton.FindSlot(slot);

        _Slot.Attachment = m_skeletonAnimator.skeleton.GetAttachment(slotAttach, attachment);
        // RestSlot clears this flag again.
        _Slot.LockAttach = true;
    }
	
    private bool m_freshed = false;
    public void FreshData()
    {
        // The guard makes Initialize(true) run at most once per component instance.
        if (m_freshed) return;
        m_freshed = true;
        m_skeletonAnimator.Initialize(true);
    }
}
