/*
 * Plain records that PlayerData converts to and from JSON lists with LitJson for PlayerPrefs:
 * level stars, hero levels and bullet levels. The public field names are the JSON keys, and the
 * parameterless constructors let JsonMapper build instances when reading.
 */
using LitJson;
using UnityEngine;

class JsonLevelInfo
{
    public int levelID;
    public int stars;

    public JsonLevelInfo()
    {
        levelID = 0;
        stars = 0;
    }

    public JsonLevelInfo(int l, int s)
    {
        levelID = l;
        stars = s;
    }
}

class JsonHeroInfo
{
    public int heroType;
    public int heroLevel;

    public JsonHeroInfo()
    {
        heroType = 0;
        heroLevel = 0;
    }

    public JsonHeroInfo(int type, int level)
    {
        heroType = type;
        heroLevel = level;
    }
}

class JsonAttackBulletInfo
{
    public int itemType;
    public int itemLevel;

    public JsonAttackBulletInfo()
    {
        itemType = 0;
        itemLevel = 0;
    }

    public JsonAttackBulletInfo(int type, int level)
    {
        itemType = type;
        itemLevel = level;
    }
}
