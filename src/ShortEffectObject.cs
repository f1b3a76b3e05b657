using UnityEngine;

public class ShortEffectObject : MonoBehaviour {

	public Vector3 m_pos;
	public float m_life;

	// Use this for initialization
	void Start () {
		transform.position = m_pos;
	}
	
	// Update is called once per frame
	void Update () {
		// A life of zero or less destroys the object on its first frame.
		m_life -= Time.deltaTime;
		if (m_life <= 0) {
			Object.Destroy (gameObject);
		}
	}

	public void Init(Vector3 pos, float life)
	{
		m_pos = pos;
		m_life = life;
	}
}
