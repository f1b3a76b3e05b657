/// <summary>
/// World-map sound effects; SoundResource maps each to its clip.
/// </summary>
public enum BigmapEffect
{
    UE_EnterShopHouse,
    UE_LeaveShopHouse,
    UE_ChangeHeroBullet,
    UE_SelectChange,
    UE_CommonClick,
    UE_TigerMachineLoop,
    UE_TigerMachineVictory,
    UE_TigerMachineFailed,
    UE_PurchaseBtn,
    UI_EnterBattleLoading,
}
