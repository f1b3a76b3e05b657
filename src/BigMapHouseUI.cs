/*
 * Shop house panel that opens the hero and bullet selection panels through BigMapUIManager. Each
 * button is disabled while its panel is open and re-enabled from that panel's close callback, so
 * it cannot open the panel again until the panel closes. Entering and closing the house play their
 * own sounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapHouseUI : BigMapBaseUI
{
    public Button m_selectHero = null;
    public Button m_selectBullet = null;

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_EnterShopHouse);
    }

    public void OnClickChangeBullet()
    {
        m_selectBullet.interactable = false;
        BigMapUIManager.Instance.ShowUI(FunctionType.AttackBulletSelect, string.Empty, ()=> {
            m_selectBullet.interactable = true;
        });

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickChangeHero()
    {
        m_selectHero.interactable = false;
        BigMapUIManager.Instance.ShowUI(FunctionType.HeroSelect, string.Empty, () => {
            m_selectHero.interactable = true;
        });

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickClose()
    {
        Close();

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_LeaveShopHouse);
    }

}
