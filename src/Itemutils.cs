/*
 * Maps an item type and count to a UI icon resource path. Gold picks the larger icon above 100, so
 * 100 itself gets the smaller one. Action picks the larger icon above 1. Any other type falls back
 * to the small action icon.
 */
using UnityEngine;

public class ItemUtils
{
    public static string GetItemIcon(int type, int cout)
    {
        if(type == 1)//英雄
        {
            return "UI/Item/zona_hero";
        }
        if(type == 2)//箭
        {
            return "UI/Item/zona_bullet";
        }
        if(type == 4)// 金币
        {
            if(cout > 100)
            {
                return "UI/Item/zona_gold_more";
            }
            else
            {
                return "UI/Item/zona_gold_less";
            }
        }
        if(type == 3)// 体力
        {
            if (cout > 1)
            {
                return "UI/Item/zona_action_more";
            }
            else
            {
                return "UI/Item/zona_action_less";
            }
        }
        return "UI/Item/zona_action_less";
    }
}
