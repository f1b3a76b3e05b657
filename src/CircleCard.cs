/*
 * Moves one boss card along a curve from the boss to a grid cell, sweeps it in a straight line
 * past the board edge and back, then retraces the curve to the boss and destroys it. Init builds
 * the sweep endpoints and the curve before the first Update. Update runs the handler for the
 * current state from the table filled in Start. Hero damage is checked only during the two sweeps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CircleCard : MonoBehaviour
{
    public LineRenderer m_bezierLine;

    List<Vector3> m_bezierPath = new List<Vector3>();
    /// <summary>
    /// Every State value has an entry here; a state without one would throw on lookup in Update.
    /// </summary>
    Dictionary<State, Action> m_stateFunc = new Dictionary<State, Action>();
    State m_state;
    float m_stateTime;

    Vector3 m_AttackFrom;
    Vector3 m_AttackTo;
    float m_attckTime;
    Direction m_direction;
    Vector2 m_volume;
    float m_comeOutSpeed;

    int m_curentNode;
    SkillBaseConfig m_skillCfg;

    void Start()
    {
        m_stateFunc.Add(State.S_Start, ProcessStart);
        m_stateFunc.Add(State.S_Come, ProcessCome);
        m_stateFunc.Add(State.S_FlyStep1, ProcessFlyStep1);
        m_stateFunc.Add(State.S_FlyStep2, ProcessFlyStep2);
        m_stateFunc.Add(State.S_Out, ProcessOut);
        m_stateFunc.Add(State.S_End, ProcessEnd);
    }

    void Update()
    {
        m_stateTime += Time.deltaTime;
        m_stateFunc[m_state]();
    }

    public virtual void Init(CircleCardConfig config)
    {
        m_skillCfg = config;
        Vector2Int bornGrid = config.GetBornGrid();
        m_direction = config.m_curDirection;
        m_volume = config.m_volume;
        m_comeOutSpeed = config.m_bezierSpeed;
        // Indexed by the direction's integer value; each entry spans the board plus one cell along
        // one axis.
        Vector3[] OffSets =
        {
            new Vector3(-Scene.GridWidth * (Scene.ColCount + 1), 0f, 0f),
            new Vector3(Scene.GridWidth * (Scene.ColCount + 1), 0f, 0f),
            new Vector3(0f, Scene.GridHeight * (Scene.RowCount + 1), 0f),
            new Vector3(0f, -Scene.GridHeight * (Scene.RowCount + 1), 0f),
        };

        m_AttackFrom = Scene.GetGridCenterPos(bornGrid, Scene.CircleCardLayer);
        m_AttackTo = m_AttackFrom + OffSets[(int)m_direction];
        // Seconds per sweep: with GridWidth 1 and ColCount 8 the sweep is 9 units, so an m_speed
        // of 3 gives 3 seconds.
        m_attckTime = (m_AttackTo - m_AttackFrom).magnitude / config.m_speed;

        CreateBezierPath(bornGrid);
    }

    void CreateBezierPath(Vector2Int bornGrid)
    {
        Vector3 start = Boss.Instance.GetTargetPos();
        start.z = Scene.CircleCardLayer;

        Vector3 end = Scene.GetGridCenterPos(bornGrid, Scene.CircleCardLayer);
        Vector3 dst = end - start;
        float len = dst.magnitude;
        dst.Normalize();
        // Control points sit at a quarter, half and three quarters of the way from the boss to the
        // cell; the branches below push them sideways.
        Vector3 first = start + dst * len / 4f;
        Vector3 second = start + dst * len * 1f / 2;
        Vector3 third = start + dst * len * 3f / 4;

        // Columns below 4 bend the curve to the left, the others to the right.
        Vector3 offset = bornGrid.x < 4 ? Vector3.left : Vector3.right;
        if (bornGrid.y <= -1)
        {
            // The bend grows away from 3.5: column 0 gives ceil(3.5) = 4, and column 3 gives 1.
            int dstant = (int)Mathf.Ceil(Mathf.Abs(bornGrid.x - 3.5f));
            first += offset * dstant * 0.2f * Scene.GridWidth;
            second += offset * dstant * 0.4f * Scene.GridWidth;
            third += offset * dstant * 0.1f * Scene.GridWidth;
        }
        else if (bornGrid.y < Scene.RowCount)
        {
            // Rows 0 and 1 bend as 1.5, and rows 4 and up bend as 3.5.
            float ylen = Mathf.Clamp(bornGrid.y, 1.5f, 3.5f);
            first += offset * ylen * 1f * Scene.GridWidth;
            second += offset * ylen * 2.5f * Scene.GridWidth;
            third += offset * ylen * 1.2f * Scene.GridWidth;
        }
        else
        {
            float ylen = Mathf.Clamp(bornGrid.y, 1.5f, 3.5f);
            first += offset * ylen * 1f * Scene.GridWidth;
            second += offset * ylen * 3f * Scene.GridWidth;
            third += offset * ylen * 1.2f * Scene.GridWidth;

            // The curve ends at a corner cell outside the board, column -1 or ColCount in row
            // RowCount.
            int edgeX = bornGrid.x < 4 ? -1 : Scene.ColCount;
            end = Scene.GetGridCenterPos(new Vector2Int(edgeX, Scene.RowCount), Scene.CircleCardLayer);
        }

        Vector3[] path = new Vector3[5] { start, first, second, third, end };
        Vector3[] points = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutCubic), path, 15).ToArray();
        foreach (Vector3 pos in points)
        {
            m_bezierPath.Add(pos);
        }

        // Appending the real cell adds a straight final leg from that corner.
        if (bornGrid.y >= Scene.RowCount)
        {
            end = Scene.GetGridCenterPos(bornGrid, Scene.CircleCardLayer);
            m_bezierPath.Add(end);
        }
        
        transform.position = m_bezierPath[0];
        m_bezierLine.numCornerVertices = m_bezierPath.Count;
        m_bezierLine.positionCount = m_bezierPath.Count;
        m_bezierLine.SetPositions(m_bezierPath.ToArray());
    }

    void ChangeState(State state)
    {
        m_state = state;
        m_stateTime = 0f;

        // Reversing the shared path and rewinding the cursor make ProcessOut walk the same curve
        // back to the boss.
        if (m_state == State.S_Out)
        {
            m_curentNode = 0;
            m_bezierPath.Reverse();
        }
    }

    void ProcessStart()
    {
        transform.position = m_bezierPath[0];
        ChangeState(State.S_Come);
    }

    void ProcessCome()
    {
        float dist = Time.deltaTime * m_comeOutSpeed;
        bool over = WalkPath(dist);
        if (over)
        {
            ChangeState(State.S_FlyStep1);
        }
    }

    void ProcessFlyStep1()
    {
        // Lerp clamps its factor at 1, so a frame that overshoots lands exactly on m_AttackTo.
        transform.position = Vector3.Lerp(m_AttackFrom, m_AttackTo, m_stateTime / m_attckTime);
        if (m_stateTime >= m_attckTime)
        {
            ChangeState(State.S_FlyStep2);
        }

        // This runs on the switching frame too, whereas ProcessFlyStep2 skips its last frame; each
        // frame that passes the overlap test calls DeltaHP(-1).
        CheckHitHero();
    }

    void ProcessFlyStep2()
    {
        transform.position = Vector3.Lerp(m_AttackTo, m_AttackFrom, m_stateTime / m_attckTime);
        if (m_stateTime >= m_attckTime)
        {
            ChangeState(State.S_Out);
        }
        else
        {
            CheckHitHero();
        }
    }

    void ProcessOut()
    {
        float dist = Time.deltaTime * m_comeOutSpeed;
        bool over = WalkPath(dist);
        if (over)
        {
            ChangeState(State.S_End);
        }
    }

    void ProcessEnd()
    {
        // The card deregisters before destroying itself, so a later Clear will not destroy it
        // again.
        CircleCardController.Instance.OnCardLifeEnd(this);
        Destroy(this.gameObject);
    }

    void CheckHitHero()
    {
        if (SkillTool.CheckSkillHitHero(transform.position, m_volume, m_skillCfg.m_skillType))
        {
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        }
    }

    bool WalkPath(float dist)
    {
        // Spends dist point by point and carries the leftover forward: with 1.0 to spend and the
        // next point 0.4 away, it snaps there and moves 0.6 toward the following point. Returns
        // true only when the last point was reached with distance left over, and false when dist
        // runs out first.
        while (dist > 0)
        {
            if (m_curentNode >= m_bezierPath.Count)
            {
                return true;
            }

            Vector3 endPos = m_bezierPath[m_curentNode];
            Vector3 dstant = endPos - transform.position;
            if (dstant.magnitude < dist)
            {
                dist -= dstant.magnitude;
                transform.position = endPos;
                ++m_curentNode;
            }
            else
            {
                dstant.Normalize();
                transform.position += dstant * dist;
                dist = 0;
            }
        }
        return false;
    }

    private enum State
    {
        S_Start,
        S_Come,
        S_FlyStep1,
        S_FlyStep2,
        S_Out,
        S_End
    }
}
