/*
 * Plays one boss ray attack. The boss slides in from outside the board beside a row or column,
 * plays the ray animation, may drift sideways with the ray, then slides back out. A ray effect is
 * placed on the board and rotated to the ray direction; animation events open and close a damage
 * window and mark the effect's end. Update moves the boss every frame, runs the effect once the
 * ray event fires, and destroys the object after both effect and exit finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayAni : RayAniBase
{
    /// <summary>
    /// Set by the ray animation event; enables ProcessEffect.
    /// </summary>
    private bool m_skillAction = false;
    public Animator m_animator;
    /// <summary>
    /// Both this and m_bossSpineOver must be true before the object ends.
    /// </summary>
    private bool m_effectOver = false;
    /// <summary>
    /// Damage window opened and closed by animation events, and closed early after one hit.
    /// </summary>
    private bool m_hitTest = false;
    private float m_effectElapsed = 0;
    /// <summary>
    /// Seconds spent drifting, against the total drift time from the config.
    /// </summary>
    private float m_life;
    private float m_lifeTotal;
    private bool m_moving = false;
    /// <summary>
    /// True only when the config offset is positive, which allows the sideways drift.
    /// </summary>
    private bool m_canMove = false;
    /// <summary>
    /// Start and end positions of the ray effect's drift.
    /// </summary>
    private Vector3 m_from;
    private Vector3 m_to;
    private float m_maxScale;

    private const string ANINAME = "ray";
    private const string ANINAMELOOP = "ray_loop";
    /// <summary>
    /// Grid just outside the board on the side the ray comes from, where the boss appears.
    /// </summary>
    private Vector2Int m_curGrid = new Vector2Int();
    private SpineHelper m_spine;

    private Vector3 m_stonePos = new Vector3();

    /// <summary>
    /// Entry start point and skill position; the exit lerps between them in reverse.
    /// </summary>
    private Vector3 m_bornPos;
    private Vector3 m_skillPos;

    public GameObject m_effectObj;

    private bool m_bossSpineOver = false;
    private BossAction m_bossAction;
    private float m_bossMoveTime = 0;

    enum BossAction
    {
        S_ComeIn,
        S_ReleaseSkill,
        S_ComeOut,
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        ProssBossAni();
        if (m_skillAction)
        {
            ProcessEffect();
        }

        // Requiring both flags means neither the effect nor the boss exit is cut short.
        if(m_effectOver && m_bossSpineOver)
        {
            ObjectOver();
        }
    }

    void ProssBossAni()
    {
        // Entry lerps the boss over BOSSMOVETIME, then snaps it to the skill position, starts the
        // ray animation and shows the optional effect_line child.
        if (m_bossAction == BossAction.S_ComeIn)
        {
            m_bossMoveTime += Time.deltaTime;
            if(m_bossMoveTime >= SkillTool.BOSSMOVETIME)
            {
                m_spine.transform.position = m_skillPos;
                m_spine.PlayAni(ANINAME);
                m_bossAction = BossAction.S_ReleaseSkill;
                var additional = m_spine.FindChildByName("effect_line");
                if (additional)
                {
                    additional.SetActive(true);
                }

                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level1BossRay);
            }
            else
            {
                m_spine.transform.position =  Vector3.Lerp(m_bornPos, m_skillPos, m_bossMoveTime / SkillTool.BOSSMOVETIME);
            }

        }else if(m_bossAction== BossAction.S_ReleaseSkill)
        {
            // The boss leaves once neither ray animation plays and no drift is running.
            if (!m_spine.IsStateName(ANINAME) && ! m_spine.IsStateName(ANINAMELOOP) && m_moving == false)
            {
                m_bossMoveTime = 0;
                m_bossAction = BossAction.S_ComeOut;
            }

            // Drift starts 0.5 seconds into the release stage, and only once.
            m_effectElapsed += Time.deltaTime;
            if (m_canMove)
            {
                if(m_effectElapsed >= 0.5f && m_moving == false)
                {
                    m_moving = true;
                }
            }

        }else if (m_bossAction == BossAction.S_ComeOut)
        {
            // Exit reverses the entry lerp, and the clamped factor keeps the boss at m_bornPos
            // once time is up.
            m_bossMoveTime += Time.deltaTime;
            if (m_bossMoveTime >= SkillTool.BOSSMOVETIME)
            {
                m_bossSpineOver = true;
            }
            m_spine.transform.position = Vector3.Lerp(m_skillPos, m_bornPos, m_bossMoveTime / SkillTool.BOSSMOVETIME);
        }
    }

    void ProcessEffect()
    {
        // During drift the effect lerps from m_from to m_to. The boss copies its position on the
        // axis across the ray and keeps its own position along the ray and its depth, so it slides
        // beside the ray.
        if (m_moving)
        {
            m_life += Time.deltaTime;
            if (m_life >= m_lifeTotal)
            {
                // Entry and skill positions are recomputed from the boss's new spot so the exit
                // starts where it stopped.
                m_moving = false;
                m_animator.speed = 1;
                PlayOrPlauseParticle(true);
                //回到npc起始位置
                m_bornPos = m_spine.transform.position + SkillTool.GetBossComeInOffset(m_curGrid);
                m_skillPos = m_spine.transform.position;
            }
            else
            {
                m_effectObj.gameObject.transform.position = Vector3.Lerp(m_from, m_to, m_life / m_lifeTotal);
                Vector3 pos = m_effectObj.gameObject.transform.position;
                if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
                {
                    pos.x = m_spine.transform.position.x;
                }
                else
                {
                    pos.y = m_spine.transform.position.y;
                }
                pos.z = m_spine.transform.position.z;
                m_spine.transform.position = pos;
            }
        }

        // Hit testing runs on every active frame, drifting or not.
        CheckHitHero();
    }

    /// <summary>
    /// The ray event starts the effect: the animator is unfrozen, the effect shown and
    /// ProcessEffect enabled.
    /// </summary>
    void OnAniCallBack(string name)
    {
        if(name == ANINAME)
        {
            m_skillAction = true;
            m_animator.speed = 1;//开始移动

            m_effectObj.SetActive(true);
        }
    }

    /// <summary>
    /// Needs RayController and BossSkillActionCreater instances to exist when called.
    /// </summary>
    public override void Init(RayConfig config)
    {
        base.Init(config);
        m_direct = config.m_direct;
        if (m_direct == Direction.RANDOM)
        {
            // Integer Random.Range excludes 4, so a random direction becomes one of the Direction
            // values 0 to 3.
            m_direct = (Direction)UnityEngine.Random.Range(0, 4);
        }
        m_lifeTotal = config.m_life;
        int bornGrid = config.GetBornGrid();
        m_posIndex = RayController.Instance.GetRowOrColumn(bornGrid, m_direct);
        float rotateZ = 0;
        Vector3 offsetDir;
        Vector2Int fromGrid;
        Vector3 effectOffsetPos = new Vector3(0,0,0);
        // Horizontal rays start at column 3 of their row and vertical ones at row 2 of their
        // column. The drift runs across the ray by config.m_offset grids; for example, an offset
        // of 2 with a grid height of 1.2 moves a horizontal ray 2.4 units in y.
        if (m_direct == Direction.LEFT)
        {
            m_curGrid = new Vector2Int(-1, m_posIndex);
            fromGrid = new Vector2Int(3, m_posIndex);
            
            effectOffsetPos = new Vector3(0.2f + Scene.GridWidth / 2, 0f, 0);
            m_maxScale = Scene.ColCount + 1;
             rotateZ = 0;
            offsetDir = new Vector3(0, config.m_offset * Scene.GridHeight, 0);
        }
        else if (m_direct == Direction.RIGHT)
        {
            m_curGrid = new Vector2Int(Scene.ColCount, m_posIndex);
            fromGrid = new Vector2Int(3, m_posIndex);
            
            effectOffsetPos = new Vector3(-0.2f + Scene.GridWidth / 2, 0f, 0);
            m_maxScale = Scene.ColCount + 1;
            rotateZ = 180;
            offsetDir = new Vector3(0, config.m_offset * Scene.GridHeight, 0);
        }
        else if (m_direct == Direction.UP)
        {
            m_curGrid = new Vector2Int(m_posIndex, -1);
            fromGrid = new Vector2Int(m_posIndex, 2);
            m_maxScale = Scene.RowCount + 1;
            rotateZ = 270;
            offsetDir = new Vector3(config.m_offset * Scene.GridWidth, 0, 0);
        }
        else
        {
            m_curGrid = new Vector2Int(m_posIndex, Scene.RowCount);
            fromGrid = new Vector2Int(m_posIndex, 2);
            m_maxScale = Scene.RowCount + 1;
            rotateZ = 90;
            offsetDir = new Vector3(config.m_offset * Scene.GridWidth, 0, 0);
        }

        m_effectObj.gameObject.transform.position = Scene.GetGridCenterPos(fromGrid, Scene.RayLayer) + effectOffsetPos;
        // Turning about the effect's local view of world z rotates it in the screen plane by
        // rotateZ degrees.
        Vector3 axios = m_effectObj.gameObject.transform.InverseTransformDirection(new Vector3(0, 0, 1));
        m_effectObj.gameObject.transform.Rotate(axios, rotateZ);
        // The animator stays frozen until OnAniCallBack sets its speed.
        m_animator.speed = 0;
        m_from = m_effectObj.gameObject.transform.position;
        m_to = m_from + offsetDir;

        // Clamps the drift end between the corner grid positions; the y clamp uses the
        // bottom-right corner as its minimum. A non-positive offset means no drift and no clamp.
        if (config.m_offset > 0)
        {
            m_canMove = true;
            //调整终点
            Vector3 topLeftPos = Scene.GetGridWorldPos(new Vector2(0, 0));
            Vector3 buttomRightPos = Scene.GetGridWorldPos(new Vector2(Scene.ColCount - 1, Scene.RowCount - 1));
            m_to.x = Mathf.Clamp(m_to.x, topLeftPos.x, buttomRightPos.x);
            m_to.y = Mathf.Clamp(m_to.y, buttomRightPos.y, topLeftPos.y);
        }

        // The boss is created at m_curGrid; that spot becomes the skill position, and the entry
        // starts from it plus a come-in offset.
        m_spine = BossSkillActionCreater.Instance.CreateAction(m_curGrid, transform, config.m_skillType);
        m_spine.AddAniCallBack(OnAniCallBack);
        //get boss pos
        m_bornPos = m_spine.transform.position + SkillTool.GetBossComeInOffset(m_curGrid);
        m_skillPos = m_spine.transform.position;
        m_spine.transform.position = m_bornPos;
    }

    float GetScale()
    {
        Vector2Int[] dir = new Vector2Int[4];
        dir[0] = new Vector2Int(1, 0);
        dir[1] = new Vector2Int(-1, 0);
        dir[2] = new Vector2Int(0, 1);
        dir[3] = new Vector2Int(0, -1);

        Vector2Int grid = m_curGrid;
        float length = m_maxScale;

        List<Vector2Int> barrierGrids = SkillTool.GetAllCanBreakGrid();
        do
        {
            grid += dir[(int)m_direct];
            if (barrierGrids.Contains(grid))
            {
                length = Mathf.Abs(grid.x - m_curGrid.x + grid.y - m_curGrid.y);
                //击中要塞
                m_stonePos = Scene.GetGridCenterPos(grid);
                break;
            }

        } while (grid.x >= 0 && grid.x < Scene.ColCount && grid.y >= 0 && grid.y < Scene.RowCount);
        return length;
    }
    /// <summary>
    /// A horizontal ray hits when the hero's y is within 0.45 of a grid height of the effect's y,
    /// and a vertical ray compares x against 0.45 of a grid width. A hit costs one HP and closes
    /// the window, so each window deals at most one hit.
    /// </summary>
    void CheckHitHero()
    {
        if (!m_hitTest)
        {
            return;
        }

        bool hit = false;

        bool barrier = false;
        //check hit hero
        if (m_direct == Direction.LEFT || m_direct == Direction.RIGHT)
        {
            float minX = m_direct == Direction.LEFT ? -100:m_stonePos.x;
            float maxX = m_direct == Direction.LEFT ? m_stonePos.x : 100;
            if (Mathf.Abs(Hero.Instance.transform.position.y - m_effectObj.transform.position.y) < Scene.GridHeight* 0.45f)
            {
                if (!barrier)
                {
                    hit = true;
                }
                else
                {
                    if (minX <= Hero.Instance.transform.position.x && Hero.Instance.transform.position.x <= maxX)
                    {
                        hit = true;
                    }
                }

            }
        }
        else
        {
            float minY = m_direct == Direction.UP ? 100 : m_stonePos.y;
            float maxY = m_direct == Direction.DOWN ? m_stonePos.y : -100;
            if (Mathf.Abs(Hero.Instance.transform.position.x - m_effectObj.transform.position.x) < Scene.GridWidth * 0.45f)
            {
                if (!barrier)
                {
                    hit = true;
                }
                else
                {
                    if (minY >= Hero.Instance.transform.position.y && Hero.Instance.transform.position.y >= maxY)
                    {
                        hit = true;
                    }
                }
            }
        }

        if (hit)
        {
            m_hitTest = false;
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        }
    }

    //通过animation event 控制是否产生伤害
    public void OnHitHeroTest()
    {
        m_hitTest = true;
    }

    public void OnHitHeroTestEnd()
    {
        m_hitTest = false;
    }

    /// <summary>
    /// Animation event marking the effect finished; ObjectOver still waits for the boss exit.
    /// </summary>
    public void OnAniPlayerOver()
    {
        m_effectOver = true;
    }

    /// <summary>
    /// Unregisters from RayController before destroying the object.
    /// </summary>
    void ObjectOver()
    {
        RayController.Instance.OnRayLifeEnd(this);
        Destroy(gameObject);
    }

    void PlayOrPlauseParticle(bool play)
    {
    }



}
