/*
 * Spawns a ray whenever the boss casts a ray skill and tracks live rays so new ones can avoid
 * lanes in use. The singleton and the boss event subscription are set in Start and removed in
 * OnDestroy. Rays leave the list through OnRayLifeEnd, and Clear destroys whatever remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayController : MonoBehaviour
{
    static private RayController s_instance = null;
    public GameObject m_rayPrefab;
    private List<RayAniBase> m_rays = new List<RayAniBase>();
    static public RayController Instance
    {
        get { return s_instance; }
    }
    private void Start()
    {
        s_instance = this;
        Boss.OnBossDoSkillEvent += OnBossDoSkillEvent;
    }
    private void OnDestroy()
    {
        s_instance = null;
        Boss.OnBossDoSkillEvent -= OnBossDoSkillEvent;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBossDoSkillEvent(SkillBaseConfig skillConfig)
    {
        if (skillConfig.m_skillType == SkillType.ST_Ray)
        {
            CreateRay((RayConfig)skillConfig);
        }
    }

    public void CreateRay(RayConfig config)
    {
        GameObject obj = GameObject.Instantiate(config.m_rayInLevelPrefab, transform);
        obj.SetActive(true);
        // The RayAniBase may sit on a child of the prefab. Init runs before the ray is tracked.
        var compont = obj.GetComponentInChildren<RayAniBase>();
        compont.Init(config);
        m_rays.Add(compont);
    }
    /// <summary>
    /// Returns n unchanged unless it is 100. In that case it picks a random lane in 0..max-1 that
    /// no live ray with the same direction is using. For example, with 6 rows and rays on rows 1
    /// and 4, it picks from 0, 2, 3 and 5. If every lane is taken, 100 is returned.
    /// </summary>
    public int GetRowOrColumn(int n, Direction direction)
    {
        int index = n;
        if (index == 100)
        {
            int max = 0;
            if (direction == Direction.LEFT || direction == Direction.RIGHT)
            {
                max = Scene.RowCount;
            }
            else
            {
                max = Scene.ColCount;
            }
             List<int> points = new List<int>();

            for (int i = 0; i < max; ++i)
            {
                points.Add(i);
            }

            foreach (var ray in m_rays)
            {
                if (ray.Direct == direction)
                {
                    points.Remove(ray.PosIndex);
                }
            }
            if (points.Count > 0)
            {
                index = points[Random.Range(0, points.Count)];
            }
        }
        return index;
    }

    public void OnRayLifeEnd(RayAniBase rayAni)
    {
        if (m_rays.Contains(rayAni))
        {
            m_rays.Remove(rayAni);
        }
    }

    public void Clear()
    {
        foreach (var ray in m_rays)
        {
            GameObject.Destroy(ray.gameObject);
        }
        m_rays.Clear();
    }
};
