// Stands in for the 2D nav-mesh agent component NavMeshAgent2D: with no nav mesh here, it moves its object
// straight toward destination at speed each frame; hasPath until it arrives; ResetPath stops it.
using UnityEngine;

public class NavMeshAgent2D : MonoBehaviour {
    public float speed = 3.5f;
    Vector2 m_destination;
    bool m_hasPath;

    public Vector2 destination {
        get { return m_destination; }
        set { m_destination = value; m_hasPath = true; }
    }

    public bool hasPath { get { return m_hasPath; } }

    public void ResetPath() { m_hasPath = false; }

    void Update() {
        if (!m_hasPath) return;
        Vector3 pos = transform.position;
        Vector3 next = Vector3.MoveTowards(pos, new Vector3(m_destination.x, m_destination.y, pos.z), speed * Time.deltaTime);
        transform.position = next;
        if ((Vector2)next == m_destination) m_hasPath = false;
    }
}
