/*
 * Settings panel for sound effects, music, control mode and language. Fresh runs on each Show: it
 * syncs the toggles from SoundInstance, PlayerData and Language and records the language index at
 * open. A picked language is applied at once, but the big map scene is reloaded only on close, and
 * only if the index differs from the recorded one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BigMapSettingUI : BigMapBaseUI
{
    public GameObject m_btnEffectOn = null;
    public GameObject m_btnEffectOff = null;
    public GameObject m_btnMusicOn = null;
    public GameObject m_btnMusicOff = null;
    public Button m_btnJoystick = null;
    public Button m_btnDPad = null;
    public Button m_btnCN = null;
    public Button m_btnEN = null;

    private int m_preLanguage = 0;
    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {

    }

    public override void Show(string param, Action closeCallback)
    {
        base.Show(param, closeCallback);
        Fresh();
    }

    void Fresh()
    {
        bool joystickMode = PlayerData.Instance().GetJoyStickModel();
        // The disabled button marks the active mode. In joystick mode the joystick button cannot
        // be pressed and the D-pad button can.
        m_btnJoystick.interactable = !joystickMode;
        m_btnDPad.interactable = joystickMode;
        m_btnMusicOn.SetActive(SoundInstance.Instance.MusicOn);
        m_btnMusicOff.SetActive(!SoundInstance.Instance.MusicOn);
        m_btnEffectOn.SetActive(SoundInstance.Instance.EffectOn);
        m_btnEffectOff.SetActive(!SoundInstance.Instance.EffectOn);
        m_btnCN.interactable = Language.Instance().GetLanguage() != "cn";
        m_btnEN.interactable = Language.Instance().GetLanguage() != "en";
        m_preLanguage = Language.Instance().GetLanguageIndex();
    }

    public void OnClickClose()
    {
        // This deactivates the object directly rather than calling Close, so the callback passed
        // to Show is not invoked here.
        this.gameObject.SetActive(false);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);

        // This compares against the index recorded in Fresh, so switching languages and back
        // before closing skips the reload.
        if(m_preLanguage != Language.Instance().GetLanguageIndex())
        {
            GameInstance.Instance.CacheLevelInfo(-1, 0);
            GameInstance.Instance.ChangeBigMapScene();
        }
    }

    public void OnClickEffect()
    {
        // The flag is flipped first, and the on or off image is then chosen from the new value.
        SoundInstance.Instance.EffectOn = !SoundInstance.Instance.EffectOn;
        m_btnEffectOn.SetActive(SoundInstance.Instance.EffectOn);
        m_btnEffectOff.SetActive(!SoundInstance.Instance.EffectOn);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickMusic()
    {
        SoundInstance.Instance.MusicOn = !SoundInstance.Instance.MusicOn;
        m_btnMusicOn.SetActive(SoundInstance.Instance.MusicOn);
        m_btnMusicOff.SetActive(!SoundInstance.Instance.MusicOn);

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickJoystick()
    {
        var joystickMode = true;
        PlayerData.Instance().SetJoyStickModel(joystickMode);
        m_btnJoystick.interactable = !joystickMode;
        m_btnDPad.interactable = joystickMode;

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }
    public void OnClickDPad()
    {
        var joystickMode = false;
        PlayerData.Instance().SetJoyStickModel(joystickMode);
        m_btnJoystick.interactable = !joystickMode;
        m_btnDPad.interactable = joystickMode;

        SoundInstance.Instance.PlayBigmapEffect(BigmapEffect.UE_CommonClick);
    }

    public void OnClickChangeLanguage(bool cn)
    {
        var language = cn ? "cn" : "en";
        Language.Instance().SetLanguage(language);
        // The chosen language's button becomes non-interactable, matching the state Fresh sets on
        // open.
        m_btnCN.interactable = Language.Instance().GetLanguage() != "cn";
        m_btnEN.interactable = Language.Instance().GetLanguage() != "en";
    }
}
