/*
 * Runs one gun-hand attack. A hand enters on one side of the board and slides to line up with the
 * hero. It then fires m_shootCount shots across the board, and each shot flies until it passes its
 * end point or hits the hero. Update drives a state machine (come-in, aim, shoot, out, end) in
 * which aiming and shooting alternate, and shots already in flight keep moving while the next one
 * is aimed. A static set shared by all instances records which sides are taken, so a random
 * direction picks a free one. BulletController creates each instance and calls Init, and OnLifeEnd
 * reports back to it before destroying the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Per-shot record: the shot's object, the screen-space point it must pass to finish, and the
    /// breakable cell it breaks there, or (-1, -1) for none. m_invalid marks a finished shot.
    /// Finished shots stay in m_bullets, so its Count keeps counting shots fired.
    /// </summary>
    class BulletInfo
    {
        public GameObject m_sprite;
        public Vector2 m_flyEnd;
        public Vector2Int m_hitBreakGrid = new Vector2Int(-1, -1);
        public bool m_invalid;

        public BulletInfo(GameObject obj, Vector2Int breakGrid, Vector2 flyEnd)
        {
            m_sprite = obj;
            m_hitBreakGrid = breakGrid;
            m_flyEnd = flyEnd;
            m_invalid = false;
        }
    }

    enum State
    {
        S_ComeAni = 0,
        S_AimTime = 1,
        S_ShootFly = 2,
        S_OutAni = 3,
        S_End = 4
    }

    /// <summary>
    /// Shared by every Bullet: the sides currently held by a live attack. Entries are added in Init
    /// and removed when the out state times out or the object is destroyed.
    /// </summary>
    private static HashSet<Direction> s_usedDirection = new HashSet<Direction>();

    public GameObject[] m_aimLinePrefab;
    public GameObject m_bombPrefab;

    //hand
    private GameObject m_handObj;
    private SpineHelper m_handSpine;
    private GameObject m_handEffect;
    private SpineHelper m_handLineSpine;


    //bullet
    public GameObject m_bulletObj;
    public Sprite[] m_bulletSprites;
    /// <summary>
    /// World-space velocity set in Init: the config speed times a unit vector pointing away from
    /// the hand's side.
    /// </summary>
    private Vector3 m_speedDir;
    /// <summary>
    /// Scratch output of the shot set-up in ProcessAimTime and TestHitBarrier; its value is copied
    /// into each BulletInfo.
    /// </summary>
    private Vector2 m_flyEnd;

    private Direction m_direction;
    private Level3BulletMoveController m_moveController;


    private int m_shootCount;
    private float m_shootGap;
    /// <summary>
    /// Seconds left before the next shot. Init loads the first delay from the config, and later
    /// shots reload it from m_shootGap; until then float.MaxValue keeps any shot from firing.
    /// </summary>
    private float m_aimTime = float.MaxValue;
    private List<BulletInfo> m_bullets = new List<BulletInfo>();
    private Vector2Int m_hitBreakGrid = new Vector2Int(-1, -1);

    private SkillBaseConfig m_skillCfg;
    private State m_state;
    private float m_stateTime;

    /// <summary>
    /// Countdown before the ready sound; it starts at 0, so the sound plays on the first aiming
    /// frame.
    /// </summary>
    private float m_nextTime;
    private bool m_playReadyVoice = true;
    /// <summary>
    /// Set once OnSpineOver has sent the hand out, so OnDestroy does not send it out a second time.
    /// </summary>
    private bool m_spineOver;

    void Start()
    {
    }

    void OnDestroy()
    {
        // If this is destroyed before the hand animation ends, the hand is still sent out; its edge
        // is freed unless the out animation has already freed it.
        if (!m_spineOver)
        {
            OnSpineOver();
            DirectionUsed(m_direction, false);
        }
        else if (m_state != State.S_End)
        {
            DirectionUsed(m_direction, false);
        }
    }

	// Update is called once per frame
	void Update ()
    {
        m_stateTime += Time.deltaTime;
        switch (m_state)
        {
            case State.S_ComeAni:
                {
                    SetAimPos();
                    // The come-in state ends after 3 seconds even if ComeAniOver never fires; the
                    // hand tracks the hero meanwhile.
                    if (m_stateTime >= 3f)
                        SetState(State.S_AimTime);
                }
                break;
            case State.S_AimTime:
                {
                    ProcessAimTime();
                    // Earlier shots are moved here as well, so they keep flying while the next one
                    // is aimed.
                    ProcessShootFlyTime();

                    // After each non-final shot SetState arms a 0.8 s delay, so the ready sound
                    // follows such a shot by 0.8 s. The last shot leaves the state at S_ShootFly
                    // and gets no ready sound.
                    if (m_playReadyVoice)
                    {
                        if (m_nextTime <= 0)
                        {
                            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3GunReady);
                            m_playReadyVoice = false;
                        }
                        else
                        {
                            m_nextTime -= Time.deltaTime;
                        }
                    }
                }
                break;
            case State.S_ShootFly:
                {
                    ProcessShootFlyTime();
                }
                break;
            case State.S_OutAni:
                {
                    if (m_stateTime >= 3f)
                    {
                        // Frees this side for later attacks 3 seconds into the out state; S_End
                        // then destroys the object on the next frame.
                        DirectionUsed(m_direction, false);
                        SetState(State.S_End);
                    }
                }
                break;
            case State.S_End:
                {
                    OnLifeEnd();
                }
                break;
        }
    }
    /// <summary>
    /// Every state change restarts m_stateTime. Entering S_ShootFly plays the shot sound and
    /// re-arms the ready sound.
    /// </summary>
    void SetState(State state)
    {
        m_state = state;
        m_stateTime = 0;

        if(m_state == State.S_ShootFly)
        {
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3GunShoot);
            m_playReadyVoice = true;
            m_nextTime = 0.8f;
        }
    }

    /// <summary>
    /// Keeps the hand lined up with the hero and counts down m_aimTime. When the countdown runs out
    /// it fires one shot: it starts the firing animations, works out where the shot starts and
    /// ends, and adds the shot to m_bullets. The same Update then calls ProcessShootFlyTime, which
    /// returns to aiming at once unless this was the last shot.
    /// </summary>
    private void ProcessAimTime()
    {
        SetAimPos();
        m_aimTime -= Time.deltaTime;
        if (m_aimTime <= 0f)
        {
            SetState(State.S_ShootFly);
            // Init paused the hand animation at speed 0; speed 1 lets the firing animation play.
            m_handSpine.PlayAni("kaiqiang");
            m_handSpine.SetSpeed(1);
            if(m_handLineSpine != null)
            {
                m_handLineSpine.PlayAni("kaiqiang");
                m_handLineSpine.SetSpeed(1);
            }
            m_handEffect.SetActive(true);
            Utils.RestartGameObjectParticle(m_handEffect);


            Vector3 pos = new Vector3(m_handObj.transform.position.x, m_handObj.transform.position.y, Scene.BulletLayer);
            Vector2Int grid = Scene.GetGridPos(pos);
            // Replaces the coordinate along the firing axis with the cell one step outside the
            // board: column -1 or ColCount, row -1 or RowCount. For a LEFT hand at cell (4, 2) the
            // grid becomes (-1, 2), and the other coordinate stays the hand's.
            grid.x = m_direction == Direction.LEFT ? -1 : m_direction == Direction.RIGHT ? Scene.ColCount : grid.x;
            grid.y = m_direction == Direction.UP ? -1 : m_direction == Direction.DOWN ? Scene.RowCount : grid.y;
            Vector3 destPos = Scene.GetGridCenterPos(grid, 0);
            Vector3 newHandPos = new Vector3(m_handObj.transform.position.x, m_handObj.transform.position.y, Scene.BulletLayer);
            // The shot starts at that outside cell's centre on the firing axis and at the hand's
            // position on the other axis.
            newHandPos.x = (m_direction == Direction.LEFT || m_direction == Direction.RIGHT) ? destPos.x : newHandPos.x;
            newHandPos.y = (m_direction == Direction.UP || m_direction == Direction.DOWN) ? destPos.y : newHandPos.y;
            // One end point per side, 100 px beyond the screen edge the shot heads for, in screen
            // coordinates. Only the coordinate along the firing axis is compared later, so the
            // other one is 0.
            Vector2[] ends = new Vector2[]
            {
                new Vector2(Screen.width + 100, 0),
                new Vector2(-100, 0),
                new Vector2(0, -100),
                new Vector2(0, Screen.height + 100)
            };
            m_flyEnd = ends[(int)m_direction];
            // Reset before the search, so a shot with no breakable cell in its path keeps (-1, -1)
            // and the off-screen end.
            m_hitBreakGrid = new Vector2Int(-1, -1);
            TestHitBarrier(grid);
            // Clones the hidden template made in Init, so each shot carries its rotation. The
            // clone is parented to this object and is destroyed with it.
            GameObject newBullet = Instantiate(m_bulletObj, transform);
            newBullet.SetActive(true);
            newBullet.transform.position = newHandPos;
            m_bullets.Add(new BulletInfo(newBullet, m_hitBreakGrid, m_flyEnd));
        }
    }

    /// <summary>
    /// Walks cell by cell from gridPos in the firing direction, so the first step lands on the
    /// board's edge cell. The first breakable cell met becomes m_hitBreakGrid, and its centre in
    /// screen coordinates becomes m_flyEnd. The walk stops without a hit once it leaves the board.
    /// For example, a shot starting at column -1 and stepping (1, 0) checks column 0, then 1, and
    /// so on until column ColCount ends the walk.
    /// </summary>
    private void TestHitBarrier(Vector2Int gridPos)
    {
        Vector2Int[] dirs = new Vector2Int[]
        {
            new Vector2Int(1, 0),
            new Vector2Int(-1, 0),
            new Vector2Int(0, 1),
            new Vector2Int(0, -1)
        };
        // Breakable cells are fetched once per shot, so the walk sees the board as it was when the
        // shot was fired.
        var breakGrids = SkillTool.GetAllCanBreakGrid();
        while(true)
        {
            gridPos += dirs[(int)m_direction];
            if(breakGrids.Contains(gridPos))
            {
                m_hitBreakGrid = gridPos;
                Vector3 wp = Scene.GetGridCenterPos(m_hitBreakGrid);
                m_flyEnd = Camera.main.WorldToScreenPoint(wp);
                break;
            }
            else if (gridPos.x < 0 || gridPos.x >= Scene.ColCount || gridPos.y < 0 || gridPos.y >= Scene.RowCount)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Advances every unfinished shot by one frame, applies its hero hit or block break, and then
    /// picks the next state. It moves to S_OutAni once all m_shootCount shots have been fired and
    /// all are finished. It returns to S_AimTime with the shot gap while shots remain. It is called
    /// from both the aim and shoot states but changes state only in S_ShootFly.
    /// </summary>
    private void ProcessShootFlyTime()
    {
        // Stays true only if every shot that was live at the start of this call finished during
        // it; with no live shots it stays true.
        bool allInvalid = true;
        for (int i = 0; i < m_bullets.Count; ++i)
        {
            if (m_bullets[i].m_invalid)
            {
                continue;
            }

            bool invalid = false;
            Vector3 preWp = m_bullets[i].m_sprite.transform.position;
            // Movement is scaled by the frozen factor on every frame, so a change in that factor
            // also affects shots already in flight.
            m_bullets[i].m_sprite.transform.position += m_speedDir * Time.deltaTime * AttackBulletManager.Instance().FrozenFlyObjFactor();
            // Tested against the box swept from the previous to the new position, so a fast shot
            // cannot pass the hero within one frame.
            bool hitHero = CheckHitHero(preWp, i);
            Vector3 newpos = Camera.main.WorldToScreenPoint(m_bullets[i].m_sprite.transform.position);
            // A shot finishes once its screen position passes its end point along the firing axis,
            // in the direction it travels.
            if ((m_direction == Direction.LEFT && newpos.x > m_bullets[i].m_flyEnd.x)
                || (m_direction == Direction.RIGHT && newpos.x < m_bullets[i].m_flyEnd.x)
                || (m_direction == Direction.UP && newpos.y < m_bullets[i].m_flyEnd.y)
                || (m_direction == Direction.DOWN && newpos.y > m_bullets[i].m_flyEnd.y))
            {
                invalid = true;
                if(m_bullets[i].m_hitBreakGrid.x != -1)
                {
                    bool needBreak = true;
                    // When a shot reaches its block and overlaps the hero in the same frame, the
                    // hero's cell decides. If the hero is on the block's cell or beyond it, the
                    // block breaks and the hero is spared. If the hero is on the hand's side of
                    // the block, the hero takes the hit and the block stays.
                    if (hitHero)
                    {
                        if (m_direction == Direction.LEFT)
                        {
                            needBreak = (HeroWalk.CurGridPos.x >= m_bullets[i].m_hitBreakGrid.x);
                        }
                        if(m_direction == Direction.RIGHT)
                        {
                            needBreak = (HeroWalk.CurGridPos.x <= m_bullets[i].m_hitBreakGrid.x);
                        }
                        if (m_direction == Direction.UP)
                        {
                            needBreak = (HeroWalk.CurGridPos.y >= m_bullets[i].m_hitBreakGrid.y);
                        }
                        if (m_direction == Direction.DOWN)
                        {
                            needBreak = (HeroWalk.CurGridPos.y <= m_bullets[i].m_hitBreakGrid.y);
                        }
                    }

                    if(needBreak)
                    {
                        hitHero = false;
                        SkillTool.BreakGrid(m_bullets[i].m_hitBreakGrid);
                        Vector3 wp = Scene.GetGridCenterPos(m_bullets[i].m_hitBreakGrid, Scene.StoneLayer);
                        Utils.PlayEffectObj(m_bombPrefab, wp);
                    }
                }
            }

            if (hitHero)
            {
                Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
            }
            // A hero hit also ends the shot, so each shot costs at most one HP.
            invalid = invalid || hitHero;
            m_bullets[i].m_invalid = invalid;
            allInvalid = allInvalid && invalid;
            if(invalid)
            {
                m_bullets[i].m_sprite.SetActive(false);
            }
        }
        // Count equals m_shootCount only after the last shot, so the out state waits until every
        // shot has finished.
        if (m_bullets.Count == m_shootCount)
        {
            if(allInvalid && m_state == State.S_ShootFly)
            {
                SetState(State.S_OutAni);
            }
        }
        else
        {
            if(m_state == State.S_ShootFly)
            {
                // Reaching this in S_ShootFly means a shot was fired this frame and more remain,
                // so the gap before the next shot is loaded and aiming resumes.
                m_aimTime = m_shootGap;
                SetState(State.S_AimTime);
            }
        }
    }

    /// <summary>
    /// Adds or removes this instance's own direction in the shared set.
    /// </summary>
    void DirectionUsed(Direction direction, bool used)
    {
        if(used)
        {
            s_usedDirection.Add(m_direction);
        }
        else
        {
            s_usedDirection.Remove(m_direction);
        }
    }

    /// <summary>
    /// Picks uniformly among the directions 0 to 3 that are not in the shared set, and falls back
    /// to LEFT when all four are taken.
    /// </summary>
    private Direction GetRandomDirection()
    {
        List <Direction> dirs = new List<Direction>();
        for (int i = 0; i < 4; ++i)
        {
            if(!s_usedDirection.Contains((Direction)i))
            {
                dirs.Add((Direction)i);
            }
        }

        if(dirs.Count == 0)
        {
            return Direction.LEFT;
        }
        return dirs[UnityEngine.Random.Range(0, dirs.Count)];
    }

    /// <summary>
    /// Sets the attack up from its config; CreateBullet calls it right after instantiation. It
    /// resolves and reserves the direction, derives the velocity and prepares the hidden shot
    /// template. It then finds the hand object by its scene name, pauses the hand's firing
    /// animation and starts its come-in animation.
    /// </summary>
    public void Init(BulletConfig config)
    {
        m_skillCfg = config;
        m_aimTime = config.m_aimTime;

        m_direction = config.GetDirection();
        if(m_direction == Direction.RANDOM)
        {
            m_direction = GetRandomDirection();
        }
        DirectionUsed(m_direction, true);
        Vector3 dir = Vector3.up;
        // Shots fly away from the hand: LEFT fires right, RIGHT fires left, UP fires down, and
        // DOWN (the default) fires up.
        dir = (m_direction == Direction.LEFT) ? Vector3.right : m_direction == Direction.RIGHT ? Vector3.left : m_direction == Direction.UP ? Vector3.down : dir;
        m_speedDir = config.m_speed * dir;
        m_shootCount = config.m_shootCount;
        m_shootGap = config.m_shootGap;
        // The template stays inactive; each shot is an activated clone of it.
        m_bulletObj.SetActive(false);
        // The rotation and hand-name tables are indexed by (int)m_direction, so their order must
        // follow the Direction values.
        float[] angle = new float[] { 0, 180, 90, 270 };
        m_bulletObj.transform.localEulerAngles = new Vector3(0, 0, angle[(int)m_direction]);
        string[] strs = new string[]
        {
            "Level3_Skill_Bullet_Left",
            "Level3_Skill_Bullet_Right",
            "Level3_Skill_Bullet_Up",
            "Level3_Skill_Bullet_Bottom",
        };
        m_handObj = GameObject.Find(strs[(int)m_direction]);

        //hand bullet
        if (m_handObj)
        {
            Transform spine = m_handObj.transform.Find("spine");
            m_handSpine = spine.GetComponent<SpineHelper>();
            m_handSpine.gameObject.SetActive(true);
            m_handSpine.SetSpeed(0);
            // HandSpineOver fires at the end of each hand animation but acts only after the last
            // shot.
            m_handSpine.AddAniCallBack(HandSpineOver);
            m_handEffect = m_handObj.transform.Find("jianshe").gameObject;

            //动画
            Level3BulletSceneAni sceneAni = m_handObj.GetComponent<Level3BulletSceneAni>();
            // When this finishes, ComeAniOver moves the state to aiming, unless the 3-second
            // timeout in Update has done so already.
            sceneAni.PlayCome(ComeAniOver);
        }
        else
        {
            Debug.LogError("not found hand spine!");
        }
        //面朝上的还需生成line动画
        if(m_direction == Direction.UP)
        {
            // An UP hand is moved by the boss's move controller, which is told to follow the hand.
            // Its line animation stays paused like the hand's until the first shot.
            m_moveController = Boss.Instance.GetComponentInChildren<Level3BulletMoveController>();
            m_moveController.SetFollowObject(m_handObj);
            m_moveController.FollowTarget();

            Transform line = m_handSpine.transform.Find("line");
            m_handLineSpine = line.GetComponent<SpineHelper>();
            m_handLineSpine.SetSpeed(0);
        }
        if(m_direction == Direction.DOWN)
        {
            // A DOWN hand uses the controller on the hand itself, which is used only to reset its
            // position in OnSpineOver.
            m_moveController = m_handObj.GetComponent<Level3BulletMoveController>();
        }
    }

    /// <summary>
    /// Slides the hand along its edge to line up with the hero. A LEFT or RIGHT hand copies the
    /// hero's y, and an UP or DOWN hand copies the hero's x, so each shot fires along the hero's
    /// current row or column.
    /// </summary>
    private void SetAimPos()
    {
        if(m_direction == Direction.LEFT || m_direction == Direction.RIGHT)
        {
            m_handObj.transform.position = new Vector3(m_handObj.transform.position.x, Hero.Instance.transform.position.y, m_handObj.transform.position.z);
        }
        else
        {
            m_handObj.transform.position = new Vector3(Hero.Instance.transform.position.x, m_handObj.transform.position.y, m_handObj.transform.position.z);
        }
    }

    /// <summary>
    /// The state guard is needed because the timeout in Update may already have moved on, and a
    /// second SetState would reset the aim state's timer or pull the attack back from shooting.
    /// </summary>
    public void ComeAniOver()
    {
        if(m_state == State.S_ComeAni)
        {
            SetState(State.S_AimTime);
        }
    }

    /// <summary>
    /// Ignores animation ends before the last shot has been fired; after that it unsubscribes and
    /// sends the hand out.
    /// </summary>
    public void HandSpineOver(string name)
    {
        if (m_bullets.Count == m_shootCount)
        {
            m_handSpine.RemoveAniCallBack(HandSpineOver);
            OnSpineOver();
        }
    }
    /// <summary>
    /// Update calls this in S_End. It removes the attack from BulletController's list first and
    /// then destroys the object, which runs OnDestroy.
    /// </summary>
    public void OnLifeEnd()
    {
        BulletController.Instance.OnBulletLifeEnd(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Sends the hand out: it resets the move controller's position if one is present, then plays
    /// the out animation. It is reached from HandSpineOver or, if the object is destroyed first,
    /// from OnDestroy.
    /// </summary>
    public void OnSpineOver()
    {
        m_spineOver = true;
        if (m_moveController != null && m_moveController.gameObject !=  null)
        {
            m_moveController.ResetPos();
        }
        Level3BulletSceneAni sceneAni = m_handObj.GetComponent<Level3BulletSceneAni>();
        sceneAni.PlayOut();
    }

    /// <summary>
    /// Tests a box centred halfway between the previous and current positions. volumen starts at
    /// GridWidth / 2 by GridHeight / 2 and grows along the firing axis by half the distance moved,
    /// so the box covers the whole step.
    /// </summary>
    private bool CheckHitHero(Vector3 prePos, int index)
    {
        //碰撞检测
        Vector3 checkCenterPos = new Vector3((prePos.x + m_bullets[index].m_sprite.transform.position.x) / 2, (prePos.y + m_bullets[index].m_sprite.transform.position.y) / 2, prePos.z);
        Vector2 volumen = new Vector2(Scene.GridWidth / 2, Scene.GridHeight / 2);
        if (m_direction == Direction.LEFT || m_direction == Direction.RIGHT)
        {
            volumen.x += Mathf.Abs(m_bullets[index].m_sprite.transform.position.x - prePos.x) / 2;
        }
        else
        {
            volumen.y += Mathf.Abs(m_bullets[index].m_sprite.transform.position.y - prePos.y) / 2;
        }
        if (SkillTool.CheckSkillHitHero(checkCenterPos, volumen, m_skillCfg.m_skillType))
            return true;

        return false;
    }
}
