/*
 * A hook attack aimed at the hero. After a 0.75 s wind-up it follows the hero for m_followTime
 * seconds. It then snaps to the grid cell under the hero and waits m_delay seconds. Next, each
 * hook group from the config hits for m_life seconds, breaking grid cells at its offsets and
 * damaging the hero. Once every group is spent, it waits 3 s and removes itself. Update moves
 * through this state machine the same way Ghost does. HookController calls Init right after
 * instantiating the hook, which replaces the float.MaxValue follow time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hook : MonoBehaviour
{
    private enum STATE
    {
        S_Start,
        S_Follow,
        S_Delay,
        S_Hook,
        S_End,
    }

    public GameObject m_atomPrefab;
    public GameObject m_bombEffect;
    public GameObject m_followEffect;

    private STATE m_state;
    private float m_stateTime;
    private float m_delayTime;
    /// <summary>
    /// float.MaxValue keeps the hook following forever if Init is never called.
    /// </summary>
    private float m_followTime = float.MaxValue;
    private float m_life;

    private Dictionary<STATE, Action> m_stateFunc = new Dictionary<STATE, Action>();

    private SkillBaseConfig m_skillCfg;
    // Use this for initialization
    void Start()
    {
        m_stateFunc.Add(STATE.S_Start, this.ProcessStart);
        m_stateFunc.Add(STATE.S_Follow, this.ProcessFollow);
        m_stateFunc.Add(STATE.S_Delay, this.ProcessDelay);
        m_stateFunc.Add(STATE.S_Hook, this.ProcessHook);
        m_stateFunc.Add(STATE.S_End, this.ProcessEnd);
    }

    private void ChangeState(STATE state)
    {
        m_state = state;
        m_stateTime = 0;
    }
    private void ProcessStart()
    {
        if(m_stateTime >= 0.75f)
        {
            m_followEffect.SetActive(true);
            this.ChangeState(STATE.S_Follow);
            //change voice
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4Hook1);
        }
    }
    Vector2Int m_finalCenterGrid;
    private void ProcessFollow()
    {
        transform.position = Hero.Instance.transform.position;
        if (m_stateTime >= m_followTime)
        {
            // The centre cell is fixed here; every atom offset is applied relative to it later.
            m_finalCenterGrid = Scene.GetGridPos(transform.position);
            transform.position = Scene.GetGridCenterPos(m_finalCenterGrid, Scene.HookLayer);
            this.ChangeState(STATE.S_Delay);
        }
    }
    private void ProcessDelay()
    {
        if (m_stateTime >= m_delayTime)
        {
            m_followEffect.SetActive(false);
            m_bombEffect.SetActive(true);
            this.ChangeState(STATE.S_Hook);
        }
    }

    private void ProcessHook()
    {
        bool finish = true;
        // A group moves through three phases: delay countdown, then live life countdown, then
        // spent. Init sets delay and shadow to 0, so each group enters its live phase after one
        // frame.
        for(int i = 0; i < m_groupLifeInfo.Count; i++)
        {
            // Uses each group's values from before this frame's decrement, so S_End starts one
            // frame after the last group runs out. With no groups at all, it starts at once.
            finish = finish && (m_groupLifeInfo[i]._delay <= 0.0f) && (m_groupLifeInfo[i]._life <= 0.0f);
            if (m_groupLifeInfo[i]._delay >= 0.0f)
            {
                m_groupLifeInfo[i]._delay -= Time.deltaTime;
                m_groupLifeInfo[i]._shadow -= Time.deltaTime;
                if(m_groupLifeInfo[i]._shadow <= 0.0f && m_groupLifeInfo[i]._show == false)
                {
                    m_groupLifeInfo[i]._show = true;
                    // The second hook sound plays only once per hook, no matter how many groups
                    // appear.
                    if (m_playVoiceEffect == false)
                    {
                        m_playVoiceEffect = true;
                        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4Hook2);
                    }
                }
            }else if(m_groupLifeInfo[i]._life > 0.0f)
            {
                m_groupLifeInfo[i]._life -= Time.deltaTime;
                // Runs every frame while the group's life lasts, so hero damage repeats each
                // frame.
                this.CheckHitHeroAndStone(i);
            }else
            {
                if (m_groupLifeInfo[i]._hide == false)
                {
                    m_groupLifeInfo[i]._hide = true;
                }
            }
        }
        if (finish)
        {
            this.ChangeState(STATE.S_End);
        }
    }

    private bool m_playVoiceEffect = false;
    private void ProcessEnd()
    {
        // Waits 3 s so the effects can finish before the object is removed.
        if (m_stateTime >= 3.0f)
        {
            this.OnObjectLifeEnd();
        }
    }
    // Update is called once per frame
    void Update()
    {
        m_stateTime += Time.deltaTime;
        m_stateFunc[m_state]();
    }

    class GroupInfo
    {
        public bool _show;
        public float _shadow;
        public float _delay;
        public float _life;
        public bool _hide;
        public GroupInfo(float shadow, float delay, float life)
        {
            _show = false;
            _shadow = shadow;
            _delay = delay;
            _life = life;
            _hide = false;
        }
    }
    /// <summary>
    /// Keyed by group index, matching the index in m_atomOffsets and m_groups.
    /// </summary>
    Dictionary<int, GroupInfo> m_groupLifeInfo = new Dictionary<int, GroupInfo>();
    List<Vector2Int[]> m_atomOffsets = new List<Vector2Int[]>();
    HookGroup[] m_groups;
    public void Init(HookConfig config)
    {
        m_skillCfg = config;
        m_delayTime = config.m_delay;
        m_followTime = config.m_followTime;
        m_life = config.m_life;

        m_groups = config.GetHookGroups();
        float shadow = 0.0f;
        for (int i = 0; i < m_groups.Length; ++i)
        {
            // Every group gets the same shadow, delay and life, so all groups start and end
            // together.
            m_groupLifeInfo.Add(i, new GroupInfo(shadow, 0, m_life));
            this.CreateAtoms(i);
        }
        transform.position = Hero.Instance.transform.position;
        var followPos = m_followEffect.transform.position;
        // The follow effect sits 0.01 in z from the hero.
        followPos.z = Hero.Instance.transform.position.z + 0.01f;
        m_followEffect.transform.position = followPos;
    }

    private void CreateAtoms(int index)
    {
        Vector2Int[] poss = m_groups[index].m_offsetPoss;
        m_atomOffsets.Add(poss);
    }

    private void OnObjectLifeEnd()
    {
        HookController.Instance.OnHookLifeEnd(this);
        Destroy(gameObject);
    }

    List<Vector2Int> m_hitStoneGrids = new List<Vector2Int>();
    private void CheckHitHeroAndStone(int index)
    {
        // Each atom's hit area is half a grid cell on each axis.
        Vector2 volume = new Vector2(Scene.GridWidth / 2f, Scene.GridHeight / 2f);
        foreach (var pos in m_atomOffsets[index])
        {
            Vector2Int curGridPos = pos + m_finalCenterGrid;
            // Each cell is broken at most once per hook, even though this check runs every frame.
            if (!m_hitStoneGrids.Contains(curGridPos))
            {
                SkillTool.BreakGrid(curGridPos);
                m_hitStoneGrids.Add(curGridPos);
            }
            var atomPos = Scene.GetGridCenterPos(curGridPos, Scene.HookLayer);
            if (SkillTool.CheckSkillHitHero(atomPos, volume, m_skillCfg.m_skillType))
            {
                Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
            }
        }
    }
}
