/*
 * Static helpers shared by skills: boss entry offsets, a box hit test against the hero, stepping
 * toward a point, and queries over the fire-wall, stone and stone-wall grids held by their
 * controllers. The grid lists are built fresh on each call by joining the controllers' results, so
 * duplicates are kept.
 */
using UnityEngine;

using System.Collections.Generic;

public class SkillTool
{
    public static float BOSSMOVETIME = 1.0f;

    /// <summary>
    /// Indexed by the integer value of the direction chosen in GetBossComeInOffset.
    /// </summary>
    static Vector3[] s_bossOffset = new Vector3[] {
        new Vector3(-3.5f, 0, 0),new Vector3(3.5f, 0, 0),
        new Vector3(0, -3.5f, 0),new Vector3(0, -3.5f, 0) };

    public static Vector3 GetBossComeInOffset(Vector2Int grid)
    {
        Direction dir = Direction.LEFT;
        // The checks run in order and later ones win, so a y outside the board overrides x. Grid
        // (-1, RowCount) yields DOWN, while a grid inside the board keeps LEFT.
        if (grid.x < 0)
        {
            dir = Direction.LEFT;
        }
        if (grid.x >= Scene.ColCount)
        {
            dir = Direction.RIGHT;

        }
        if (grid.y < 0)
        {
            dir = Direction.UP;
        }
        if (grid.y >= Scene.RowCount)
        {
            dir = Direction.DOWN;
        }
        return s_bossOffset[(int)dir];
    }

    /// <summary>
    /// 检查技能是否攻击到英雄
    /// </summary>
    /// <param name="skillPos">技能位置</param>
    /// <param name="skillVolume">技能体积</param>
    /// <returns></returns>
    public static bool CheckSkillHitHero(Vector3 skillPos, Vector2 skillVolume,SkillType skillType)
    {
        Vector3 heroPos = Hero.Instance.transform.position;
        // A half-extent box test: volume (1, 0.5) hits when the hero is within 1 unit in x and 0.5
        // in y. Dodge is consulted only when the hero is inside the box, and a successful dodge
        // reports no hit.
        if (Mathf.Abs(heroPos.x - skillPos.x) <= skillVolume.x && Mathf.Abs(heroPos.y - skillPos.y) <= skillVolume.y)
        {
            if (Hero.Instance.Dodge(skillType))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 从源开始往目标方向前进一定距离
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dest"></param>
    /// <param name="length"></param>
    /// <param name="ignoreZ"></param>
    /// <returns></returns>
    public static Vector3 GoToDestinationByLength(Vector3 src, Vector3 dest, float length, bool ignoreZ)
    {
        Vector3 diff = dest - src;
        if (ignoreZ)
        {
            diff.z = 0;
        }
        // Normalizing makes the step exactly length long: src (0,0,0), dest (3,4,0) and length 10
        // give (6,8,0). Unity's Normalize returns zero for a near-zero vector, so a src equal to
        // dest returns src.
        diff.Normalize();
        diff *= length;
        return src + diff;
    }

    //获取技能可以零时占领的格子
    public static List<Vector2Int> GetSkillValidGrid()
    {
        var grids = new List<Vector2Int>();
        var frewallGrids = FirewallController.Instance.GetAllFirewallGrids();
        grids.AddRange(frewallGrids);
        var stones = StoneController.Instance.GetAllStoneGrids();
        grids.AddRange(stones);
        var stoneWalls = StoneWallController.Instance.GetAllStonewallGrids();
        grids.AddRange(stoneWalls);
        return grids;
    }

    public static bool IsSkillBarrierGrid(Vector2Int grid)
    {
        // Only stones and stone walls count as barriers; fire-wall grids do not.
        var stones = StoneController.Instance.GetAllStoneGrids();
        if (stones.Contains(grid))
        {
            return true;
        }
        var stoneWalls = StoneWallController.Instance.GetAllStonewallGrids();
        if (stoneWalls.Contains(grid))
        {
            return true;
        }
        return false;
    }

    public static List<Vector2Int> GetAllCanBreakGrid()
    {
        
        var grids = new List<Vector2Int>();
        var stones = StoneController.Instance.GetAllStoneGrids();
        grids.AddRange(stones);
        var stoneWalls = StoneWallController.Instance.GetAllStonewallGrids();
        grids.AddRange(stoneWalls);
        return grids;
    }

    public static void BreakGrid(Vector2Int grid)
    {
        // Both removals are attempted, whichever kind of object occupies the grid.
        StoneController.Instance.RemoveStone(grid);
        StoneWallController.Instance.RemoveStonewall(grid);
    }

    //当前boss所在格子是否不可用
    public static bool BoxGridInvalid()
    {
        // The boss's grid is unusable when it is at the edge or on a barrier grid.
        if (BoxController.Instance.IsEdge())
        {
            return true;
        }
        if (IsSkillBarrierGrid(BoxController.CurGridPos))
        {
            return true;
        }
        return false;
    }
}
