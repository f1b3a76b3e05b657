/// <summary>
/// Slot-machine reward codes that pick a hero or a bullet; they match reward types 1 and 2 of
/// RewardUI.
/// </summary>
public enum TigerRewardType
{
    SPECIAL_HERO = 1,
    SPECIAL_ATTCK = 2,
}
