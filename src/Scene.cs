/*
 * Holds static grid geometry and draw-depth values used across battle code. Start copies the
 * inspector row and column counts into RowCount and ColCount. InitSceneAttribute then measures the
 * cell size from the two marker objects named LeftTopGrid and RightBottomGrid. The conversion
 * methods map between (column, row) cells and world positions: columns grow to the right and rows
 * grow downward from the left-top marker's position.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{
    public static float HeroLayer;
    public static float BoxLayer;

    /// <summary>
    /// Depth values used as z coordinates for the various battle objects.
    /// </summary>
    public static float GridLayer = 5;
    public static float RewardGridLayer = 2;

    public static float CardLayer = -1;
    public static float RayLayer = -1;
    public static float FollowBulletLayer = -1;
    public static float FirewallLayer = -1;
    public static float StoneLayer = 1;
    public static float BulletLayer = -2.1f;
    public static float HookLayer = -1;
    public static float AttackBossEffectLayer = -3;
    public static float BombParticleLayer = -1;
    public static float BulletRandLayer = -1;
    public static float CircleCardLayer = -1;
    public static float RabbitBombLayer = -1;
    public static float GhostLayer = -1;

    public static float GridWidth;
    public static float GridHeight;

    public static float LeftEdge;
    public static float RightEdge;
    public static float TopEdge;
    public static float BottomEdge;

    public int m_maxRow;
    public int m_maxCol;

    /// <summary>
    /// Copied from m_maxRow and m_maxCol in Start. They stay 0 until that runs.
    /// </summary>
    public static int RowCount;
    public static int ColCount;

    private static Vector3 LeftTopPos;

    void Start()
    {
        RowCount = m_maxRow;
        ColCount = m_maxCol;
    }

    public static void InitSceneAttribute()
    {
        Transform leftTopGrid = GameObject.Find("LeftTopGrid").transform;
        Transform rightBottomGrid = GameObject.Find("RightBottomGrid").transform;
        LeftTopPos = leftTopGrid.position;
        // The markers sit on the first and last cell centres, so the span is divided by count
        // minus one. For example, markers 8 units apart with 5 columns give a width of 2.
        GridWidth = Mathf.Abs((rightBottomGrid.position.x - leftTopGrid.position.x) / (ColCount - 1));
        GridHeight = Mathf.Abs((rightBottomGrid.position.y - leftTopGrid.position.y) / (RowCount - 1));

        Vector3 leftTopCenter = GetGridCenterPos(new Vector2Int(0, 0), 0);
        Vector3 rightBottomCenter = GetGridCenterPos(new Vector2Int(ColCount, RowCount), 0);

        LeftEdge = leftTopCenter.x - GridWidth / 2;
        RightEdge = rightBottomCenter.x - GridWidth / 2;

        TopEdge = leftTopCenter.y + GridHeight / 2;
        BottomEdge = rightBottomCenter.y + GridHeight / 2;
    }

    public static Vector3 GetGridCenterPos(Vector2Int gridPos, float z = 0)
    {
        // y is subtracted because rows grow downward from the left-top cell.
        return new Vector3(LeftTopPos.x + gridPos.x * GridWidth, LeftTopPos.y - gridPos.y * GridHeight, z);
    }

    public static Vector3 GetGridWorldPos(Vector2 gridPos, float z = 0)
    {
        // Same mapping as GetGridCenterPos but with float coordinates, for positions between cell
        // centres.
        return new Vector3(LeftTopPos.x + gridPos.x * GridWidth, LeftTopPos.y - gridPos.y * GridHeight, z);
    }

    public static Vector2Int GetGridPos(Vector3 pos)
    {
        // Adding half a cell before the int cast rounds to the nearest cell. The sign flips left
        // of or above the grid because the cast truncates toward zero. For example, with a width
        // of 2, x = left + 2.9 gives (2.9 + 1) / 2 = 1.95, so column 1. x = left - 3 gives (-3 -
        // 1) / 2 = -2.
        float compareX = pos.x < LeftTopPos.x - GridWidth / 2 ? -1 : 1;
        float compareY = pos.y > LeftTopPos.y + GridHeight / 2 ? -1 : 1;
        return new Vector2Int((int)((pos.x - LeftTopPos.x + compareX * GridWidth / 2) / GridWidth),
            (int)((LeftTopPos.y - pos.y + compareY * GridHeight / 2) / GridHeight));
    }

    /// <summary>
    /// A cell is valid only if it is inside the grid, is not a skill barrier and is not under the
    /// box.
    /// </summary>
    public static bool IsValidGrid(Vector2Int gridPos)
    {
        if (gridPos.x < 0 || gridPos.x >= ColCount || gridPos.y < 0 || gridPos.y >= RowCount)
        {
            return false;
        }

        if (SkillTool.IsSkillBarrierGrid(gridPos))
        {
            return false;
        }

        if (BoxController.CurGridPos == gridPos)
        {
            return false;
        }

        return true;
    }


}
