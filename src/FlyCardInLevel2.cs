/*
 * Drives a card that appears on a grid cell, sweeps across the board in one direction and then
 * falls off screen. Init sets the start cell, the rotations, the sweep end point and the speed.
 * Update then runs a fixed sequence: a 2-second delay, an entry animation, a linear sweep that
 * damages the hero on contact, and a gravity drop. The entry animation's "over" callback,
 * registered in Start, is what starts the sweep. The card ends when it hits the hero or is more
 * than 100 pixels off screen, reporting to FlyCardController before destroying itself.
 */
using UnityEngine;

public class FlyCardInLevel2 : FlyCardBase
{
    public SpineHelper m_cardSpine;
    private Direction m_direction;
    private Vector2 m_volume;
    private string m_moveAni;
    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float m_moveTime;
    private float m_moveTotalTime;
    private Vector3 m_vecDropSpeed = Vector3.zero;
    /// <summary>
    /// Added to the drop velocity over time: in S_MoveDrop the velocity is m_vecDropSpeed +
    /// m_moveTime × GSPEED, so after 1 s of falling it is (0, -speed - 9.8, 0).
    /// </summary>
    private Vector3 GSPEED = new Vector3(0, -9.8f, 0);

    /// <summary>
    /// Seconds the card stays hidden before the entry animation starts; counted down only in
    /// S_Delay.
    /// </summary>
    private float m_delayTime = 2.0f;
    private STATE m_state;

    public GameObject m_smokeEffect;
    public GameObject m_smokeBindObj;

    private enum STATE
    {
        S_Delay,
        S_ComeIn,
        S_Move,
        S_MoveDrop,
    }

    private void Start()
    {
        m_cardSpine.AddAniCallBack(OnAniCallBack);
    }

    /// <summary>
    /// Moves the spine 3000 units aside for one wait of 1/60 s, then puts it back at its parent's
    /// origin; started at the moment the spine is first shown.
    /// </summary>
    System.Collections.IEnumerator FixArtBug()
    {
        m_cardSpine.transform.localPosition = new Vector3(3000, 3000, 0);
        yield return new WaitForSeconds(1.0f / 60.0f);
        m_cardSpine.transform.localPosition = new Vector3(0, 0, 0);
    }

    private void Update()
    {
        // S_ComeIn has no branch here; the card stays in it until OnAniCallBack receives the
        // "over" event.
        if (m_state == STATE.S_Delay)
        {
            m_delayTime -= Time.deltaTime;
            if (m_delayTime <= 0)
            {
                StartCoroutine(FixArtBug());
                m_cardSpine.gameObject.SetActive(true);
                m_smokeEffect.SetActive(true);
                m_state = STATE.S_ComeIn;
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FlycardDown, false);
            }
        }
        else if (m_state == STATE.S_Move)
        {
            m_moveTime += Time.deltaTime;
            // Lerp clamps its fraction to 1, so once m_moveTime passes m_moveTotalTime the card
            // rests exactly on m_moveTo; a 12-unit sweep at speed 3 takes 4 s and is one third
            // done after about 1.33 s.
            transform.position = Vector3.Lerp(m_moveFrom, m_moveTo, m_moveTime / m_moveTotalTime);
            // The hero is checked only during the sweep; the drop phase never deals damage.
            if (CheckAttackHero())
            {
                OnHitHero();

                m_cardSpine.gameObject.SetActive(false);
                m_smokeEffect.SetActive(false);
                // Destroy takes effect at the end of the frame, so the rest of this Update,
                // including the smoke repositioning, still runs.
                EndLife();
            }
            if (m_moveTime >= m_moveTotalTime)
            {
                // Resetting the timer makes it count time since the drop began, which the gravity
                // term depends on.
                m_moveTime = 0;
                m_state = STATE.S_MoveDrop;
                m_smokeEffect.transform.localEulerAngles = new Vector3(-180, 0, -90);
                if (m_direction == Direction.UP)
                {
                    transform.position = new Vector3(transform.position.x,
                        transform.position.y, Scene.GridLayer + 0.5f);
                }
            }
        }
        else if (m_state == STATE.S_MoveDrop)
        {
            m_moveTime += Time.deltaTime;
            // Velocity grows linearly with m_moveTime, so the card starts falling at the sweep
            // speed and gains 9.8 units/s each second.
            transform.position += (m_vecDropSpeed + m_moveTime * GSPEED)
                * Time.deltaTime;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
            float boundary = 100;
            // The 100-pixel margin lets the card leave the visible area completely before it is
            // removed.
            if (screenPos.x < -boundary || screenPos.x > Screen.width + boundary ||
                screenPos.y < -boundary || screenPos.y > Screen.height + boundary)
            {
                EndLife();
            }
        }

