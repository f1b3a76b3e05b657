/*
 * Moves the map hero with a 2D nav agent. While it has a path, the hero's z depth is recomputed
 * from y each frame and the sprite flips to match the direction of travel.
 */
using UnityEngine;

public class MapHero : MonoBehaviour {
    public SpineHelper m_spine;

    NavMeshAgent2D m_navAgent;
    float m_prePosX;

	void Start()
	{
        m_navAgent = GetComponent<NavMeshAgent2D>();
        m_prePosX = transform.position.x;
    }

    void Update()
	{
        if (m_navAgent.hasPath)
        {
            float depth = BigMapController.Instance.GetDepth(transform.position.y);
            transform.position = new Vector3(transform.position.x, transform.position.y, depth);

            // The 0.05 threshold ignores small x jitter; FlipX becomes true when moving right,
            // judged against the x at the last flip.
            if (Mathf.Abs(m_prePosX - transform.position.x) >= 0.05f)
            {
                m_spine.FlipX = m_prePosX < transform.position.x;
                m_prePosX = transform.position.x;
            }
        }
	}

    public void Stop()
    {
        m_navAgent.ResetPath();
    }

    public void Goto(Vector3 targetPos)
    {
        m_navAgent.destination = targetPos;
    }
}
