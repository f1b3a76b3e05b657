/// <summary>
/// Bounds of the attack bullet types, which run from 1 to 6.
/// </summary>
public enum ITEM
{
    DAZHAODAN = 1,
    MIAOZHUN = 6,
}
