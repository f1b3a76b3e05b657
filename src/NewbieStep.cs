/// <summary>
/// Tutorial steps in the order BossNewbie runs them.
/// </summary>
public enum NewbieStep
{
    NS_BossHP,
    NS_AttackBullet,
    NS_Joystick,
    NS_Hero,
    NS_HeroHP,
    NS_BossSkill,
    NS_End,
}
