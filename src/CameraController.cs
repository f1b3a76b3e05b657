/*
 * Shakes the object with random x/y offsets around the position it had at Start, with the strength
 * shaped over time by an animation curve. The live instance is exposed through a static property
 * that is set in Start and cleared in OnDestroy.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    public AnimationCurve unityFreeHitWeight;
    float m_time = 0;
    float m_shakeTime = 0;
    float m_shakeArea = 0;

    Vector3 m_pos;

    // Use this for initialization
    void Start () {
        m_pos = this.transform.position;
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }
	
	// Update is called once per frame
	void Update () {
        if(m_time > 0) {
            m_time -= Time.deltaTime;
            // Progress runs from 0 to 1 over the shake; with 0.5 s in total and 0.25 s left, the
            // curve is read at 0.5 and scales the 0.3 limit.
            var ratio = unityFreeHitWeight.Evaluate((m_shakeTime - m_time) / m_shakeTime);
            var area = m_shakeArea * ratio;
            if(m_time > 0) {
                var x = Random.Range(-area, area);
                var y = Random.Range(-area, area);
                this.transform.position = m_pos + new Vector3(x, y, 0);
            } else {
                this.transform.position = m_pos;
            }
        }
    }

    public void ShakeCamera() {
        m_shakeArea = 0.3f;
        m_time = 0.5f;
        m_shakeTime = 0.5f;
    }

    static CameraController instance = null;
    public static CameraController Instance { get { return instance; } }
}
