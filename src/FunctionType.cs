/// <summary>
/// World-map functions: the panels BigMapUIManager opens, plus the tutorial-level button.
/// </summary>
public enum FunctionType
{
    House,
    Shop,
    SelectLevel,
    HeroSelect,
    AttackBulletSelect,
    Settting,
    DailyReward,
    UpgradeHero,
    UpgradeBullet,
    GuideLevel,
}
