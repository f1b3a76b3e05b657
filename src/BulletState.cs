/*
 * Drives one wandering bullet of the ST_BulletState skill. It first flies from the boss to a
 * random cell. It then idles for a second, moves for a second and glides to the centre of a free
 * cell chosen by BulletStateController, repeating this until its life runs out. Life is spent only
 * while moving. The hero is hit-tested on every frame, and the controller reads StandGrid to keep
 * bullets off each other's cells.
 */
using System;
using UnityEngine;

public class BulletState : MonoBehaviour
{
    /// <summary>
    /// World units per second for the opening flight; IDLETIME and MOVETIME are in seconds.
    /// </summary>
    private const float FLYSPEED = 3.0f;
    private const float IDLETIME = 1.0f;
    private const float MOVETIME = 1.0f;

    public SpriteRenderer m_render;
    /// <summary>
    /// Hit box size: the sprite renderer's size times its local scale, set in Init.
    /// </summary>
    private Vector2 m_volumen;
    private enum STATE
    {
        Fly = 0,
        Idle = 1,
        Move = 2,
        MoveEndFix = 3,
        Dead = 4
    }

    private Vector3 m_targetPos;
    private Vector3 m_bornPos;
    /// <summary>
    /// The cell this bullet rests on, or (-1, -1) while it has none; FixTargetGrid reads it.
    /// </summary>
    private Vector2Int m_standGrid = new Vector2Int(-1, -1);
    public Vector2Int StandGrid
    {
        get { return m_standGrid; }
    }
    private float m_flyTime;
    private float m_elapsed;
    private float m_fixTime;
    private Vector3 m_fixFromPos;
    private Vector3 m_fixToPos;

    private float m_life;
    private float m_movespeed;
    private Vector3 m_moveDirection = default;

    private SkillBaseConfig m_skillCfg;
    private STATE m_state;
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        m_elapsed += Time.deltaTime;
        if (m_state == STATE.Fly)
        {
            ProcessFly();
        }
        else if (m_state == STATE.Idle)
        {
            ProcessIdle();
        }
        else if (m_state == STATE.Move)
        {
            ProcessMove();
        }
        else if (m_state == STATE.MoveEndFix)
        {
            ProcessMoveEndFix();
        }

