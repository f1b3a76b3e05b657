/*
 * Scene singleton for the big map. On Start it puts the hero at the spawn marker and gives the
 * hero and each child of m_objectsParent a z depth derived from its y. Update keeps the main
 * camera centred on the hero, and OnHeroGoto and OnStopHero forward to the hero's navigation.
 */
using UnityEngine;

public class BigMapController : MonoBehaviour {
    public static BigMapController s_instance = null;
    public static BigMapController Instance {
        get {
            return s_instance;
        }
    }

    public GameObject   m_heroBornPos;
    public MapHero      m_hero;
    public float        m_maxDepth;
    public float        m_maxHeight;
    public Transform    m_objectsParent;

    public Vector3 HeroPos {
        get {
            return m_hero.transform.position;
        }
    }

	private void Start()
	{
        // Instance is null until Start runs and again after the object is destroyed.
        s_instance = this;
        m_hero.transform.position = m_heroBornPos.transform.position;
        SortObject();
	}

    private void OnDestroy()
    {
        s_instance = null;
    }

    void Update()
	{
        Camera.main.transform.position = new Vector3(m_hero.transform.position.x, m_hero.transform.position.y, -10);
	}

    public float GetDepth(float y) {
        // Clamps y into [0, m_maxHeight] and scales it linearly: with height 100 and depth 10, y
        // 50 gives z 5 and y -3 gives 0.
        y = Mathf.Clamp(y, 0, m_maxHeight);

        float depth = y / m_maxHeight * m_maxDepth;
        return depth;
    }

    void SortObject() {
        float depth;

        foreach (Transform child in m_objectsParent)
        {
            depth = GetDepth(child.position.y);
            child.position = new Vector3(child.position.x, child.position.y, depth);
        }

        var heroPos = m_hero.transform.position;
        depth = GetDepth(heroPos.y);

        m_hero.transform.position = new Vector3(heroPos.x, heroPos.y, depth);
    }

    public void OnHeroGoto(Vector3 targetPos)
    {
        m_hero.Goto(targetPos);
    }

    public void OnStopHero()
    {
        m_hero.Stop();
    }
}
