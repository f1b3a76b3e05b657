/*
 * Level entry panel. Show reads the chapter and section stored on GameInstance to set the title,
 * the stars and the chapter's boss name image for the current language. Entering battle is refused
 * when the player has no action points left, and the action purchase panel opens instead.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


using Random = UnityEngine.Random;

public class BigMapSelectLevelUI : BigMapBaseUI
{
    public Image m_imageBossName = null;
    public GameObject[] m_stars = null;
    public Text m_levelName = null;

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        m_levelName.text = GameInstance.Instance.m_levelChapter + "-" + GameInstance.Instance.m_levelSection;
        
        int starCount = PlayerData.Instance().GetLevelStar(GameInstance.Instance.m_levelChapter, GameInstance.Instance.m_levelSection);
        for (int i=0;i< m_stars.Length;++i)
        {
            // Star i lights when the count exceeds i. For example, 2 stars lights indices 0 and 1.
            m_stars[i].SetActive(starCount > i);
        }

        string bossName = "UI/BigMap/LevelEnter/chapter_" + GameInstance.Instance.m_levelChapter + "_" + Language.Instance().GetLanguage();
        var sprite = Resources.Load<Sprite>(bossName);
        m_imageBossName.sprite = sprite;
        // size 修正
        var rect = m_imageBossName.GetComponent<RectTransform>();
        // The rect keeps its center but is resized to the sprite's pixel size. For example, a
        // 200x80 sprite gives offsets of center plus or minus (100, 40).
        var center = (rect.offsetMax + rect.offsetMin) / 2.0f;
        rect.offsetMax = center + new Vector2(sprite.rect.width/2.0f, sprite.rect.height/2.0f);
        rect.offsetMin = center - new Vector2(sprite.rect.width/2.0f, sprite.rect.height/2.0f);
    }

    public void OnClickEnterBattle()
    {
        if (PlayerData.Instance().GetAction() <= 0)
        {
            BuyActionUI.Show(false);
            return;
        }
        GameInstance.Instance.ChangeBattleScene();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UI_EnterBattleLoading);
    }

    public void OnClickClose()
    {
        Close();
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }
}
