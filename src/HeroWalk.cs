/*
 * Moves the hero one grid cell at a time. BattleUI input events set a pending direction, and
 * Update runs a state machine over PlayerState. Walking has three sub-steps. Begin tries the step
 * and pushes the box if it is in the way. Walking moves the hero over m_speed seconds, then
 * publishes the new cell through the static CurGridPos and OnEnterGrid. End either starts the next
 * queued step or goes idle. A direction lock ignores input for most of each step. Every state
 * change resets the timer and raises StateChange.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public enum PlayerState
{
    S_Idle=0,//空闲状态
    S_Walk,
    S_ReleaseSkill,
    S_Dead,
}
public class HeroWalk : MonoBehaviour
{
    enum WALKSTATE
    {
        WS_Begin = 0,
        WS_Walking,
        WS_End,
    }
    /// <summary>
    /// Seconds per one-cell step, as set by Hero.StartGame.
    /// </summary>
    float m_speed = 1.0f;
    Vector2Int m_grid = new Vector2Int(2, 2);
    Vector2Int m_nextGrid;
    PlayerState m_state;

    DIRECTION m_walkDirection;
    /// <summary>
    /// While true in the idle or walk states, new direction input is ignored. It is set when a step
    /// starts and cleared at 95% of the step or when entering idle, skill or dead.
    /// </summary>
    bool m_walkLockDirection;
    WALKSTATE m_walkState;

    /// <summary>
    /// Seconds since the last state change or step start. It is increased after the state is
    /// processed, so the first frame of a state reads 0.
    /// </summary>
    float m_time;
    float m_skillTime;

    public static Vector2Int CurGridPos;
    /// <summary>
    /// CurGridPos is read by the skills. OnEnterGrid is invoked without a null check, and Hero
    /// subscribes to it in Start.
    /// </summary>
    public static Action<Vector2Int> OnEnterGrid;

    /// <summary>
    /// Indexed by DIRECTION cast to int, so every direction used must be within 0 to 4. Down is +1
    /// in y.
    /// </summary>
    Vector2Int[] m_offset;

    /// <summary>
    /// This is invoked on every real state change without a null check; Hero subscribes before its
    /// first SetState call.
    /// </summary>
    public Action<PlayerState> StateChange;

    public float Speed
    {
        get { return m_speed; }
        set { m_speed = value; }
    }
    // Start is called before the first frame update
    void Start()
    {
        CurGridPos = m_grid;
        m_offset = new Vector2Int[5];
        m_offset[(int)DIRECTION.D_Down] = new Vector2Int(0, 1);
        m_offset[(int)DIRECTION.D_Up] = new Vector2Int(0, -1);
        m_offset[(int)DIRECTION.D_Left] = new Vector2Int(-1, 0);
        m_offset[(int)DIRECTION.D_Right] = new Vector2Int(1, 0);

        BattleUI.OnUp += OnWalkUp;
        BattleUI.OnDown += OnWalkDown;
        BattleUI.OnLeft += OnWalkLeft;
        BattleUI.OnRight += OnWalkRight;
    }

    private void OnDestroy()
    {
        BattleUI.OnUp -= OnWalkUp;
        BattleUI.OnDown -= OnWalkDown;
        BattleUI.OnLeft -= OnWalkLeft;
        BattleUI.OnRight -= OnWalkRight;
    }


    // Update is called once per frame
    void Update()
    {
        switch(m_state)
        {
            case PlayerState.S_Idle:
                ProcessIdle();
                break;
            case PlayerState.S_Walk:
                ProcessWalk();
                break;
            case PlayerState.S_ReleaseSkill:
                ProcessReleaseSKill();
                break;
            case PlayerState.S_Dead:
                ProcessDead();
                break;
        }

        m_time += Time.deltaTime;
    }
    public void SetGridPos(Vector2Int grid)
    {
        CurGridPos = m_grid = grid;
        transform.position = Scene.GetGridCenterPos(m_grid, Scene.HeroLayer);
    }

    public PlayerState GetState()
    {
        return m_state;
    }

    public void SetState(PlayerState state)
    {
        // Repeating the current state does nothing: the timer is not reset and no event is raised.
        if(m_state == state)
        {
            return;
        }

        m_state = state;
        m_time = 0.0f;
        // A pending direction is dropped on these changes, so input given before a pause is lost.
        if(m_state == PlayerState.S_Idle || m_state == PlayerState.S_ReleaseSkill || m_state == PlayerState.S_Dead)
        {
            //转换到空闲状态时，也解除 方向锁定
            m_walkLockDirection = false;
            m_walkDirection = DIRECTION.D_None;
            m_walkState = WALKSTATE.WS_Begin;
        }
        StateChange(m_state);
    }

    public void SetSkillTime(float skillTime)
    {
        m_skillTime = skillTime;
    }

    void ProcessIdle()
    {      
        // Only switches to Walk here; the step itself is tried in the next frame's Begin.
        if(m_walkDirection != DIRECTION.D_None)
        {
            SetState(PlayerState.S_Walk);
            return;
        }   
    }

    void ProcessReleaseSKill()
    {
        // The skill pause ends m_skillTime seconds after entering the state.
        if(m_time > m_skillTime)
        {
            SetState(PlayerState.S_Idle);
        }
    }

    void ProcessWalk()
    {
        switch(m_walkState)
        {
            case WALKSTATE.WS_Begin:
                if(!TryMove())
                {
                    SetState(PlayerState.S_Idle);
                }
                break;
            case WALKSTATE.WS_Walking:
                // The lock opens just before arrival so the next press can be queued. For example,
                // with m_speed 0.5 it opens after 0.475 s.
                if (m_time >= m_speed * 0.95f)
                {
                    m_walkLockDirection = false;
                }
                Vector3 cur = Scene.GetGridCenterPos(m_grid, Scene.HeroLayer);
                Vector3 next = Scene.GetGridCenterPos(m_nextGrid, Scene.HeroLayer);
                if (m_time >= m_speed)
                {
                    // Depth is offset by row, so each row gets its own depth. For example, row 3
                    // gives HeroLayer minus 0.03.
                    next.z = Scene.HeroLayer + m_nextGrid.y * -0.01f;
                    transform.position = next;
                    CurGridPos = m_grid = m_nextGrid;
                    // The new cell is published and OnEnterGrid raised only once the step ends,
                    // never partway through it.
                    OnEnterGrid(m_grid);
                    m_walkState = WALKSTATE.WS_End;
                }
                else
                {
                    transform.position = Vector3.Lerp(cur, next, m_time / m_speed);
                }
                break;
            case WALKSTATE.WS_End:
                if(m_walkDirection != DIRECTION.D_None)
                {
                    // A direction queued during the step starts the next step straight away, with
                    // a fresh timer.
                    m_walkState = WALKSTATE.WS_Begin;
                    m_time = 0;
                }
                else
                {
                    SetState(PlayerState.S_Idle);
                }
                break;
        }
    }

    void ProcessDead()
    {
        
    }

    bool WalkLock()
    {
        if (m_state == PlayerState.S_Idle || m_state == PlayerState.S_Walk)
        {
            return m_walkLockDirection;
        }
        else
        {
            // In skill and dead states the hero always counts as locked.
            return true;
        }
    }

    DIRECTION GetReverseDir(DIRECTION dir)
    {
        if (dir == DIRECTION.D_Left)
        {
            return DIRECTION.D_Right;
        }
        if (dir == DIRECTION.D_Right)
        {
            return DIRECTION.D_Left;
        }
        if (dir == DIRECTION.D_Up)
        {
            return DIRECTION.D_Down;
        }
        // Down and any other value, including D_None, give Up.
        return DIRECTION.D_Up;
    }

    bool TryMove()
    {
        if(WalkLock())
        {
            SetWalkDirection(DIRECTION.D_None);
            return false;
        }
        m_nextGrid = m_grid + m_offset[(int)m_walkDirection];
        bool canWalk = Scene.IsValidGrid(m_nextGrid);
        // SendMessage calls OnChangeDirection on components of this same GameObject, so the hero
        // turns even when the step is refused.
        SendMessage("OnChangeDirection", m_walkDirection);
        // If the box is in the target cell, it is pushed in the walk direction when it can move,
        // otherwise the opposite way. The step then goes ahead whether or not the grid check
        // passed.
        if (m_nextGrid == BoxController.CurGridPos)
        {
            if (BoxController.Instance.CanMoveToDir(m_walkDirection))
            {
                BoxController.Instance.OnMoved(m_walkDirection);
            }
            else
            {
                DIRECTION dir = GetReverseDir(m_walkDirection);
                BoxController.Instance.OnMoved(dir);
            }
            canWalk = true;
        }
        if (canWalk)
        {
            // Clears the used direction and locks input so the step cannot be redirected.
            SetWalkDirection(DIRECTION.D_None);
            m_walkLockDirection = true;
            m_walkState = WALKSTATE.WS_Walking;
        }
        return canWalk;
    }

    void SetWalkDirection(DIRECTION direction)
    {
        // Input is ignored entirely while the game is not running.
        if(!GameFlowController.Instance.IsGaming())
        {
            return;
        }
        // D_None is always accepted. A real direction is stored only while unlocked, so a later
        // press overwrites an earlier one.
        if (direction == DIRECTION.D_None)
        {
            m_walkDirection = direction;
        }
        else if (!WalkLock())
        {
            m_walkDirection = direction;
        }
    }

    public void OnWalkUp()
    {
        SetWalkDirection(DIRECTION.D_Up);
    }

    public void OnWalkDown()
    {
        SetWalkDirection(DIRECTION.D_Down);
    }

    public void OnWalkLeft()
    {
        SetWalkDirection(DIRECTION.D_Left);
    }

    public void OnWalkRight()
    {
        SetWalkDirection(DIRECTION.D_Right);
    }
}
