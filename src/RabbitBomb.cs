/*
 * Drives one rabbit-bomb attack as a timed state machine. While a hand animation plays, a shadow
 * grows; the bomb then flies on a bent path from a scene marker to a target grid. The blast hurts
 * the hero and may break barriers in a plus-shaped area. Next, four rabbits run left, right, up
 * and down from the impact, hurting the hero on contact, and the object finally waits and removes
 * itself. Init must run before the first Update, which dispatches through a table filled in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RabbitBomb : MonoBehaviour
{
    /// <summary>
    /// Stages in the order they run; S_Start is the default value of m_state, so a fresh object
    /// begins there.
    /// </summary>
    enum STATE
    {
        S_Start,
        S_SpineAni,
        S_BombFly,
        S_BombTime,
        S_RabbitFly,
        S_End,
    }

    /// <summary>
    /// Filled once in Start and read by Update every frame, so each STATE needs a handler here.
    /// </summary>
    private Dictionary<STATE, Action> m_stateFunc = new Dictionary<STATE, Action>();
    private STATE m_state;
    /// <summary>
    /// Seconds spent in the current stage; ChangeState resets it to zero.
    /// </summary>
    private float m_stateTime;

    public GameObject m_handPrefab;
    public GameObject m_shadowObj;
    public GameObject m_bombObj;
    public GameObject m_bombEffect;
    public GameObject[] m_rabbit;
    public AnimationCurve m_flyCurve;
    public GameObject m_rabithitBarrierEffectPrefab;
    public GameObject m_hitBreakEffectPrefab;

    private Vector2Int m_bornGrid;
    private Vector3 m_bombFrom;
    private Vector3 m_bombTo;
    /// <summary>
    /// Sideways bend of the bomb flight, perpendicular to the straight path and scaled each frame
    /// by m_flyCurve.
    /// </summary>
    private Vector3 m_paraOffset;
    private float m_bombFlyTime;
    /// <summary>
    /// Seconds the blast stays harmful before the rabbits start.
    /// </summary>
    private float m_bombTime = 0.15f;
    private Vector2 m_bombVolume;
    private bool m_bombBreakBarrier;
    /// <summary>
    /// Landing grid plus its four neighbours, filled once on landing; read for barrier breaking and
    /// blast damage.
    /// </summary>
    private List<Vector2Int> m_bombGrids = new List<Vector2Int>();

    private bool m_breakBarrier;
    private float m_rabbitSpeed;
    /// <summary>
    /// The per-direction arrays share one index: 0 left, 1 right, 2 up, 3 down in world space,
    /// matching the m_rabbit order and the grid steps in CheckBarrier.
    /// </summary>
    private Vector3[] m_rabbitDest = new Vector3[4];
    private bool[] m_rabbitOver = new bool[4];
    private Vector2 m_rabbitVolume;

    private GameObject[] m_hitEffect = new GameObject[4];

    private GameObject m_handSpine;

    private SkillBaseConfig m_skillCfg;

    private bool m_playReadyVoice = false;

    // Start is called before the first frame update
    void Start()
    {
        m_stateFunc.Add(STATE.S_Start, ProcessStart);
        m_stateFunc.Add(STATE.S_SpineAni, ProcessSpineAni);
        m_stateFunc.Add(STATE.S_BombFly, ProcessBombFly);
        m_stateFunc.Add(STATE.S_BombTime, ProcessBombTime);
        m_stateFunc.Add(STATE.S_RabbitFly, ProcessRabbitFly);
        m_stateFunc.Add(STATE.S_End, ProcesssEnd);
    }

    // Update is called once per frame
    void Update()
    {
        m_stateTime += Time.deltaTime;
        m_stateFunc[m_state]();
    }

    /// <summary>
    /// Called by the controller right after instantiation, so it runs before this object's Start
    /// and first Update.
    /// </summary>
    public void Init(RabbitBombConfig config)
    {
        m_skillCfg = config;
        m_bombVolume = config.m_bombvolume;
        m_rabbitVolume = config.m_volume;
        m_bornGrid = config.GetBornGrid(HeroWalk.CurGridPos);
        m_bombTo = Scene.GetGridCenterPos(m_bornGrid, Scene.RabbitBombLayer); 
        // Picks one of two named scene markers as the throw origin; integer Random.Range excludes
        // its upper bound, so the result is 0 or 1.
        string name = UnityEngine.Random.Range(0, 2)==0? "Level3_Stone_Fly_Start_Pos_L" : "Level3_Stone_Fly_Start_Pos_R";
        GameObject startObj = GameObject.Find(name);
        if (startObj)
        {
            m_bombFrom = startObj.transform.position;
        }
        else
        {
            m_bombFrom = new Vector3(0, 10, Scene.RabbitBombLayer);
        }
        // Forces the origin onto the bomb layer so that origin and target share a depth.
        m_bombFrom.z = Scene.RabbitBombLayer;
        Vector3 dir = m_bombTo - m_bombFrom;
        // Flight time is distance over speed; for example, 12 units at speed 6 gives 2 seconds.
        // Equal points give zero time, and ProcessBombFly then lands on its first frame.
        m_bombFlyTime = dir.magnitude / config.m_bombSpeed;
        // Rotating the path 90 degrees about z gives a perpendicular direction, and normalising it
        // gives a unit vector. Its length becomes (3.5 - x) * 2 for target column x, so column 1
        // bends 5 units one way and column 5 bends 3 units the other way.
        Quaternion rotate = Quaternion.AngleAxis(90, new Vector3(0, 0, -1));
        m_paraOffset = rotate * dir;
        m_paraOffset.Normalize();
        m_paraOffset *= (3.5f-m_bornGrid.x)*2;

        m_bombBreakBarrier = config.m_bombBreakBarrier;

        m_rabbitSpeed = config.m_rabbitSpeed;
        m_breakBarrier = config.m_breakBarrier;

        // Default rabbit targets lie Screen.width or Screen.height units from the impact, far past
        // the board; InitRabbitFlyInfo may replace them with a barrier position.
        m_rabbitDest[0] = new Vector3(m_bombTo.x - Screen.width, m_bombTo.y, m_bombTo.z);
        m_rabbitDest[1] = new Vector3(m_bombTo.x + Screen.width, m_bombTo.y, m_bombTo.z);
        m_rabbitDest[2] = new Vector3(m_bombTo.x, m_bombTo.y + Screen.height, m_bombTo.z);
        m_rabbitDest[3] = new Vector3(m_bombTo.x, m_bombTo.y - Screen.height, m_bombTo.z);

        // Cleared so that ProcessRabbitFly moves every rabbit.
        m_rabbitOver[0] = false;
        m_rabbitOver[1] = false;
        m_rabbitOver[2] = false;
        m_rabbitOver[3] = false;

        transform.position = m_bombTo;

        // The hand starts 100 units to the right, and ProcessSpineAni moves it to its prefab
        // position after 0.1 seconds. Any of its animation events starts the bomb flight.
        m_handSpine = Instantiate(m_handPrefab, transform);
        m_handSpine.transform.position = m_handPrefab.transform.position+new Vector3(100,0,0);
        SpineHelper spine = m_handSpine.GetComponent<SpineHelper>();
        spine.AddAniCallBack(OnHandSpineEvent);
    }

    /// <summary>
    /// Every transition goes through here, so each handler measures m_stateTime from the start of
    /// its own stage.
    /// </summary>
    void ChangeState(STATE state)
    {
        m_state = state;
        m_stateTime = 0;
    }

    /// <summary>
    /// Runs for a single frame: it shows the bomb at the origin with a zero-size shadow, then waits
    /// for the hand animation.
    /// </summary>
    void ProcessStart()
    {
        m_bombObj.SetActive (true);
        m_shadowObj.SetActive(true);
        m_shadowObj.transform.localScale = Vector3.zero;
        m_bombObj.transform.position = m_bombFrom;
        ChangeState(STATE.S_SpineAni);
    }

    /// <summary>
    /// Acts only while waiting on the hand, so later events are ignored; the event name is not
    /// checked.
    /// </summary>
    void OnHandSpineEvent(string name)
    {
        if (m_state == STATE.S_SpineAni)
        {
            ChangeState(STATE.S_BombFly);
            m_shadowObj.transform.localScale = Vector3.one;
        }
    }

    void ProcessSpineAni()
    {
        // Vector3.Lerp clamps its factor, so the shadow reaches full size after one second and
        // stays there; this stage ends only through OnHandSpineEvent.
        m_shadowObj.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, m_stateTime);
        if (m_stateTime > 0.1f)
        {
            m_handSpine.transform.position = m_handPrefab.transform.position;
        }
        // m_playReadyVoice limits the ready sound to one play per bomb.
        if(m_stateTime > 0.5f && m_playReadyVoice == false)
        {
            m_playReadyVoice = true;
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3RabbitBloomReady);
        }
    }

    void ProcessBombFly()
    {
        // On landing, barriers are checked and the blast grids recorded before the damage stage
        // reads them.
        if (m_stateTime >= m_bombFlyTime)
        {
            m_bombObj.SetActive(false);
            m_shadowObj.SetActive(false);
            m_bombEffect.SetActive(true);

            CheckBombHitBarrier();

            ChangeState(STATE.S_BombTime);

            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3RabbitBloom);

        }
        else
        {
            // t runs from 0 to 1, and the curve value scales the sideways offset; for example, at
            // t = 0.5 with a curve value of 1 and an offset of 5, the bomb sits 5 units beside the
            // midpoint.
            float t = m_stateTime / m_bombFlyTime;
            Vector3 pos = Vector3.Lerp(m_bombFrom, m_bombTo, t);
            pos += m_paraOffset * m_flyCurve.Evaluate(t);
            m_bombObj.transform.position = pos;
        }
    }

    void ProcessBombTime()
    {
        // After m_bombTime the rabbit paths are set and the rabbits shown; the return skips damage
        // on that frame.
        if (m_stateTime >= m_bombTime)
        {
            InitRabbitFlyInfo();
            ChangeState(STATE.S_RabbitFly);
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3Flycard);

            return;
        }

        // Each blast grid is tested with a box just under one grid in size. The hero can lose HP
        // once per matching grid on every frame of this stage.
        Vector2 volume = new Vector2(Scene.GridWidth * 0.49f, Scene.GridHeight * 0.49f);
        for(int i=0; i<m_bombGrids.Count; i++)
        {
            Vector3 pos = Scene.GetGridCenterPos(m_bombGrids[i]);
            if (SkillTool.CheckSkillHitHero(pos, volume, m_skillCfg.m_skillType))
            {
                Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
            }
        }
    }

    void ProcessRabbitFly()
    {
        // Distance each rabbit moves this frame, also used as the arrival tolerance.
        float len = Time.deltaTime * m_rabbitSpeed;

        Vector3[] dir = new Vector3[4];
        dir[0] = Vector3.left * len;
        dir[1] = Vector3.right * len;
        dir[2] = Vector3.up * len;
        dir[3] = Vector3.down * len;

        // Stays true only if every rabbit is finished, whether it arrived earlier or this frame.
        bool allArrived = true;
        for (int i = 0; i <= 3; i++)
        {
            if (m_rabbitOver[i] == true)
            {
                continue;
            }
            // A rabbit within one step of its target counts as arrived, so it never overshoots. It
            // is hidden, and its barrier hit effect, if one was made, appears at the target.
            if((m_rabbitDest[i] - m_rabbit[i].transform.position).magnitude <= len)
            {
                m_rabbit[i].SetActive(false);
                m_rabbitOver[i]= true;
                if (m_hitEffect[i] != null)
                {
                    m_hitEffect[i].transform.position = m_rabbitDest[i];
                    m_hitEffect[i].SetActive(true);
                }
            }
            else
            {
                allArrived = false;
                m_rabbit[i].transform.position = m_rabbit[i].transform.position + dir[i];

                // Contact is checked after each move, so one rabbit can hurt the hero on several
                // frames.
                if (SkillTool.CheckSkillHitHero(m_rabbit[i].transform.position, m_rabbitVolume, m_skillCfg.m_skillType))
                {
                    Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
                }
            }
        }

        if (allArrived)
        {
            ChangeState(STATE.S_End);
        }

    }

    void ProcesssEnd()
    {
        // Lingers three seconds so effects can play, then unregisters from the controller and
        // destroys itself.
        if(m_stateTime >= 3)
        {
            RabbitBombController.Instance.OnRabbitBombEnd(this);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// For each direction, a found barrier shortens the rabbit's path to that barrier's centre and
    /// gets a hidden hit effect; without one, the far target from Init is kept.
    /// </summary>
    void InitRabbitFlyInfo()
    {
        for (int i = 0; i <= 3; i++)
        {
            Vector3 pos = CheckBarrier((Direction)i);

            // Vector3.zero from CheckBarrier means no barrier in that direction.
            if (pos!= Vector3.zero)
            {
                m_rabbitDest[i] = pos;
                m_hitEffect[i] = GameObject.Instantiate(m_rabithitBarrierEffectPrefab, transform);
                m_hitEffect[i].SetActive(false);
            }
            m_rabbit[i].SetActive(true);
        }
    }

    void CheckBombHitBarrier()
    {

        // The plus shape is the landing grid and its left, right, lower-y and higher-y neighbours,
        // which may lie off the board.
        Vector2Int gridPos = Scene.GetGridPos(m_bombTo);
        m_bombGrids.Add(gridPos);
        m_bombGrids.Add(new Vector2Int(gridPos.x - 1, gridPos.y));
        m_bombGrids.Add(new Vector2Int(gridPos.x + 1, gridPos.y));
        m_bombGrids.Add(new Vector2Int(gridPos.x, gridPos.y - 1));
        m_bombGrids.Add(new Vector2Int(gridPos.x, gridPos.y + 1));

        //检查是否击碎障碍
        if (!m_bombBreakBarrier)
        {
            return;
        }

        // Every breakable grid inside the plus is broken and gets a break effect that is passed a
        // 5.
        List<Vector2Int> barrierGrids = SkillTool.GetAllCanBreakGrid();
        foreach (var grid in barrierGrids)
        {
            if (m_bombGrids.Contains(grid))
            {
                SkillTool.BreakGrid(grid);
                Vector3 pos = Scene.GetGridCenterPos(grid, Scene.StoneLayer);
                Utils.PlayEffectObj(m_hitBreakEffectPrefab, pos , 5);
            }
        }
    }

    /// <summary>
    /// Walks from the born grid one cell at a time and returns the centre, on the card layer, of
    /// the first breakable grid. It returns Vector3.zero when breaking is off or the walk leaves
    /// its bounds.
    /// </summary>
    Vector3 CheckBarrier(Direction direction)
    {
        if (!m_breakBarrier)
        {
            return Vector3.zero;
        }

        // Index 2 steps y by -1 and index 3 by +1, paired with the rabbits that move up and down.
        Vector2Int[] dir = new Vector2Int[4];
        dir[0] = new Vector2Int(-1, 0);
        dir[1] = new Vector2Int(1, 0);
        dir[2] = new Vector2Int(0, -1);
        dir[3] = new Vector2Int(0, 1);

        Vector2Int pos = m_bornGrid;

        List<Vector2Int> barrierGrids = SkillTool.GetAllCanBreakGrid();
        do
        {
            pos += dir[(int)direction];
            if (barrierGrids.Contains(pos))
            {
                return Scene.GetGridCenterPos(pos, Scene.CardLayer);
            }
        } while (pos.x >= 0 && pos.x <= Scene.ColCount && pos.y >= 0 && pos.y <= Scene.RowCount);
        return Vector3.zero;
    }

    
}
