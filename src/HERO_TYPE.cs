/// <summary>
/// Bounds of the hero types, which run from 1 to 5.
/// </summary>
public enum HERO_TYPE
{
    ANGEL = 1,
    BAIZHANYING = 5,
}
