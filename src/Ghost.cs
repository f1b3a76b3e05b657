/*
 * A ghost summoned by the boss. It glides from the boss target point to a random cell on the top
 * row of a grid-cell rectangle, shrinking as it goes. It then bounces around the inside of that
 * rectangle for m_life seconds and hurts the hero on contact. Finally it plays its Spine death
 * animation, sinks and destroys itself. Update runs one handler per frame from m_stateFunc, chosen
 * by m_state. GhostController calls Init right after instantiating the ghost, so the path and
 * timing are ready before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Ghost : MonoBehaviour
{
    private enum STATE
    {
        S_Start,
        S_Come,
        S_Walk,
        S_SpineAni,
        S_Out,
        S_End,
    }

    public Transform m_particleRoot;
    public SpineHelper m_spine;
    public GameObject m_headFire;
    public GameObject m_spineNode;
    public RayGhost[] m_rays;
    public GameObject m_ray2;

    private STATE m_state;
    private float m_stateTime;
    private bool m_openRay = false;

    /// <summary>
    /// Maps each state to its per-frame handler; Start fills it, and Update indexes it directly, so
    /// every STATE value needs an entry.
    /// </summary>
    private Dictionary<STATE, Action> m_stateFunc = new Dictionary<STATE, Action>();
    private float m_life;
    private float m_speed;
    private Vector2 m_volume;
    private float m_comeSpeed = 8.0f;
    private float m_comeTime;
    private Vector3 m_bornFromPos;
    private Vector3 m_bornPos;

    /// <summary>
    /// Edge of the bounce rectangle hit last; NextWalkDir skips it, because a ray starting on that
    /// edge would meet it again at its own start point.
    /// </summary>
    private Direction m_lastEdge = Direction.RANDOM;
    /// <summary>
    /// Current travel direction, which NextWalkDir uses to cast the ray that finds the next edge; a
    /// zero vector means the ghost has stopped moving.
    /// </summary>
    private Vector3 m_direct;
    /// <summary>
    /// Direction to take after reaching m_dest, stored by NextWalkDir ahead of time.
    /// </summary>
    private Vector3 m_nextDirect;

    /// <summary>
    /// Point on the rectangle edge the ghost is walking toward.
    /// </summary>
    private Vector3 m_dest;

    void Start()
    {
        m_stateFunc.Add(STATE.S_Start, this.ProcessStart);
        m_stateFunc.Add(STATE.S_Come, this.ProcessCome);
        m_stateFunc.Add(STATE.S_Walk, this.ProcessWalk);
        m_stateFunc.Add(STATE.S_SpineAni, this.ProcessSpineAni);
        m_stateFunc.Add(STATE.S_Out, this.ProcessOut);
        m_stateFunc.Add(STATE.S_End, this.ProcessEnd);
    }
    void OnDestroy()
    {
        this.CloseVoiceEffect();
    }
    void Update()
    {
        // Each handler reads m_stateTime as time spent in the current state; ChangeState resets it
        // to zero.
        m_stateTime += Time.deltaTime;
        m_stateFunc[m_state]();
    }

    private SkillBaseConfig m_skillCfg;
    public void Init(GhostConfig config)
    {
        m_skillCfg = config;

        m_life = config.m_life;
        m_speed = config.m_speed;
        m_volume = config.m_volume;
        m_openRay = config.m_ray;

        // Speed 0 keeps the Spine animation frozen until ProcessWalk restarts it when the ghost's
        // life runs out.
        m_spine.SetSpeed(0.0f);
        m_spine.AddAniCallBack(AniCallBack);

        this.RandomInitPos();
    }
    private void AniCallBack(string name)
    {
        this.ChangeState(STATE.S_Out);
    }
    private void ChangeState(STATE state)
    {
        m_state = state;
        m_stateTime = 0.0f;
    }
    private void ProcessStart()
    {
        this.ChangeState(STATE.S_Come);
    }
    private void ProcessCome()
    {
        // Vector3.Lerp clamps t to 0..1, so the ghost stays on m_bornPos once m_stateTime passes
        // m_comeTime.
        float speedFactor = m_stateTime / m_comeTime;
        this.gameObject.transform.position = Vector3.Lerp(m_bornFromPos, m_bornPos, speedFactor);
        {
            // The factor of 2.5 makes the shrink finish early: with m_comeTime = 2 s, the scale
            // reaches 0.3 at 0.8 s and then holds.
            Vector3 lerpScale = Vector3.Lerp(Vector3.one, new Vector3(0.3f, 0.3f, 0.3f), speedFactor * 2.5f);
            m_spineNode.transform.localScale = lerpScale;

            m_particleRoot.localScale = lerpScale;
            for (int i = 0; i < m_particleRoot.childCount; ++i)
            {
                m_particleRoot.GetChild(i).localScale = lerpScale;
            }
        }

        if (m_stateTime >= m_comeTime)
        {
            // Casts the ray from the boss point along the approach direction m_direct. Its first
            // edge hit sets m_dest and m_nextDirect for the walk.
            this.NextWalkDir(m_bornFromPos, false);
            this.ChangeState(STATE.S_Walk);
            if(m_openRay)
            {
                m_ray2.SetActive(true); 
            }
        }
    }
    private void ProcessWalk()
    {
        if (m_stateTime >= m_life)
        {
            m_spine.SetSpeed(1.0f);
            m_headFire.SetActive(false);
            this.ChangeState(STATE.S_SpineAni);
            this.CloseVoiceEffect();
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4GhostDeadth);
            if(m_openRay)
            {
                m_ray2.SetActive(false);
            }
            return;
        }
        // Distance for this frame, scaled by the global frozen factor so freezing effects also
        // slow the ghost.
        float walkDist = m_speed * Time.deltaTime * AttackBulletManager.Instance().FrozenFlyObjFactor();
        if (m_direct == Vector3.zero)
        {
            return;
        }
        // Spends the frame's distance across as many edges as it reaches. Leftover distance after
        // each arrival carries into the next leg, so fast ghosts don't pause at walls.
        while (true)
        {
            float leftDist;
            if (this.Walk(walkDist, m_dest, out leftDist))
            {
                break;
            }
            walkDist = leftDist;
            m_direct = m_nextDirect;
            this.NextWalkDir(m_dest, true);
            // NextWalkDir found no edge, so the ghost stops and stays put until its life ends.
            if (m_direct == Vector3.zero) break;
        }
        // Checked every frame of walking, so the hero loses 1 HP per frame of overlap.
        if(SkillTool.CheckSkillHitHero(transform.position, m_volume, m_skillCfg.m_skillType))
        {
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        }

        if(m_openRay)
        {
            for(int i = 0; i < m_rays.Length; ++i)
            {
                m_rays[i].Process2(transform.position, Time.deltaTime);
            }
        }
    }
    private void ProcessSpineAni()
    {
    
    }
    private void ProcessOut()
    {
        // Sinks at m_comeSpeed (8 units/s) for just over one second before removal.
        transform.position += Vector3.down * Time.deltaTime * m_comeSpeed;
        if(m_stateTime > 1.0f)
        {
            this.ChangeState(STATE.S_End);
        }
    }
    private void ProcessEnd()
    {
        // The controller is told first, so it drops the ghost from its list before the GameObject
        // is destroyed.
        GhostController.Instance.OnGhostLifeEnd(this);
        Destroy(this.gameObject);
    }

    private void RandomInitPos()
    {
        var srcPos = Boss.Instance.GetTargetPos();
        srcPos.z = Scene.GhostLayer;
        transform.position = srcPos;
        m_bornFromPos = srcPos;

        List<Vector2Int> poss = new List<Vector2Int>();
        // With the ray on, the spawn row and the bounce rectangle move one cell inward.
        int leftOffset = m_openRay ? 1 : 0;
        poss.Add(new Vector2Int(1, 0+leftOffset));
        poss.Add(new Vector2Int(2, 0+leftOffset));
        poss.Add(new Vector2Int(5, 0+leftOffset));
        poss.Add(new Vector2Int(6, 0+leftOffset));
        // Without the ray, the two outer columns 0 and 7 also become spawn cells, giving six
        // choices instead of four.
        if(m_openRay == false)
        {
            poss.Add(new Vector2Int(0, 0));
            poss.Add(new Vector2Int(7, 0));
        }
       
        Vector2Int pos = new Vector2Int(1,1);
        if (poss.Count > 0)
        {
            pos = poss[UnityEngine.Random.Range(0, poss.Count)];
        }
        m_bornPos = Scene.GetGridCenterPos(pos, Scene.GhostLayer);
        // Travel time at 8 units/s. For example, a 12-unit distance gives 1.5 s.
        m_comeTime = (m_bornPos - m_bornFromPos).magnitude / m_comeSpeed;
        m_direct = (m_bornPos - m_bornFromPos).normalized;
    }

    private void NextWalkDir(Vector3 srcPos, bool normal)
    {
        int leftOffset = 0;
        if(m_openRay == true)
        {
            leftOffset = 1;
        }
        // Rectangle corners are grid-cell centres, inset by leftOffset cells. The range checks
        // below assume leftTop has the larger y and rightBottom the larger x.
        var leftTopPos = Scene.GetGridCenterPos(new Vector2Int(leftOffset, leftOffset), Scene.GhostLayer);
        var leftBottomPos = Scene.GetGridCenterPos(new Vector2Int(leftOffset, Scene.RowCount - 1 - leftOffset), Scene.GhostLayer);
        var rightBottomPos = Scene.GetGridCenterPos(new Vector2Int(Scene.ColCount - 1 - leftOffset, Scene.RowCount - 1 - leftOffset), Scene.GhostLayer);
        var rightTopPos = Scene.GetGridCenterPos(new Vector2Int(Scene.ColCount - 1 - leftOffset, leftOffset), Scene.GhostLayer);

        Vector3 interPos;
        Direction edge = Direction.RANDOM;
        // Edges are tried in the order LEFT, DOWN, RIGHT, UP. The first one whose plane the ray
        // crosses inside the segment, and that isn't m_lastEdge, wins, and interPos keeps that hit
        // point.
        if (Math3d.LinePlaneIntersection(out interPos,  srcPos, m_direct, Vector3.right, leftTopPos)
            && leftBottomPos.y <= interPos.y && interPos.y <= leftTopPos.y
            && m_lastEdge != Direction.LEFT)
        {
            edge = Direction.LEFT;
        }

        if (edge == Direction.RANDOM && Math3d.LinePlaneIntersection(out interPos,  srcPos, m_direct, Vector3.up, leftBottomPos)
            && leftBottomPos.x <= interPos.x && interPos.x <= rightBottomPos.x
            && m_lastEdge != Direction.DOWN)
        {
            edge = Direction.DOWN;
        }

        if (edge == Direction.RANDOM && Math3d.LinePlaneIntersection(out interPos, srcPos, m_direct, Vector3.left, rightBottomPos)
            && rightBottomPos.y <= interPos.y && interPos.y <= rightTopPos.y
            && m_lastEdge != Direction.RIGHT)
        {
            edge = Direction.RIGHT;
        }

        if (edge == Direction.RANDOM && Math3d.LinePlaneIntersection(out interPos, srcPos, m_direct, Vector3.up, rightTopPos)
            && leftTopPos.x <= interPos.x && interPos.x <= rightTopPos.x
            && m_lastEdge != Direction.UP)
        {
            edge = Direction.UP;
        }

        if (edge == Direction.RANDOM)
        {
            Debug.LogError("死机啦");
            m_nextDirect = Vector3.zero;
            return;
        }

        m_lastEdge = edge;

        // Converts m_direct to whole degrees clockwise from up in 0..359. (1,0) gives 90, (0,-1)
        // gives -180+360 = 180, and (-1,-1) gives atan(-1) = -45, then -180+45 = -135, then 225.
        int angle;
        if (m_direct.y == 0)
        {
            angle = (m_direct.x > 0) ? 90 : 270;
        }
        else
        {
            angle = (int)(Math.Atan(m_direct.x / Mathf.Abs(m_direct.y)) * 180 / Math.PI);
            if (m_direct.y < 0)
            {
                angle = (m_direct.x > 0) ? 180 - angle : -180 - angle;
            }
        }
        if (angle < 0) angle += 360;

        int mutantRange = 45;
        int randRange = 22;
        bool hitCorner = false;
        // Within 0.1 of a corner, a fixed exit angle 22° off an axis is chosen instead of a mirror
        // reflection. This keeps the ghost from sliding along an edge or getting stuck in the
        // corner.
        if ((interPos - leftTopPos).magnitude <= 0.1f)
        {
            if (angle >= 270 + mutantRange)
            {
                angle = 90 + randRange;
            }
            else
            {
                angle = 180 - randRange;
            }
            hitCorner = true;
        }
        if ((interPos - leftBottomPos).magnitude <= 0.1f)
        {
            if (angle >= 180 + mutantRange)
            {
                angle = randRange;
            }
            else
            {
                angle = 90 - randRange;
            }
            hitCorner = true;
        }
        if ((interPos - rightTopPos).magnitude <= 0.1f)
        {
            if (angle >= 0 + mutantRange)
            {
                angle = 180 + randRange;
            }
            else
            {
                angle = 270 - randRange;
            }
            hitCorner = true;
        }
        if ((interPos - rightBottomPos).magnitude <= 0.1f)
        {
            if (angle > 90 + mutantRange)
            {
                angle = 270 + randRange;
            }
            else
            {
                angle = 360 - randRange;
            }
            hitCorner = true;
        }

        if(!hitCorner)
        {
            // Mirrors the angle across the edge's normal. For DOWN, 135 (down-right) becomes 90-45
            // = 45 (up-right), and 225 becomes 360-45 = 315.
            if(edge == Direction.LEFT)
            {
                if (angle > 270)
                {
                    angle = 360 - angle;
                }
                else
                {
                    angle = 360 - angle;
                }
            }
            if (edge == Direction.DOWN)
            {
                if (angle > 180)
                {
                    angle = 360 - (angle - 180);
                }
                else
                {
                    angle = 90 - (angle - 90);
                }
            }
            if (edge == Direction.RIGHT)
            {
                if (angle > 90)
                {
                    angle = 360 - angle;
                }
                else
                {
                    angle = 270 + (90 - angle);
                }
            }
            if (edge == Direction.UP)
            {
                if (angle < 90)
                {
                    angle = 180 - angle;
                }
                else
                {
                    angle = 180 + (360 - angle);
                }
            }
        }

        // Rotating up about -z turns it clockwise by angle, which matches how the angle was
        // measured above: 90 gives (1,0,0).
        var rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, -1f));
        m_nextDirect = rotation * Vector3.up;
        m_dest = interPos;
    }

    private bool Walk(float dist, Vector3 dest, out float leftDist)
    {
        // Moves straight toward dest, ignoring m_direct.
        Vector3 distVec = dest - transform.position;
        // Reaching or passing dest snaps to it and returns false with the unused distance, which
        // tells ProcessWalk to pick the next leg.
        if (distVec.magnitude <= dist)
        {
            transform.position = dest;
            leftDist = dist - distVec.magnitude;
            return false;
        }

        distVec.Normalize();
        transform.position = transform.position + distVec * dist;
        leftDist = 0;
        return true;
    }

    private void CloseVoiceEffect()
    {

    }
}
