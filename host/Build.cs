// Builder helpers the host's scene and prefab builders share: objects, components, inspector references, buttons, texts, colliders.
using System;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	public static GameObject Go(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	// A new child named `name` carrying T (a Transform or GameObject child is just the child).
	public static T Child<T>(Transform parent, string name) where T : class
	{
		var go = Go(name, parent);
		if (typeof(T) == typeof(GameObject)) return go as T;
		if (typeof(T) == typeof(Transform)) return go.transform as T;
		return go.AddComponent(typeof(T)) as T;
	}

	public static GameObject Template(Func<GameObject> build) => EngineHost.MakeTemplate(build);

	// Fills each still-empty public or [SerializeField] reference field of c (GameObject or component type, not arrays) with a new
	// child named after the field, carrying that component. A GameObject field's child gets a placeholder image so it shows, unless
	// the field is a container (its name ends in "Node", e.g. m_showHeroNode).
	public static T FillRefs<T>(T c) where T : Component
	{
		for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(c) as UnityEngine.Object) continue;
				if (f.FieldType == typeof(GameObject))
					f.SetValue(c, f.Name.EndsWith("Node", StringComparison.OrdinalIgnoreCase) ? Go(f.Name, c.transform) : Image(c.transform, f.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(f.FieldType))
					f.SetValue(c, f.FieldType == typeof(Transform) ? Go(f.Name, c.transform).transform : Go(f.Name, c.transform).AddComponent(f.FieldType));
			}
		return c;
	}

	public static Image Image(Transform parent, string name, string sprite = null)
	{
		var img = Child<Image>(parent, name);
		img.sprite = Resources.Load<Sprite>("UI/" + (sprite ?? name));
		return img;
	}

	// A world sprite: a SpriteRenderer with the placeholder sprite at that Resources path and the size the code reads as its extent.
	public static SpriteRenderer Sprite(Transform parent, string name, string path, Vector2 size = default)
	{
		var r = Child<SpriteRenderer>(parent, name);
		r.sprite = Resources.Load<Sprite>(path);
		r.size = size;
		return r;
	}

	// A Text; with a key, UITextLangaugeSet fills it in the current language.
	public static Text Text(Transform parent, string name, string key = null)
	{
		var text = Child<Text>(parent, name);
		if (key != null) text.gameObject.AddComponent<UITextLangaugeSet>().key = key;
		return text;
	}

	// A Button with a localized label child.
	public static Button Button(Transform parent, string name, string key = null)
	{
		var btn = Child<Button>(parent, name);
		if (key != null) Text(btn.transform, "label", key);
		return btn;
	}

	// A tap target for ScrollBigMap: a w x h box collider (its ray goes along +z from the camera) and a tag.
	public static GameObject Collider(GameObject go, float w, float h, string tag)
	{
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		go.tag = tag;
		return go;
	}

	public static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// A spine renderer: SpineHelper with its SkeletonAnimator (these slots) and Animator.
	public static SpineHelper SpineRenderer(GameObject go, params string[] slots)
	{
		var s = Add<SpineHelper>(go);
		s.m_skeletonAnimator = Add<SkeletonAnimator>(go);
		s.m_skeletonAnimator.separatorSlotNames = slots;
		s.m_animator = Add<Animator>(go);
		return s;
	}

	public static SpineHelper St(this SpineHelper s, string name, float length, params AnimationEvent[] events)
	{
		s.m_animator.AddState(name, length, events);
		return s;
	}

	public static AnimationEvent Cb(float t, string name) => new AnimationEvent(t, "OnAniCallBack", name);
	// The end of a state: on to the next one (Unity's transition), through SpineHelper.PlayAni.
	public static AnimationEvent To(float t, string next = "idle") => new AnimationEvent(t, "PlayAni", next);
}
