/*
 * Places a card on a cell in the ring just outside the board, slides it in, holds it for a second,
 * then shoots it in a straight line until it hits the hero, reaches a breakable cell or leaves the
 * screen. Three static lists, shared by every instance, track which ring cells are free, so two
 * waiting cards do not share a cell while any free cell remains. Init claims a cell, picking a
 * random free one if the configured cell is taken. The cell is released when the card starts
 * moving, or on destruction before that. After stopping, the card waits m_bombTime seconds, then
 * reports to FlyCardController and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyCardInLevel3 : FlyCardBase
{
    /// <summary>
    /// Every ring cell: each column at rows -1 and RowCount, and each row at columns -1 and
    /// ColCount, so 2 × (ColCount + RowCount) entries; filled once by the first Init.
    /// </summary>
    private static List<Vector2Int> s_allBornGrids = new List<Vector2Int>();
    /// <summary>
    /// Ring cells claimed by cards that have not yet started moving; s_validGrids holds the rest,
    /// and UsedGrid moves a cell from one list to the other so they stay disjoint.
    /// </summary>
    private static List<Vector2Int> s_usedGrids = new List<Vector2Int>();
    private static List<Vector2Int> s_validGrids = new List<Vector2Int>();
    public Sprite[] m_cardSprites;
    public SpriteRenderer m_render;
    public GameObject m_renderEffect;
    public GameObject m_effect;

    private Vector2Int m_bornGrid;
    private Direction m_direction;
    private Vector2 m_volume;
    /// <summary>
    /// Travel velocity; set to zero when the card stops, and ProcessEffect treats zero as the
    /// signal to run the bomb countdown.
    /// </summary>
    private Vector3 m_vecSpeed = Vector3.zero;

    private float m_delayTime = 1.0f;

    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float m_moveTime;
    private float m_moveTotalTime;

    public GameObject m_bombEffect;
    /// <summary>
    /// Seconds between the card stopping and its removal.
    /// </summary>
    private float m_bombTime = 1.0f;
    private bool m_breakBarrier;
    /// <summary>
    /// Centre of the first breakable cell in the card's path; stays Vector3.zero when none is
    /// found, which CheckBarrier reads as no barrier.
    /// </summary>
    private Vector3 m_barrierPos = Vector3.zero;
    /// <summary>
    /// Remaining distance to the barrier; stays float.MaxValue when there is none, so the barrier
    /// branch in ProcessEffect never fires.
    /// </summary>
    private float m_faceToBarrierLen = float.MaxValue;

    /// <summary>
    /// Declaration order matters: OnDestroy compares with S_Move to tell whether the card still
    /// holds its cell.
    /// </summary>
    private enum STATE
    {
        S_Comein,
        S_Delay,
        S_Move,
        S_End,
    }

    private STATE m_state;

    private void InitBornGrid()
    {
        // The count guard means only the first card fills the lists; s_validGrids starts as a copy
        // of every ring cell.
        if (s_allBornGrids.Count == 0)
        {
            for (int c = 0; c < Scene.ColCount; ++c)
            {
                s_allBornGrids.Add(new Vector2Int(c, -1));
                s_allBornGrids.Add(new Vector2Int(c, Scene.RowCount));
            }

            for (int r = 0; r < Scene.RowCount; ++r)
            {
                s_allBornGrids.Add(new Vector2Int(-1, r));
                s_allBornGrids.Add(new Vector2Int(Scene.ColCount, r));
            }

            s_validGrids.AddRange(s_allBornGrids);
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Frees the spawn cell when the card is destroyed before leaving S_Delay; a moving card has
    /// freed it already, and it may now be another card's.
    /// </summary>
    private void OnDestroy()
    {
        if (m_state < STATE.S_Move)
        {
            UsedGrid(false);
        }
    }

    private void Update()
    {
        if (m_state == STATE.S_Comein)
        {
            ProcessComein();
        }
        else if (m_state == STATE.S_Delay)
        {
            m_delayTime -= Time.deltaTime;
            if (m_delayTime <= 0)
            {
                // The cell is freed as soon as the card launches, so a new card can spawn there
                // while this one travels.
                UsedGrid(false);
                m_state = STATE.S_Move;
                // Runs after the card has reached its resting position, because the barrier
                // distance is measured from the current position.
                CheckBarrier();

                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3Flycard,
                    false, true);
            }
        }
        else if (m_state == STATE.S_Move)
        {
            ProcessEffect();
        }
        else if (m_state == STATE.S_End)
        {
            ObjectOver();
        }
    }

    private void ProcessComein()
    {
        m_moveTime += Time.deltaTime;

        // On arrival the depth is forced to CardLayer, which matters for downward cards that slid
        // in at depth 5.4.
        if (m_moveTime >= m_moveTotalTime)
        {
            m_state = STATE.S_Delay;
            m_moveTo.z = Scene.CardLayer;
            transform.position = m_moveTo;
            m_renderEffect.SetActive(true);
            return;
        }

        transform.position = Vector3.Lerp(m_moveFrom, m_moveTo, m_moveTime / m_moveTotalTime);
    }

    private void ProcessEffect()
    {
        if (m_vecSpeed != Vector3.zero)
        {
            Vector3 deltaPos = m_vecSpeed * Time.deltaTime;
            transform.position += deltaPos;
            // Distance travelled is subtracted each frame; when it reaches zero the card is
            // snapped to the barrier centre, undoing any overshoot within the frame.
            m_faceToBarrierLen -= deltaPos.magnitude;

            if (m_faceToBarrierLen <= 0)
            {
                BombEffect();
                transform.position = m_barrierPos;
                m_vecSpeed = Vector3.zero;
            }
            else if (CheckAttackHero())
            {
                // The hero is not checked on the frame the barrier is reached; OnHitHero both
                // damages the hero and shows the bomb at the hero.
                OnHitHero();
                m_vecSpeed = Vector3.zero;
            }

            // Leaving the screen by more than 100 pixels stops the card without a bomb effect; it
            // is still removed after m_bombTime.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            float boundary = 100;
            if (screenPos.x < -boundary || screenPos.x > Screen.width + boundary ||
                screenPos.y < -boundary || screenPos.y > Screen.height + boundary)
            {
                m_vecSpeed = Vector3.zero;
            }
        }
        else
        {
            // Runs once the card has stopped for any reason.
            m_bombTime -= Time.deltaTime;
            if (m_bombTime <= 0)
            {
                m_state = STATE.S_End;
            }
        }
    }

    private void CheckBarrier()
    {
        // Only cards configured to break barriers look ahead.
        if (!m_breakBarrier)
        {
            return;
        }

        // Indexed by the direction's integer value, like the tables in Init.
        Vector2Int[] offset = new Vector2Int[]
        {
            new Vector2Int(-1, 0), new Vector2Int(1, 0),
            new Vector2Int(0, -1), new Vector2Int(0, 1),
        };
        Vector2Int curPos = m_bornGrid;
        List<Vector2Int> canBreakGrids = SkillTool.GetAllCanBreakGrid();
        // Steps one cell at a time from the born cell and stops at the first cell in SkillTool's
        // breakable list, or once a coordinate leaves 0..ColCount or 0..RowCount; from (-1, 2)
        // with step (1, 0) it checks (0, 2), (1, 2) and so on.
        while (true)
        {
            curPos += offset[(int)m_direction];
            if (canBreakGrids.Contains(curPos))
            {
                m_barrierPos = Scene.GetGridCenterPos(curPos, Scene.CardLayer);
                break;
            }

            if (curPos.x < 0 || curPos.x > Scene.ColCount
                || curPos.y < 0 || curPos.y > Scene.RowCount)
            {
                break;
            }
        }

        if (m_barrierPos != Vector3.zero)
        {
            m_faceToBarrierLen = (m_barrierPos - transform.position).magnitude;
        }
    }

    private void CheckBornGrid()
    {
        // The configured cell is kept when no other card holds it.
        if (!s_usedGrids.Contains(m_bornGrid))
        {
            return;
        }

        // Otherwise a random free ring cell is chosen, and its side sets the direction: column -1
        // gives RIGHT, column ColCount LEFT, row -1 DOWN, anything else UP. If no cell is free,
        // the taken cell is kept.
        if (s_validGrids.Count > 0)
        {
            m_bornGrid = s_validGrids[Random.Range(0, s_validGrids.Count)];
            if (m_bornGrid.x == -1)
            {
                m_direction = Direction.RIGHT;
            }
            else if (m_bornGrid.x == Scene.ColCount)
            {
                m_direction = Direction.LEFT;
            }
            else if (m_bornGrid.y == -1)
            {
                m_direction = Direction.DOWN;
            }
            else
            {
                m_direction = Direction.UP;
            }
        }
    }

    private void UsedGrid(bool used)
    {
        // true claims m_bornGrid and false returns it; the Contains checks make repeated calls
        // leave a single entry.
        if (used)
        {
            if (!s_usedGrids.Contains(m_bornGrid))
            {
                s_usedGrids.Add(m_bornGrid);
            }

            if (s_validGrids.Contains(m_bornGrid))
            {
                s_validGrids.Remove(m_bornGrid);
            }
        }
        else
        {
            if (!s_validGrids.Contains(m_bornGrid))
            {
                s_validGrids.Add(m_bornGrid);
            }

            if (s_usedGrids.Contains(m_bornGrid))
            {
                s_usedGrids.Remove(m_bornGrid);
            }
        }
    }

    public override void Init(FlyCardConfig config)
    {
        base.Init(config);

        InitBornGrid();

        m_volume = config.m_volume;
        m_bornGrid = config.GetBornGrid();

        m_direction = config.m_curDirection;

        // Must run before UsedGrid(true), or the card would find its own claim and always pick
        // another cell.
        CheckBornGrid();
        UsedGrid(true);

        // The sprite, start offset, speed sign and effect rotation all use the direction, which
        // CheckBornGrid may have changed from the config.
        m_render.sprite = m_cardSprites[(int)m_direction];
        m_render.gameObject.SetActive(false);
        m_breakBarrier = config.m_breakBarrier;

        // Start points lie 5 units sideways, or 5 or 10 units below the resting cell, chosen by
        // direction.
        Vector3[] offset = new Vector3[]
        {
            new Vector3(5, 0, 0), new Vector3(-5, 0, 0),
            new Vector3(0, -10, 0), new Vector3(0, -5, 0),
        };

        float moveToLayer = m_direction == Direction.DOWN ? 5.4f : Scene.CardLayer;
        m_moveTo = Scene.GetGridCenterPos(m_bornGrid, moveToLayer);
        m_moveFrom = m_moveTo + offset[(int)m_direction];
        m_moveTime = 0;
        // The slide-in speed is fixed at 8 units/s: a 5-unit offset takes 0.625 s and the 10-unit
        // one 1.25 s.
        m_moveTotalTime = (m_moveTo - m_moveFrom).magnitude / 8.0f;
        transform.position = m_moveFrom;

        m_render.gameObject.SetActive(true);
        m_renderEffect.SetActive(false);

        // GridWidth 1, config speed 4 and factor 1 give 4 units/s; LEFT and DOWN negate it.
        float speed = Scene.GridWidth * config.m_speed * AttackBulletManager.Instance()
            .FrozenFlyObjFactor();

        if (m_direction == Direction.LEFT || m_direction == Direction.DOWN)
        {
            speed = -speed;
        }

        // The velocity lies along one axis: x for LEFT and RIGHT, y otherwise.
        float vx = (m_direction == Direction.LEFT || m_direction == Direction.RIGHT) ?
            speed : 0;
        float vy = vx == 0 ? speed : 0;
        m_vecSpeed = new Vector3(vx, vy, 0);

        float[] bornRotation = new float[]
        {
            270, 90, 180, 0,
        };
        m_effect.transform.localEulerAngles = new Vector3(0, 0,
                    bornRotation[(int)m_direction]);
    }

    private bool CheckAttackHero()
    {
        return SkillTool.CheckSkillHitHero(transform.position, m_volume,
                m_skillCfg.m_skillType);
    }

    private void OnHitHero()
    {
        Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        BombEffect();
        // The bomb is placed at the hero, offset by -0.1 in z.
        m_bombEffect.transform.position = Hero.Instance.gameObject.transform.position
            + new Vector3(0, 0, -0.1f);
    }

    private void BombEffect()
    {
        m_bombEffect.SetActive(true);
        m_render.gameObject.SetActive(false);
    }

    private void ObjectOver()
    {
        FlyCardController.Instance.OnCardLifeEnd(this);
        Destroy(gameObject);
    }
}
