/*
 * At Start, replaces a sibling Text's content with the Language lookup for key, skipping null or
 * empty keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextLangaugeSet : MonoBehaviour {

	public string key;
	// Use this for initialization
	void Start () {
		if (key != null && key != string.Empty) {
			Text text = GetComponent<Text>();
			if(text)
			{
				text.text = Language.Instance().GetValue(key);
			}
		}
	}
}
