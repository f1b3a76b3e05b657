/*
 * Drives one ray attack from spawn to removal. Init picks a direction and lane, places the object
 * one cell outside the grid and adds the head animation for that direction. The head's animation
 * events drive the state machine: "come" starts raying and a looping sound, "hittest" arms one
 * hero hit, and "out" moves to the end state. While raying, the object slides from m_from to m_to
 * over m_lifeTotal seconds, shortens the beam at the first breakable cell ahead and checks the
 * hero. In S_End the ray reports to RayController and destroys itself.
 */
using UnityEngine;

public class RayAniInLevel4 : RayAniBase
{
    private enum State
    {
        S_Come,
        S_Raying,
        S_Out,
        S_End
    }

    public GameObject [] m_headSpinePrefabs;
    private RayHeadController m_rayHeadController;
    public GameObject m_bombPrefabs;

    /// <summary>
    /// Armed by the "hittest" event and cleared after a hit, so each arming can cost the hero at
    /// most one HP.
    /// </summary>
    private bool m_hitTest = false;

    private Vector2Int m_curGrid = new Vector2Int();


    private float m_lifeTotal;
    private Vector3 m_from;
    private Vector3 m_to;

    private State m_state;
    private float m_stateTime;

    /// <summary>
    /// World position of the first breakable cell ahead of the beam. An x of float.MaxValue means
    /// none was found this frame.
    /// </summary>
    private Vector3 m_stonePos = new Vector3();

    private AudioSource m_rayVoiceEffect = null;

    // Start is called before the first frame update
    private void Start()
    {

    }


    /// <summary>
    /// Stops the looping sound even when the object is destroyed before the "out" event.
    /// </summary>
    private void OnDestroy()
    {
        CloseVoiceEffect();
    }


    // Update is called once per frame
    private void Update()
    {
        // Counts time since the last SetState, which resets it to zero.
        m_stateTime += Time.deltaTime;
        switch (m_state)
        {
            case State.S_Come:
                break;
            case State.S_Raying:
                ProcessRaying();
                break;
            case State.S_Out:
                break;
            case State.S_End:
                ObjectOver();
                break;
        }
    }

    void ProcessRaying()
    {
        // The lerp factor is m_stateTime / m_lifeTotal, so the drift toward m_to completes just as
        // the life runs out.
        transform.position = Vector3.Lerp(m_from, m_to, m_stateTime / m_lifeTotal);
        if (m_stateTime >= m_lifeTotal)
        {
            m_rayHeadController.PlayOut();
            SetState(State.S_Out);
            return;
        }

        //碰撞障碍物检测
        TestHitBarrier();
        //碰撞英雄检测
        CheckHitHero();
    }

    /// <summary>
    /// Walks cell by cell from the ray's current cell until it meets a breakable cell or leaves the
    /// grid, then tells the head what share of the grid the beam should cover. The step vector is
    /// picked by m_direct's enum value, so this table's order must match the first four Direction
    /// values.
    /// </summary>
    void TestHitBarrier()
    {
        Vector2Int[] dir = new Vector2Int[]
        {
            new Vector2Int(1,0),
            new Vector2Int(-1,0),
            new Vector2Int(0,1),
            new Vector2Int(0,-1)
        };

        Vector2Int pos = Scene.GetGridPos(transform.position);
        m_stonePos.x = float.MaxValue;
        var grids = SkillTool.GetAllCanBreakGrid();
        while (true)
        {
            pos += dir[(int)m_direct];
            if (grids.Contains(pos))
            {
                m_stonePos = Scene.GetGridCenterPos(pos, 0);
                break;
            }
            if (pos.x < 0 || pos.x >= Scene.ColCount || pos.y < 0 || pos.y >= Scene.RowCount)
            {
                break;
            }
        };

        // With no breakable cell found, scale stays 1 and offset stays 0. Otherwise pos is the
        // breakable cell; for example, LEFT with 10 columns and the cell in column 3 gives scale
        // 4/10 and offset 3 + 1 - 10 = -6.
        float scale = 1.0f;
        int offset = 0;
        if (m_stonePos.x != float.MaxValue)
        {
            if (m_direct == Direction.LEFT)
            {
                scale = (pos.x + 1.0f) / Scene.ColCount;
                offset = pos.x + 1 - Scene.ColCount;
            }
            else if (m_direct == Direction.RIGHT)
            {
                scale = (Scene.ColCount - pos.x) / (float)Scene.ColCount;
                offset = pos.x;
            }
            else if (m_direct == Direction.UP)
            {
                scale = (pos.y + 1.0f) / Scene.RowCount;
                offset = pos.y + 1 - Scene.RowCount;
            }
            else
            {
                scale = (Scene.RowCount - pos.y) / (float)Scene.RowCount;
                offset = pos.y;
            }
        }
        m_rayHeadController.Scale(scale, offset);
    }

    private void SetState(State state)
    {
        m_state = state;
        m_stateTime = 0;
    }


