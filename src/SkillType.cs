/// <summary>
/// Kind of a boss skill, set by each config's Start; ST_Normal is any other hit.
/// </summary>
public enum SkillType
{
    ST_Normal,
    ST_Bullet,
    ST_BulletState,
    ST_CircleCard,
    ST_FireWall,
    ST_FlyCard,
    ST_FollowBullet,
    ST_Ghost,
    ST_Hook,
    ST_MachineGun,
    ST_RabbitBomb,
    ST_Ray,
    ST_Stone,
    ST_StoneWall,
}