        // Runs in every state so the smoke stays on its bind object, offset by -0.1 in z.
        m_smokeEffect.transform.position = m_smokeBindObj.transform.position
            + new Vector3(0, 0, -0.1f);
    }

    private void EndLife()
    {
        FlyCardController.Instance.OnCardLifeEnd(this);
        Destroy(gameObject);
    }

    private void OnAniCallBack(string name)
    {
        // Only the "over" event is acted on; it switches to the move animation chosen in Init,
        // flipping it for rightward cards and turning it 180° for upward ones.
        if (name == "over")
        {
            m_state = STATE.S_Move;
            m_cardSpine.PlayAni(m_moveAni);
            if (m_direction == Direction.RIGHT)
            {
                m_cardSpine.FlipX = true;
            }

            if (m_direction == Direction.UP)
            {
                m_cardSpine.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
        }
    }

    public override void Init(FlyCardConfig config)
    {
        base.Init(config);
        m_volume = config.m_volume;
        Vector2Int bornpos = config.GetBornGrid();

        m_direction = config.m_curDirection;

        m_moveAni = (m_direction == Direction.LEFT || m_direction == Direction.RIGHT) ? "horizontal" : "vertical";

        transform.position = Scene.GetGridCenterPos(bornpos, Scene.CardLayer);

        // These tables are indexed by the direction's integer value, so their order must follow
        // the Direction enum.
        float[] bornRotation = new float[]
       {
            -90, 90, 180, 0,
       };

        m_cardSpine.transform.localEulerAngles = new Vector3(0, 0, bornRotation[(int)m_direction]);

        // The sweep target lies ColCount + 1.5 cells sideways or RowCount + 1 cells vertically
        // from the born cell; with ColCount 8, born cell (-1, 3) and table entry 1 the destination
        // is (8.5, 3).
        Vector2[] moveOffset = new Vector2[]
        {
            new Vector2(-(Scene.ColCount + 1.5f), 0), new Vector2(Scene.ColCount + 1.5f, 0),
            new Vector2(0, -(Scene.RowCount + 1)), new Vector2(0, (Scene.RowCount + 1)),
        };

        Vector2 destGrid = (Vector2)bornpos + moveOffset[(int)m_direction];

        // World units per second: GridWidth × config speed × the frozen factor, read once here;
        // GridWidth 1, speed 3 and factor 1 give 3.
        float speed = Scene.GridWidth * config.m_speed * AttackBulletManager.Instance()
            .FrozenFlyObjFactor();

        Vector3 dest = Scene.GetGridWorldPos(destGrid, Scene.CardLayer);
        m_moveTotalTime = (dest - transform.position).magnitude / speed;
        m_moveFrom = transform.position;
        m_moveTo = dest;

        // The drop starts downward at the sweep speed, whatever the sweep direction was.
        m_vecDropSpeed = new Vector3(0, -speed, 0);

        // The array is reused for the smoke effect's own z rotations, indexed the same way.
        bornRotation = new float[]
        {
            0, 180, 90, -90,
        };

        m_smokeEffect.transform.localEulerAngles = new Vector3(
                    -180, 0, bornRotation[(int)m_direction]);
    }

    private bool CheckAttackHero()
    {
        return SkillTool.CheckSkillHitHero(transform.position, m_volume,
                m_skillCfg.m_skillType);
    }

    private void OnHitHero()
    {
        Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
    }
}
