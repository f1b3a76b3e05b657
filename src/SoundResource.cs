/*
 * Maps sound-effect enum values to asset paths under Music/Effect. Big-map effects go to the
 * Bigmap folder. Battle effects go to the Battle folder, split into bullet, hero and per-level
 * subfolders. An enum value without a case gets string.Empty, so callers must handle an empty
 * path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SoundResource
{
    public static string GetBigmapEffectPath(BigmapEffect bigmapEffect)
    {
        // Every big-map path is this prefix plus a snake_case file name.
        string path = "Music/Effect/Bigmap/";
        switch (bigmapEffect)
        {
            case BigmapEffect.UE_EnterShopHouse:
                return path + "enter_shop_house";
            case BigmapEffect.UE_LeaveShopHouse:
                return path + "leave_shop_house";
            case BigmapEffect.UE_ChangeHeroBullet:
                return path + "change_hero_bullet";
            case BigmapEffect.UE_SelectChange:
                return path + "select_change";
            case BigmapEffect.UE_CommonClick:
                return path + "common_click";
            case BigmapEffect.UE_TigerMachineLoop:
                return path + "tiger_machine_loop";
            case BigmapEffect.UE_TigerMachineVictory:
                return path + "tiger_machine_victory";
            case BigmapEffect.UE_TigerMachineFailed:
                return path + "tiger_machine_failed";
            case BigmapEffect.UE_PurchaseBtn:
                return path + "purchase_btn";
            case BigmapEffect.UI_EnterBattleLoading:
                return path + "enter_battle_loading";
        }
        // Returned for any BigmapEffect not listed above.
        return string.Empty;
    }

    public static string GetBattleEffectPath(BattleEffect battleEffect)
    {
        // Battle paths add a subfolder such as bullet/, hero/ or levelN/ between this prefix and
        // the file name.
        string path = "Music/Effect/Battle/";
        switch (battleEffect)
        {
            case BattleEffect.BE_Victory:
                return path + "victory";
            case BattleEffect.BE_Failed:
                return path + "failed";
            case BattleEffect.BE_BulletBubbleBroken:
                return path + "bullet/bullet_bubble_broken";
            // BE_Bullet1 to BE_Bullet6 are the hit sounds that AttackGridsController selects by
            // the player's bullet type.
            case BattleEffect.BE_Bullet1:
                return path + "bullet/bullet_1";
            case BattleEffect.BE_Bullet2:
                return path + "bullet/bullet_2";
            case BattleEffect.BE_Bullet3:
                return path + "bullet/bullet_3";
            case BattleEffect.BE_Bullet4:
                return path + "bullet/bullet_4";
            case BattleEffect.BE_Bullet5:
                return path + "bullet/bullet_5";
            case BattleEffect.BE_Bullet6:
                return path + "bullet/bullet_6";
            case BattleEffect.BE_HeroHurt:
                return path + "hero/hero_hurt";
            case BattleEffect.BE_Hero2ShieldReady:
                return path + "hero/hero_2_shield_ready";
            case BattleEffect.BE_Hero2ShieldBroken:
                return path + "hero/hero_2_shield_broken";
            case BattleEffect.BE_Hero4Blade:
                return path + "hero/hero_4_blade";
            case BattleEffect.BE_hero5Triger:
                return path + "hero/hero_5_triger";
            // Each boss level has its own folder, so level N's sounds live under levelN/.
            case BattleEffect.BE_Level1BossDead:
                return path + "level1/dead";
            case BattleEffect.BE_Level1BossRoar:
                return path + "level1/roar";
            case BattleEffect.BE_Level1BossReleaseFollowFire:
                return path + "level1/releaseFollowFire";
            case BattleEffect.BE_Level1BossFollowFire:
                return path + "level1/followFire";
            case BattleEffect.BE_Level1BossFire:
                return path + "level1/fire";
            case BattleEffect.BE_Level1BossRay:
                return path + "level1/ray";
            case BattleEffect.BE_Level2BossDead:
                return path + "level2/dead";
            case BattleEffect.BE_Level2FirewallRandFireBossCry:
                return path + "level2/firewall_randfire_boss_cry";
            case BattleEffect.BE_Level2FirewallPressButton:
                return path + "level2/firewall_press_button";
            case BattleEffect.BE_Level2FirewallBBQ:
                return path + "level2/firewall_fire_bbq";
            case BattleEffect.BE_Level2FirewallEnd:
                return path + "level2/firewall_fire_end";
            case BattleEffect.BE_Level2FirewallLoop:
                return path + "level2/firewall_fire_loop";
            case BattleEffect.BE_Level2FirewallGrill:
                return path + "level2/firewall_fire_grill";
            // BE_Level2FirewallRandom maps to the firewall_randfire_handup file rather than a file
            // named after the enum value.
            case BattleEffect.BE_Level2FirewallRandom:
                return path + "level2/firewall_randfire_handup";
            case BattleEffect.BE_Level2FlycardUp:
                return path + "level2/flycard_up";
            case BattleEffect.BE_Level2FlycardDown:
                return path + "level2/flycard_down";
            case BattleEffect.BE_Level3BossDead:
                return path + "level3/dead";
            case BattleEffect.BE_Level3TurnipDrop:
                return path + "level3/turnip_drop";
            case BattleEffect.BE_Level3TurnipDown:
                return path + "level3/turnip_down";
            case BattleEffect.BE_Level3Flycard:
                return path + "level3/flycard";
            case BattleEffect.BE_Level3GunReady:
                return path + "level3/gun_ready";
            case BattleEffect.BE_Level3GunShoot:
                return path + "level3/gun_shoot";
            case BattleEffect.BE_Level3RabbitBloomReady:
                return path + "level3/rabbit_bloom_ready";
            case BattleEffect.BE_Level3RabbitBloom:
                return path + "level3/rabbit_bloom";
            case BattleEffect.BE_Level4BossDead:
                return path + "level4/dead";
            case BattleEffect.BE_Level4BossCallRayGhost:
                return path + "level4/boss_call_ray_ghost";
            case BattleEffect.BE_Level4BossCallWalkGhost:
                return path + "level4/boss_call_walk_ghost";
            case BattleEffect.BE_Level4GhostDeadth:
                return path + "level4/ghost_dead";
            case BattleEffect.BE_Level4RayLoop:
                return path + "level4/ray_loop";
            case BattleEffect.BE_Level4Hook1:
                return path + "level4/hook1";
            case BattleEffect.BE_Level4Hook2:
                return path + "level4/hook2";
            case BattleEffect.BE_Level4BraveStand:
                return path + "level4/brave_stand";
        }

        // Returned for any BattleEffect not listed above, including the default value that
        // AttackGridsController uses for bullet type 0 when that value has no case here.
        return string.Empty;
    }

}
