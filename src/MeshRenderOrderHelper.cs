/*
 * Applies the Inspector-set sorting order to this object's MeshRenderer once at Start, if one
 * exists.
 */
using UnityEngine;

public class MeshRenderOrderHelper : MonoBehaviour {

	public int m_orderInLayer = 0;

	// Use this for initialization
	void Start () {
		MeshRenderer meshRender = gameObject.GetComponent<MeshRenderer> ();
		if (meshRender) {
			meshRender.sortingOrder = m_orderInLayer;
		}
	}
}
