/*
 * Settings panel for music, sound effects and control mode, with each change written straight to
 * SoundInstance or PlayerData. ShowSetting stores a callback and syncs the toggles to the current
 * values. OnClosed hides the panel and then runs that callback, which is how the battle HUD
 * resumes time after pausing. Quitting runs OnClosed first and then leaves the battle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    public GameObject m_btnEffectOn;
    public GameObject m_btnEffectOff;
    public GameObject m_btnMusicOn;
    public GameObject m_btnMusicOff;
    public Button m_btnJoystick;
    public Button m_btnDPad;

    /// <summary>
    /// Replaced on every ShowSetting call and may be null, which OnClosed checks.
    /// </summary>
    Action m_closeCallBack;

    void Start()
    {

    }

    public void ShowSetting(Action closeCallBack)
    {
        m_closeCallBack = closeCallBack;
        gameObject.SetActive(true);


        bool isJoyStick = PlayerData.Instance().GetJoyStickModel();
        // The button for the mode already in use is disabled, so only the other one can be
        // clicked.
        m_btnJoystick.interactable = !isJoyStick;
        m_btnDPad.interactable = isJoyStick;

        m_btnMusicOn.SetActive(SoundInstance.Instance.MusicOn);
        m_btnMusicOff.SetActive(!SoundInstance.Instance.MusicOn);

        m_btnEffectOn.SetActive(SoundInstance.Instance.EffectOn);
        m_btnEffectOff.SetActive(!SoundInstance.Instance.EffectOn);
    }

    public void OnClickMusic()
    {
        // The setter also saves the choice and mutes or unmutes the background music.
        SoundInstance.Instance.MusicOn = !SoundInstance.Instance.MusicOn;

        m_btnMusicOn.SetActive(SoundInstance.Instance.MusicOn);
        m_btnMusicOff.SetActive(!SoundInstance.Instance.MusicOn);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick, false);
    }

    public void OnClickEffect()
    {
        SoundInstance.Instance.EffectOn = !SoundInstance.Instance.EffectOn;

        m_btnEffectOn.SetActive(SoundInstance.Instance.EffectOn);
        m_btnEffectOff.SetActive(!SoundInstance.Instance.EffectOn);
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick, false);
    }

    public void OnClickJoystick()
    {
        PlayerData.Instance().SetJoyStickModel(true);
        m_btnJoystick.interactable = false;
        m_btnDPad.interactable = true;
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick, false);
    }

    public void OnClickDPad()
    {
        PlayerData.Instance().SetJoyStickModel(false);
        m_btnJoystick.interactable = true;
        m_btnDPad.interactable = false;
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick, false);
    }

    public void OnClosed()
    {
        gameObject.SetActive(false);
        if (m_closeCallBack != null)
        {
            // Runs after the panel is hidden; for example, BattleUI's callback sets timeScale back
            // to 1.
            m_closeCallBack();
        }
        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick, false);
    }

    public void OnQuitGame()
    {
        // Closing first runs the callback, so time is unpaused before leaving.
        OnClosed();
        if (GameInstance.Instance.m_toBattle)
        {
            GameInstance.Instance.ChangeBigMapScene();
        }
        else
        {
            // Outside m_toBattle, quitting is handled as a hero death followed at once by the end
            // of the death animation.
            GameFlowController.Instance.OnHeroDead();
            GameFlowController.Instance.BossOrHeroDeathAniOver();
        }

    }
}