    public override void Init(RayConfig config)
    {
        base.Init(config);
        m_direct=config.m_direct;
        // RANDOM resolves to one of the first four Direction values.
        if (m_direct == Direction.RANDOM)
        {
            m_direct = (Direction)Random.Range(0, 4);
        }
        m_lifeTotal = config.m_life;

        int bornGrid=config.GetBornGrid();
        // The lane is a row for LEFT or RIGHT and a column for UP or DOWN. RayController may swap
        // in a free lane at random.
        m_posIndex = RayController.Instance.GetRowOrColumn(bornGrid, m_direct);

        int offset = config.m_offset;
        if (config.m_offsetRandom)
        {
            offset = Random.Range(0, 2) == 0 ? offset : -offset;
        
        }
        // The offset is how many lanes the ray drifts over its life, clamped to stay on the grid.
        // For example, row 2 of 6 allows -2..3. Horizontal rays then flip the sign.
        if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
        {
            offset = Mathf.Clamp(offset, -m_posIndex, Scene.RowCount -1- m_posIndex);
            offset = -offset;
        }
        else
        {
            offset = Mathf.Clamp(offset, -m_posIndex, Scene.ColCount-1 - m_posIndex);
        }

        Vector3 deltaPos = new Vector3(0, 0, 0);
        if (m_direct == Direction.LEFT)
        {
            m_curGrid = new Vector2Int(-1, m_posIndex);
            deltaPos = new Vector3(0,offset * Scene.GridHeight,0);
        }
        else if (m_direct == Direction.RIGHT)
        {
            m_curGrid = new Vector2Int(Scene.ColCount, m_posIndex);
            deltaPos = new Vector3(0, offset * Scene.GridHeight, 0);
        }
        else if (m_direct == Direction.UP)
        {
            m_curGrid = new Vector2Int(m_posIndex, -1);
            deltaPos = new Vector3(offset * Scene.GridWidth, 0, 0);
        }
        else
        {
            m_curGrid = new Vector2Int(m_posIndex, Scene.RowCount);
            deltaPos = new Vector3(offset * Scene.GridWidth,0, 0);
        }

        // The ray starts one cell outside the grid on its lane, and m_to is that start shifted by
        // the clamped offset.
        transform.position = Scene.GetGridCenterPos(m_curGrid, Scene.RayLayer);
        m_from = transform.position;
        m_to = m_from + deltaPos;

        //设置头部动画
        GameObject prefab = m_headSpinePrefabs[(int)m_direct];
        GameObject headObj = Instantiate(prefab, transform);
        m_rayHeadController=headObj.GetComponent<RayHeadController>();
        if (m_rayHeadController == null)
        {
            Debug.LogError("commpent err!");
        }
        // The event handler is attached before PlayCome starts the animation whose events drive
        // the states.
        m_rayHeadController.m_actionEvent += ActionEvent;
        m_rayHeadController.PlayCome();
    }

    public void ActionEvent(string name)
    {
        if (name == "come")
        {
            SetState(State.S_Raying);
            // The loop source is kept so CloseVoiceEffect can stop it later; a null return is
            // allowed.
            m_rayVoiceEffect = SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4RayLoop, true);
            if (m_rayVoiceEffect)
            {
                m_rayVoiceEffect.volume = 0.5f;
            }
        }
        else if (name == "out")
        {
            SetState(State.S_End);
            CloseVoiceEffect();
        }
        else if (name == "hittest")
        {
            m_hitTest = true;
        }
    }

    /// <summary>
    /// A hit needs the hero within 0.4 of a cell from the beam's lane and, when a breakable cell
    /// was found, on the beam's side of it. The ±100 values act as open ends of that range.
    /// </summary>
    private void CheckHitHero()
    {
        if (m_hitTest == false)
        {
            return;
        }
        bool hit = false;
        bool stoneLimit = m_stonePos.x != float.MaxValue;

        if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
        {
            float xmin =m_direct == Direction.LEFT ? -100 : m_stonePos.x;
            float xmax =m_direct == Direction.LEFT ? m_stonePos.x : 100;
            if (Mathf.Abs(Hero.Instance.transform.position.y - transform.position.y) < Scene.GridHeight * 0.4f)
            {
                if (!stoneLimit || (xmin <= Hero.Instance.transform.position.x && Hero.Instance.transform.position.x <= xmax))
                {
                    hit = true;
                }
            }
        }
        else
        {
            float ymin = m_direct == Direction.UP ? 100 : m_stonePos.y;
            float ymax = m_direct == Direction.UP ? m_stonePos.y : -100;
            if (Mathf.Abs(Hero.Instance.transform.position.x - transform.position.x) < Scene.GridWidth * 0.4f)
            {
                if (!stoneLimit || (ymin >= Hero.Instance.transform.position.y && Hero.Instance.transform.position.y >= ymax))
                {
                    hit = true;
                }
            }
        }
        // A hit disarms the test, deals one HP tagged with this skill's type, and plays the bomb
        // effect just in front of the hero, with z lowered by 0.01.
        if (hit)
        {
            m_hitTest = false;
            Hero.Instance.DeltaHP(-1,m_skillCfg.m_skillType);
            var bombPos = Hero.Instance.transform.position;
            bombPos.z -= 0.01f;
            Utils.PlayEffectObj(m_bombPrefabs,bombPos, 5);
        }
    }

    /// <summary>
    /// Deregisters before destroying, so GetRowOrColumn stops treating this lane as taken.
    /// </summary>
    private void ObjectOver()
    {
        RayController.Instance.OnRayLifeEnd(this);
        Destroy(gameObject);
    }

    private void CloseVoiceEffect()
    {
        if (m_rayVoiceEffect)
        {
            m_rayVoiceEffect.Stop();
            m_rayVoiceEffect = null;
        }
    }
};
