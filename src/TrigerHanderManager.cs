using UnityEngine;

/// <summary>
/// Singleton that stops the map hero whenever any trigger zone fires. The zone id is ignored.
/// </summary>
public class TrigerHanderManager : MonoBehaviour
{

    public static TrigerHanderManager s_instance;
    public static TrigerHanderManager Instance { get { return s_instance; } }

    // Use this for initialization
    void Start ()
    {
        s_instance = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnTrigerEvent(int id)
    {
        BigMapController.Instance.OnStopHero();
    }
}
