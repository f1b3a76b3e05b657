/*
 * Runs one fly-card boss attack. A boss spine slides in to the card's born cell, plays the
 * card-throwing animation, and slides back, while the card effect it releases flies in a straight
 * line. The animation callback launches the card. ProcessEffect then moves it and ends it when it
 * hits the hero, reaches a breakable barrier or leaves the screen. The object is destroyed only
 * once both the card effect and the boss's exit have finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyCard : FlyCardBase
{
    public GameObject m_cardPrefab;
    public GameObject m_bombEffect;
    private GameObject m_cardEffectObj;
    private Vector2Int m_bornGrid;

    private Direction m_direction;
    private Vector2 m_volume;
    private bool m_skillAction;
    private const string ANINAME = "flycard";
    private SpineHelper m_spine;
    private Vector3 m_bornPos;
    private Vector3 m_skillPos;
    private bool m_bossSpineOver;
    private BossAction m_bossAction;
    private float m_bossMoveTime;
    private bool m_hit;
    /// <summary>
    /// Card velocity in units per second, set in Init; it is zeroed once the card hits the hero or
    /// leaves the screen.
    /// </summary>
    private Vector3 m_vecSpeed = Vector3.zero;
    /// <summary>
    /// Rotation and spawn offset for each direction, indexed by the direction's integer value; both
    /// are filled in Start and read only from the animation callback, which comes after Start.
    /// </summary>
    float[] m_rotates = new float[4];
    Vector3[] m_effectOffsets = new Vector3[4];
    float m_bombTime = 1f;
    bool m_effectOver = false;
    Vector3 m_barrierPos = Vector3.zero;
    private bool m_breakBarrier;
    /// <summary>
    /// Remaining distance to the barrier; it stays at float.MaxValue, and so never triggers, when
    /// no barrier was found.
    /// </summary>
    private float m_faceToBarrierLen = float.MaxValue;
    private bool m_playVoice;

    enum BossAction
    {
        S_Go,
        S_ReleaseSkill,
        S_ComeOut,
    }

    // Use this for initialization
    void Start()
    {
        m_rotates[0] = 270f;
        m_rotates[1] = 90f;
        m_rotates[2] = 180f;
        m_rotates[3] = 0f;
        m_effectOffsets[0] = Vector3.zero;
        m_effectOffsets[1] = Vector3.zero;
        m_effectOffsets[2] = Vector3.zero;
        m_effectOffsets[3] = new Vector3(0f, 1.2f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        ProssBossAni();
        if (m_skillAction)
        {
            ProcessEffect();
        }
        if (m_effectOver && m_bossSpineOver)
        {
            ObjectOver();
        }
    }

    void ProssBossAni()
    {
        if (m_bossAction == BossAction.S_Go)
        {
            m_bossMoveTime += Time.deltaTime;
            // Example: halfway through BOSSMOVETIME, the spine is halfway between the born
            // position and the skill position.
            if (m_bossMoveTime >= SkillTool.BOSSMOVETIME)
            {
                m_spine.transform.position = m_skillPos;
                m_spine.PlayAni(ANINAME);
                m_bossMoveTime = 0f;
                m_bossAction = BossAction.S_ReleaseSkill;
            }
            else
            {
                m_spine.transform.position = Vector3.Lerp(m_bornPos, m_skillPos, m_bossMoveTime / SkillTool.BOSSMOVETIME);
            }
        }
        else if (m_bossAction == BossAction.S_ReleaseSkill)
        {
            // The release phase ends when the spine is no longer in the flycard animation state.
            if (!m_spine.IsStateName(ANINAME))
            {
                m_bossMoveTime = 0f;
                m_bossAction = BossAction.S_ComeOut;
            }
        }
        else
        {
            m_bossMoveTime += Time.deltaTime;
            if (m_bossMoveTime >= SkillTool.BOSSMOVETIME)
            {
                // Lerp clamps past the end, so after this the spine rests at m_bornPos.
                m_bossSpineOver = true;
            }
            m_spine.transform.position = Vector3.Lerp(m_skillPos, m_bornPos, m_bossMoveTime / SkillTool.BOSSMOVETIME);
        }
    }

    void ProcessEffect()
    {
        if (m_vecSpeed != Vector3.zero)
        {
            // The fire sound plays once, on the first moving frame.
            if (!m_playVoice)
            {
                m_playVoice = true;
                SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level1BossFire, false, false);
            }
            var offSet = m_vecSpeed * Time.deltaTime;
            m_cardEffectObj.transform.position += offSet;
            m_faceToBarrierLen -= offSet.magnitude;
            // The barrier check comes before the hero check, so a barrier reached in the same
            // frame wins; the card snaps to the barrier and the bomb plays there.
            if (m_faceToBarrierLen <= 0f)
            {
                var trans = m_bombEffect.transform;
                var pos = m_barrierPos;
                m_cardEffectObj.transform.position = pos;
                trans.position = pos;
                BombEffect();
                m_effectOver = true;
            }
            else if (CheckAttackHero())
            {
                OnHitHero();
                m_hit = true;
                m_vecSpeed = Vector3.zero;
            }

            // A card more than 100 pixels past any screen edge ends without exploding.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(m_cardEffectObj.transform.position);
            float offScreen = 100f;
            if (screenPos.x < -offScreen || screenPos.x > Screen.width + offScreen)
            {
                m_vecSpeed = Vector3.zero;
                m_effectOver = true;
            }
            else if (screenPos.y < -offScreen || screenPos.y > Screen.height + offScreen)
            {
                m_vecSpeed = Vector3.zero;
                m_effectOver = true;
            }
        }
        // After a hit, the bomb plays for m_bombTime seconds (1 s at the start) before the effect
        // counts as over.
        if (m_hit)
        {
            m_bombTime -= Time.deltaTime;
            if (m_bombTime <= 0f)
            {
                m_effectOver = true;
            }
        }
    }

    void OnAniCallBack(string name)
    {
        if (name == ANINAME)
        {
            m_skillAction = true;
            m_cardEffectObj.SetActive(true);
            // The card starts at the born cell centre plus its direction's offset and is turned to
            // face its direction.
            m_cardEffectObj.transform.position = Scene.GetGridCenterPos(m_bornGrid, Scene.CardLayer) + m_effectOffsets[(int)m_direction];
            m_cardEffectObj.transform.localEulerAngles = new Vector3(0f, 0f, m_rotates[(int)m_direction]);
            CheckBarrier();
        }
    }

    void CheckBarrier()
    {
        if (!m_breakBarrier)
        {
            return;
        }

        Vector2Int[] OffSets =
        {
            new Vector2Int(-1, 0),
            new Vector2Int(1, 0),
            new Vector2Int(0, -1),
            new Vector2Int(0, 1),
        };

        // Steps from the born cell one cell at a time in the flight direction until a breakable
        // cell is found or the step leaves columns 0..ColCount and rows 0..RowCount.
        var grid = m_bornGrid;
        List<Vector2Int> grids = SkillTool.GetAllCanBreakGrid();
        Vector2Int off = OffSets[(int)m_direction];
        do
        {
            grid = grid + off;
            if (grids.Contains(grid))
            {
                m_barrierPos = Scene.GetGridCenterPos(grid, Scene.CardLayer);
                break;
            }
        }
        while (grid.x >= 0 && grid.x <= Scene.ColCount && grid.y >= 0 && grid.y <= Scene.RowCount);

        // Vector3.zero marks that no barrier was found.
        if (m_barrierPos != Vector3.zero)
        {
            m_faceToBarrierLen = (m_barrierPos - m_cardEffectObj.transform.position).magnitude;
        }
    }

    public override void Init(FlyCardConfig config)
    {
        base.Init(config);

        m_cardEffectObj = GameObject.Instantiate(m_cardPrefab, transform);
        m_cardEffectObj.SetActive(false);
        m_volume = config.m_volume;

        m_bornGrid = config.GetBornGrid();
        m_direction = config.m_curDirection;
        m_breakBarrier = config.m_breakBarrier;

        // Example: GridWidth 1, m_speed 4 and a frozen factor of 1 flying LEFT give a velocity of
        // (-4, 0, 0); UP or DOWN put the speed on y instead.
        float moveSpeed = Scene.GridWidth * config.m_speed * AttackBulletManager.Instance().FrozenFlyObjFactor();
        if (m_direction == Direction.LEFT || m_direction == Direction.DOWN)
        {
            moveSpeed = -moveSpeed;
        }
        float speedX = m_direction == Direction.LEFT || m_direction == Direction.RIGHT ? moveSpeed : 0;
        float speedY = speedX == 0 ? moveSpeed : 0;
        m_vecSpeed = new Vector3(speedX, speedY, 0);

        m_spine = BossSkillActionCreater.Instance.CreateAction(m_bornGrid, transform, config.m_skillType);
        m_spine.AddAniCallBack(OnAniCallBack);
        // The spine is created at the skill position, and the come-in offset from SkillTool gives
        // the start position it slides in from.
        m_bornPos = m_spine.transform.position + SkillTool.GetBossComeInOffset(m_bornGrid);
        m_skillPos = m_spine.transform.position;
        m_spine.transform.position = m_bornPos;
    }

    bool CheckAttackHero()
    {
        if (m_hit)
        {
            return false;
        }
        // Only one hit counts for each card.
        return SkillTool.CheckSkillHitHero(m_cardEffectObj.transform.position, m_volume, m_skillCfg.m_skillType);
    }

    void OnHitHero()
    {
        Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        BombEffect();
        // The bomb is drawn at the hero's position, shifted by -0.1 on z.
        m_bombEffect.transform.position = Hero.Instance.gameObject.transform.position + new Vector3(0f, 0f, -.1f);
    }

    void BombEffect()
    {
        m_bombEffect.SetActive(true);
        m_cardEffectObj.SetActive(false);
    }

    void OnSkillOver()
    {
        m_effectOver = true;
    }

    void ObjectOver()
    {
        FlyCardController.Instance.OnCardLifeEnd(this);
        Destroy(this.gameObject);
    }
}
