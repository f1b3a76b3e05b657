/*
 * Holds boss hit points and schedules its skills. Start registers the singleton, announces
 * starting HP, sets difficult mode, instantiates each SkillGroupInfo skill object and collects its
 * SkillBaseConfig components into one array per group, then starts group 0 after m_beginTime and
 * creates the render. Process, called with a frame time, counts down the group delay, then fires
 * each config in the current group whose own timer has expired, and moves to the next group
 * (wrapping to 0) once no config in it is still valid. DeltaHP reports HP changes through static
 * events and ends the fight or switches to difficult mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkillGroupInfo
{
    public GameObject m_skillObj;
    public float m_nextSkillGroupTime = 3;
}

public class Boss : MonoBehaviour
{
    private static Boss s_instance = null;
    public static Boss Instance { get { return s_instance;} }

    /// <summary>
    /// These events are invoked directly, so a handler must be attached before Start or DeltaHP
    /// runs.
    /// </summary>
    public static System.Action<int> BossStartHPEvent;
    public static System.Action<int> BossHPDeltaEvent;
    public static System.Action<SkillBaseConfig> OnBossDoSkillEvent;

    public int m_life = 10;
    public int m_difficultLife = 5;

    /// <summary>
    /// Countdown to the current group's start; float.MaxValue marks that the group is running
    /// rather than waiting.
    /// </summary>
    float m_nextSkillGroupTime = 0;
    /// <summary>
    /// Per-config countdown for the current group, indexed like m_skillConfigs[m_curSkillGroup].
    /// </summary>
    float[] m_groupSkillsTime;
    int m_curSkillGroup = 0;

    /// <summary>
    /// One config array per skill group, in m_skillGroups order, filled in Start.
    /// </summary>
    List<SkillBaseConfig[]> m_skillConfigs = new List<SkillBaseConfig[]>();
    public SkillGroupInfo[] m_skillGroups;

    public GameObject m_scenePrefab;

    private bool m_Init = false;
    public GameObject m_bossRenderPrefab;
    private BossRender m_bossRender;
    public float m_beginTime = 3;

    public BossRender GetBossRender()
    {
        return m_bossRender;
    }

    private IEnumerator Start ()
    {
        s_instance = this;

        BossStartHPEvent(m_life);
        // Difficult mode starts on when the initial life is already at or below m_difficultLife.
        GameFlowController.Instance.ChangeModel(m_difficultLife >= m_life);
        foreach(SkillGroupInfo group in m_skillGroups)
        {
            GameObject skillsObj = group.m_skillObj;
            GameObject skillsObjInst = GameObject.Instantiate(skillsObj, transform);
            SkillBaseConfig[] cfgs = skillsObjInst.GetComponents<SkillBaseConfig>();
            // An empty array is still added, so group indexes stay aligned with m_skillGroups.
            if (cfgs.Length == 0)
                Debug.LogError("no found skill configs in: " + skillsObjInst.name);
            m_skillConfigs.Add(cfgs);
        }

        InitSkillGroup(0, m_beginTime);

        GameObject renderObj = GameObject.Instantiate(m_bossRenderPrefab, transform);
        m_bossRender = renderObj.GetComponent<BossRender>();

        // Process stays idle until this short wait ends, after the render has been created.
        yield return new WaitForSeconds(1f / 30);
        m_Init = true;
    }

    private void OnDestroy()
    {
        if(s_instance == this)
            s_instance = null;
    }

    // Update is called once per frame
    void Update ()
    {
        
    }

    public Vector3 GetTargetPos()
    {
        return m_bossRender.TargetPos;
    }

    public void DeltaHP(int delta)
    {
        m_life += delta;
        BossHPDeltaEvent(m_life);
        // At zero or below the death animation and game flow are triggered; otherwise difficult
        // mode turns on once life falls to m_difficultLife, if it is not already on.
        if (m_life <= 0)
        {
            m_bossRender.PlayBossDeadthAni();
            GameFlowController.Instance.OnBossDead();
        }
        else if (!GameFlowController.Instance.Difficult && m_difficultLife >= m_life)
            GameFlowController.Instance.ChangeModel(true);
    }

    public bool Alive()
    {
        return m_life > 0;
    }

    public void OnHeroDead()
    {
        GameObject.Destroy(gameObject);
    }

    public void Process(float deltaTime)
    {
        if (!m_Init || m_life <= 0 || m_skillConfigs.Count == 0)
            return;

        // Skills fire only once the group delay has ended and the bullet manager allows releases;
        // while releases are forbidden, subtracting a frame time from float.MaxValue leaves it
        // unchanged, so the group just waits.
        if (m_nextSkillGroupTime == float.MaxValue && !AttackBulletManager.Instance().ForbidReleaseSkill())
        {
            //do skill
            bool anySkillValid = false;
            for (int ii=0; ii<m_skillConfigs[m_curSkillGroup].Length; ii++)
            {
                bool validBefore = true;
                // A config fires when its timer reaches zero; with m_gapTime 0 it fires again in
                // the same frame until it becomes invalid, otherwise its timer restarts at
                // m_gapTime.
                if (m_groupSkillsTime[ii] <= 0)
                {
                    SkillBaseConfig config = m_skillConfigs[m_curSkillGroup][ii];
                    do
                    {
                        validBefore = DoSkill(ii, config);
                        if (validBefore)
                        {
                            m_groupSkillsTime[ii] = config.m_gapTime;
                        }
                    } while (validBefore && config.m_gapTime == 0);
                }
                else
                    m_groupSkillsTime[ii] -= deltaTime;

                // validBefore stays true for configs still counting down and for configs still
                // valid after firing, so the group ends only when every config is exhausted; e.g.
                // one exhausted and one waiting config keep the group going.
                anySkillValid |= validBefore;
            }
            if (!anySkillValid)
            {
                float nextGroupTime = m_skillGroups[m_curSkillGroup].m_nextSkillGroupTime;
                // Wraps to group 0 after the last; the delay before the next group comes from the
                // group just finished.
                m_curSkillGroup = (m_curSkillGroup+1) >= m_skillConfigs.Count ? 0 : (m_curSkillGroup + 1);
                InitSkillGroup(m_curSkillGroup, nextGroupTime);
                // Clearing the first-use list lets the next group play its boss animation again
                // for each index.
                m_skillGroupFirst.Clear();
            }
        }
        else
        {
            m_nextSkillGroupTime -= deltaTime;
            if (m_nextSkillGroupTime <= 0)
                m_nextSkillGroupTime = float.MaxValue;
        }
    }

    void InitSkillGroup(int skillGroup, float nextGroupTime)
    {
        if (m_skillConfigs.Count == 0)
            return;
        m_curSkillGroup = skillGroup;
        m_nextSkillGroupTime = nextGroupTime;
        // Each config is reset and its m_initDelayTime becomes its first countdown.
        m_groupSkillsTime = new float[m_skillConfigs[m_curSkillGroup].Length];
        for (int ii = 0; ii < m_skillConfigs[m_curSkillGroup].Length; ii++)
        {
            SkillBaseConfig config = m_skillConfigs[m_curSkillGroup][ii];
            config.Reset();
            m_groupSkillsTime[ii] = config.m_initDelayTime;
        }
    }

    // return next config is valid
    List<int> m_skillGroupFirst = new List<int>();
    /// <summary>
    /// Fires a valid config, advances it, and on the first firing of each index in the group asks
    /// the render to play the group animation. Returns whether the config is still valid after
    /// advancing, which drives both the repeat loop and group completion in Process.
    /// </summary>
    bool DoSkill(int index, SkillBaseConfig skillConfig)
    {
        if (skillConfig.Valid())
        {
            OnBossDoSkillEvent(skillConfig);
            skillConfig.NextConfig();
            if (!m_skillGroupFirst.Contains(index))
            {
                m_bossRender.BossDoSkillGroup(skillConfig);
                m_skillGroupFirst.Add(index);
            }
        }

        return skillConfig.Valid();
    }

    public GameObject FindRenderObjChild(string name)
    {
        return m_bossRender.gameObject.transform.Find(name).gameObject;
    }

    public void SetSkillForGuide(float nextReleaseTime)
    {
        // Any value other than float.MaxValue puts Process back into countdown, so this can both
        // postpone and trigger the current group.
        m_nextSkillGroupTime = nextReleaseTime;
    }
}
