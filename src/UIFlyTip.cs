/*
 * Shows a text tip and destroys its own object on FlyOver.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlyTip : MonoBehaviour {

    public Text m_text;

    public void SetTip(string tip) {
		m_text.text = tip;
	}

	public void FlyOver() {
		Object.Destroy (gameObject);
	}
}