        CheckHitHero();
    }

    /// <summary>
    /// Resets the per-state timer and clears m_fixTime, which ProcessMoveEndFix reads as "no target
    /// chosen yet". Entering Move gives up the stand cell so another bullet may take it.
    /// </summary>
    private void ChangeState(STATE state)
    {
        m_elapsed = 0;
        m_fixTime = 0;
        m_state = state;
        if (state == STATE.Move)
        {
            m_standGrid = new Vector2Int(-1, -1);
        }
    }

    private void ProcessFly()
    {
        // Flight time is distance over FLYSPEED, so 6 units take 2 seconds. A zero distance gives
        // zero time and snaps here without dividing.
        if (m_elapsed >= m_flyTime)
        {
            transform.position = m_targetPos;
            ChangeState(STATE.Idle);
        }
        else
        {
            float percent = m_elapsed / m_flyTime;
            transform.position = Vector3.Lerp(m_bornPos, m_targetPos, percent);
        }
    }

    private void ProcessIdle()
    {
        if (m_elapsed >= IDLETIME)
        {
            ChangeState(STATE.Move);
            Vector3 HeroPos = Hero.Instance.transform.position;
            // Chases the hero when it is within two cells on either axis, which means anywhere
            // near the hero's row or column band; otherwise it picks a random direction.
            if(Mathf.Abs(transform.position.x - HeroPos.x) <= 2 * Scene.GridWidth 
                || Mathf.Abs(transform.position.y - HeroPos.y) <= 2 * Scene.GridHeight)
            {
                m_moveDirection = HeroPos - transform.position;
                m_moveDirection.z = 0;
                m_moveDirection.Normalize();
            }
            else
            {
                RandomDirection();
            }
        }
    }

    private void RandomDirection()
    {
        // Each axis is drawn from [-1, 1], with the outward half dropped at an edge, so at the
        // left edge x comes from [0, 1]. If both draws are 0, the vector normalises to zero and up
        // is used instead.
        float min = transform.position.x <= Scene.LeftEdge ? 0 : -1;
        float max = transform.position.x >= Scene.RightEdge ? 0 : 1;
        m_moveDirection.x = UnityEngine.Random.Range(min, max);
        max = transform.position.y >= Scene.TopEdge ? 0 : 1;
        min = transform.position.y <= Scene.BottomEdge ? 0 : -1;
        m_moveDirection.y = UnityEngine.Random.Range(min, max);
        m_moveDirection.z = 0;
        m_moveDirection.Normalize();
        if (m_moveDirection.magnitude == 0)
        {
            m_moveDirection = Vector3.up;
        }
    }

    private void ProcessMove()
    {
        // Life is spent only in this state.
        m_life -= Time.deltaTime;
        if (m_life <= 0)
        {
            ChangeState(STATE.Dead);
            LifeEnd();
        }
        else if (m_elapsed >= MOVETIME)
        {
            ChangeState(STATE.MoveEndFix);
        }
        else
        {
            Vector3 dis = m_movespeed * Time.deltaTime * m_moveDirection;
            Vector3 newPos = transform.position + dis;
            newPos.x = Mathf.Clamp(newPos.x, Scene.LeftEdge, Scene.RightEdge);
            newPos.y = Mathf.Clamp(newPos.y, Scene.BottomEdge, Scene.TopEdge);
            transform.position = newPos;
            // After clamping to the board, touching any edge picks a new direction that cannot
            // point further outward.
            if (newPos.x <= Scene.LeftEdge || newPos.x >= Scene.RightEdge || newPos.y >= Scene.TopEdge || newPos.y <= Scene.BottomEdge) 
            {
                RandomDirection();
            }
        }
    }

    private void ProcessMoveEndFix()
    {
        // m_fixTime is 0 only on the first frame after ChangeState, so the target cell is chosen
        // once per glide.
        if (m_fixTime == 0)
        {
            Vector2Int grid = Scene.GetGridPos(transform.position);
            // A bullet on the right or top edge stands on the last cell, not one past it.
            grid.x = Mathf.Clamp(grid.x, 0, Scene.ColCount - 1);
            grid.y = Mathf.Clamp(grid.y, 0, Scene.RowCount - 1);
            // The controller may replace the cell with a nearby one if another bullet already
            // stands there.
            m_standGrid = BulletStateController.Instance.FixTargetGrid(this, grid);
            m_fixFromPos = transform.position;
            m_fixToPos = Scene.GetGridCenterPos(m_standGrid, Scene.BulletRandLayer);
            float dis = (m_fixToPos - m_fixFromPos).magnitude;
            // The glide uses the move speed, so its time grows with the distance to the cell
            // centre; a zero distance snaps at once.
            m_fixTime = dis / m_movespeed;
        }
        if (m_elapsed >= m_fixTime)
        {
            transform.position = m_fixToPos;
            ChangeState(STATE.Idle);
        }
        else
        {
            float percent = m_elapsed / m_fixTime;
            transform.position = Vector3.Lerp(m_fixFromPos, m_fixToPos, percent);
        }
    }

    private Vector3 GetRandTargetPos()
    {
        Vector2Int grid = new Vector2Int()
        {
            x = UnityEngine.Random.Range(0, Scene.ColCount),
            y = UnityEngine.Random.Range(0, Scene.RowCount)
        };

        return Scene.GetGridCenterPos(grid, Scene.BulletRandLayer);
    }

    /// <summary>
    /// Places the bullet at the boss's target position on the bullet layer and picks its first
    /// cell. It then works out the flight time, hit box, life and speed. The frozen factor is read
    /// only once here, so later changes to it do not affect this bullet.
    /// </summary>
    public void Init(BulletStateConfig config)
    {
        m_skillCfg = config;

        m_bornPos = Boss.Instance.GetTargetPos();
        m_bornPos.z = Scene.BulletRandLayer;
        m_targetPos = GetRandTargetPos();
        transform.position = m_bornPos;
        float dis = (m_targetPos - m_bornPos).magnitude;
        m_flyTime = dis / FLYSPEED;
        m_volumen = m_render.size;
        m_volumen.x *= m_render.gameObject.transform.localScale.x;
        m_volumen.y *= m_render.gameObject.transform.localScale.y;
        m_life = config.m_life;

        m_movespeed = config.m_speed * AttackBulletManager.Instance().FrozenFlyObjFactor();
    }

    private void LifeEnd()
    {
        BulletStateController.Instance.OnBulletEnd(this);
        Destroy(gameObject);
    }

    private void CheckHitHero()
    {
        // Runs on every frame, so each frame in which the overlap is detected calls DeltaHP(-1).
        if (SkillTool.CheckSkillHitHero(transform.position, m_volumen, m_skillCfg.m_skillType))
        {
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        }
    }
}
