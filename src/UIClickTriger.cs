/*
 * Big map button that opens a function screen. The guide level button starts the guide battle, and
 * other screens open only after the guide level has at least one star; Start shows the guide
 * button's HitTip child only while that level has none.
 */
using UnityEngine;

public class UIClickTriger : BaseClickTriger
{
    public FunctionType m_type;

    override public void OnClick()
    {
        if (m_type == FunctionType.GuideLevel)
        {
            GameInstance.Instance.CacheLevelInfo(0, 1);
            GameInstance.Instance.ChangeBattleScene();
            SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UI_EnterBattleLoading);
        }

        // The guide branch does not return, so the guide button also reaches this star check.
        if (PlayerData.Instance().GetLevelStar(GameConfig.GuideChapter, GameConfig.GuideSection) == 0)
            return;

        BigMapUIManager.Instance.ShowUI(m_type);
    }

    public void Start()
    {
        if (m_type == FunctionType.GuideLevel)
        {
            var tip = this.gameObject.transform.Find("HitTip");
            if (tip)
                tip.gameObject.SetActive( PlayerData.Instance().GetLevelStar(GameConfig.GuideChapter, GameConfig.GuideSection) == 0);
        }
    }
}
