/*
 * Static game tuning values read directly by other classes; PlayerData uses the level, section and
 * action values.
 */
using UnityEngine;

public class GameConfig
{
    //无限制模式下章节数量
    public static int SectionGap = 100;

    /// <summary>
    /// Level keys are chapter * SectionGap + section, so chapter 2 section 3 is 203.
    /// </summary>
    public static int MaxLevelID = 405;
    public static int SectionCount = 5;

    //进度地图奖励描述章节
    public static int MapChapter = 4;

    public static int GuideChapter;
    public static int GuideSection = 1;

    //体力花费
    public static int ActionPrice = 200;
    public static int ActionBuyMax = 5;
    public static int ActionBuyMaxPrice = 800;

    public static int ActionReCoverLimit = 5;
    public static float ActionRecoverTime = 900f;

    //TigerMoney
    public static int TigerMoney = 50;
    public static float TigerRewardOdd = 0.5f;

    public static float BornLeftTime = 3.3f;
}
