/*
 * Shows an attack marker on a reward-grid cell, flies a projectile effect from it to the boss at a
 * constant speed, then plays an explosion and removes itself. Init places and shows the idle
 * effect. FlyToBoss swaps to the flight effect, fixes the start and end points and returns how
 * long the flight lasts. Update then moves the flight effect each frame until that time is used
 * up. PlayBomb then switches to the bomb phase, and Update destroys the whole object BOMBTIME
 * seconds later. The m_fly and m_bomb flags are never both true.
 */
using UnityEngine;

public class AttackGrid : MonoBehaviour
{
    const float FLYSPEED = 10;
    const float BOMBTIME = 1.0f;

    public Vector2Int m_gridPos;
    public GameObject m_idleEffect;
    public GameObject m_flyEffect;
    public GameObject m_bombEffect;
    public GameObject m_separateEffect;

    bool m_fly;
    Vector3 m_from;
    Vector3 m_to;
    float m_flyTime;
    float m_flyTimeTotal;

    bool m_bomb;
    float m_bombTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }
     
    // Update is called once per frame
    void Update()
    {
        // Only one phase runs per frame: flight first, then bomb. Before FlyToBoss is called,
        // neither flag is set and Update does nothing.
        if(m_fly)
        {
            m_flyTime += Time.deltaTime;
            if(m_flyTime < m_flyTimeTotal)
            {
                // Linear interpolation by elapsed fraction. For example, with a 2.5 s flight, 1.25
                // s in puts the effect halfway.
                m_flyEffect.transform.position = Vector3.Lerp(m_from, m_to, m_flyTime / m_flyTimeTotal);
            }
            else
            {
                PlayBomb();
            }
        }
        else if(m_bomb)
        {
            m_bombTime += Time.deltaTime;
            if(m_bombTime >= BOMBTIME)
            {
                // This destroys the whole GameObject, so the bomb effect disappears with it after
                // BOMBTIME seconds.
                Destroy(this.gameObject);
            }
        }
    }

    public void Init(Vector2Int gridPos)
    {
        m_gridPos = gridPos;
        this.gameObject.SetActive(true);
        m_idleEffect.SetActive(true);
        this.transform.position = Scene.GetGridCenterPos(gridPos, Scene.RewardGridLayer);
    }

    // 返回飞行时间
    public float FlyToBoss()
    {
        m_idleEffect.SetActive(false);
        m_flyEffect.SetActive(true);
        m_separateEffect.SetActive(true);
        m_fly = true;
        m_from = m_flyEffect.transform.position;
        m_to = GameFlowController.Instance.GetBoss().GetTargetPos();
        m_from.z = m_to.z = Scene.AttackBossEffectLayer;
        var vec = m_to - m_from;
        // The duration follows from distance at a fixed speed. For example, a distance of 25 units
        // at FLYSPEED 10 gives 2.5 s.
        m_flyTimeTotal = vec.magnitude / FLYSPEED;
        vec.Normalize();
        // Atan2(x, y) gives the angle measured from the +y axis. A direction of (1, 0) gives 90
        // degrees, which is added to the current z rotation rather than replacing it.
        float angle = Mathf.Atan2(vec.x, vec.y);
        float deltaAngle = angle * Mathf.Rad2Deg;
        m_flyEffect.transform.localEulerAngles = new Vector3(m_flyEffect.transform.localEulerAngles.x, m_flyEffect.transform.localEulerAngles.y, m_flyEffect.transform.localEulerAngles.z + deltaAngle);
        return m_flyTimeTotal;
    }

    void PlayBomb()
    {
        m_flyEffect.SetActive(false);
        m_bombEffect.SetActive(true);
        // The explosion is placed one unit above the flight's end point.
        m_bombEffect.transform.position = m_to + new Vector3(0, 1, 0);
        m_fly = false;
        m_bomb = true;
    }
}
