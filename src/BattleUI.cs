/*
 * Drives the in-battle HUD: hero and boss HP bars that ease toward their latest values each frame,
 * the skill buttons' cooldown fill and availability, the revive countdown, pause, and the
 * direction display for the joystick and D-pad. HP and game-start events only set target fields or
 * reset the bars, and Update does the per-frame motion. Button and joystick input both go through
 * the static OnLeft, OnRight, OnUp and OnDown actions. Start subscribes the sprite swaps to those
 * actions, so any other subscriber gets the same input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleUI : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances and listeners share them; they are invoked without a null check, so
    /// a subscriber such as the one added in Start must exist before input arrives.
    /// </summary>
    public static Action OnLeft;
    public static Action OnRight;
    public static Action OnUp;
    public static Action OnDown;

    public Slider m_bossHpSlider;
    public Slider m_heroHpSlider;

    /// <summary>
    /// Target values the sliders move toward; the event handlers set these, and ProcessHPSliderAni
    /// closes the gap over time.
    /// </summary>
    float m_bossHpFinal;
    float m_heroHpFinal;

    public Image m_joystickImage;
    /// <summary>
    /// Indexed as 0 left, 1 right, 2 up, 3 down, 4 neutral, so at least five entries are needed.
    /// </summary>
    public Sprite[] m_joystickSprites;


    // control
    public GameObject m_joystick;
    public GameObject m_controlButton;


    // skill
    public Button m_skillLButton;
    public Image m_skillLImage;
    public Button m_skillRButton;
    public Image m_skillRImage;

    public GameObject m_rebornObj;
    public Text m_rebornTime;
    float m_rebornLeft;

    // speed
    float m_hpHeroDeltaSpeed = 2.0f;
    float m_hpBossDeltaSpeed = 100.0f;

    void Start()
    {
        OnLeft += Left;
        OnRight += Right;
        OnUp += Up;
        OnDown += Down;
        m_rebornObj.SetActive(false);
    }

    public void RegistEvent()
    {
        // Called from UIManager.Start, so HP and start events reach this component even while its
        // GameObject is inactive and its own Start has not run; OnDestroy removes the same
        // handlers.
        Hero.HeroHPDeltaEvent += OnHeroHPEventHandler;
        Boss.BossStartHPEvent += InitBossHPSlider;
        Boss.BossHPDeltaEvent += OnBossHPEventHandler;
        GameFlowController.OnStartGame += OnStartGame;
    }

    void OnDestroy()
    {
        Hero.HeroHPDeltaEvent -= OnHeroHPEventHandler;
        Boss.BossStartHPEvent -= InitBossHPSlider;
        Boss.BossHPDeltaEvent -= OnBossHPEventHandler;
        GameFlowController.OnStartGame -= OnStartGame;
        OnLeft -= Left;
        OnRight -= Right;
        OnUp -= Up;
        OnDown -= Down;
    }

    void Update()
    {
        ProcessHPSliderAni();
        ProcssSkillButton();
        if(m_rebornLeft>0f)
        {
            ProcssReBorn();
        }
    }

    void ProcessHPSliderAni()
    {
        // The hero bar moves either way at m_hpHeroDeltaSpeed and is clamped so it never
        // overshoots; e.g. speed 20, value 100, target 90 and a 0.1 s frame give 98.
        if (m_heroHpFinal < m_heroHpSlider.value)
        {
            float hp = m_heroHpSlider.value - Time.deltaTime * m_hpHeroDeltaSpeed;
            m_heroHpSlider.value = Mathf.Max(m_heroHpFinal, hp);
        }
        else if (m_heroHpFinal > m_heroHpSlider.value)
        {
            float hp = m_heroHpSlider.value + Time.deltaTime * m_hpHeroDeltaSpeed;
            m_heroHpSlider.value = Mathf.Min(m_heroHpFinal, hp);
        }

        // The boss bar only eases downward; a target above the current value is left as it is
        // here.
        if (m_bossHpFinal < m_bossHpSlider.value)
        {
            float hp = m_bossHpSlider.value - Time.deltaTime * m_hpBossDeltaSpeed;
            m_bossHpSlider.value = Mathf.Max(m_bossHpFinal, hp);
        }
    }

    void ProcssSkillButton()
    {
        // The skill buttons are hidden when the hero has no active skill, and in that case all
        // skill-button work is skipped.
        if (!m_skillLButton.gameObject.activeSelf)
        {
            return;
        }
        if (Hero.Instance.SkillManager != null)
        {
            float leftCDFactor = Hero.Instance.SkillManager.GetCDFactor();
            // A factor below 1 is treated as cooling down: the fill shows the remainder (factor
            // 0.25 gives fill 0.75) and both buttons are disabled.
            if (leftCDFactor < 1.0f)
            {
                m_skillLImage.fillAmount = 1.0f - leftCDFactor;
                m_skillRImage.fillAmount = 1.0f - leftCDFactor;
                if (m_skillLButton.interactable == true)
                {
                    m_skillLButton.interactable = false;
                    m_skillRButton.interactable = false;
                }

            }
            else
            {
                // Cooldown done: the fill is cleared once, then CanRelaseSkill is mirrored onto
                // both buttons, writing interactable only when it changes.
                if(m_skillLImage.fillAmount<1.0f)
                {
                    m_skillLImage.fillAmount = 0;
                    m_skillRImage.fillAmount = 0;
                }
                bool canRelease = Hero.Instance.SkillManager.CanRelaseSkill();
                if (canRelease != m_skillLButton.interactable)
                {
                    m_skillLButton.interactable = canRelease;
                    m_skillRButton.interactable = canRelease;
                }
            }
        }

    }

    void ProcssReBorn()
    {
        // The text is written before the decrement and truncated, so 2.7 s left shows "2".
        m_rebornTime.text = ((int)m_rebornLeft).ToString();
        m_rebornLeft -= Time.deltaTime;
        // Runs once, because Update stops calling this as soon as m_rebornLeft is no longer
        // positive.
        if (m_rebornLeft <= 0.0f)
        {
            GameFlowController.Instance.HeroRebornOver();
            m_rebornObj.SetActive(false);
        }
    }

    void OnStartGame()
    {
        m_heroHpSlider.maxValue = Hero.Instance.m_life;
        // The bar starts full; a speed of 0.2 times max life means a full-length change takes five
        // seconds (life 100 gives 20 per second).
        m_heroHpFinal = m_heroHpSlider.value = Hero.Instance.m_life;
        m_hpHeroDeltaSpeed = m_heroHpFinal * 0.2f;
        FreshJoystick();

        bool hasSkill = Hero.Instance.SkillManager.ActiveSkill();


        m_skillLButton.gameObject.SetActive(hasSkill);
        m_skillRButton.gameObject.SetActive(hasSkill);
        if (hasSkill)
        {
            int heroType = PlayerData.Instance().GetUsedHeroType();
            string skillPath = "UI/Battle/BattleUI/btn_hero_" + heroType + "_skill";
            var skillSprite = Resources.Load<Sprite>(skillPath);
            // If no sprite exists for this hero type, the buttons keep their current sprite.
            if (skillSprite)
            {
                m_skillLButton.GetComponent<Image>().sprite = skillSprite;
                m_skillRButton.GetComponent<Image>().sprite = skillSprite;
            }
        }
    }

    public void OnHeroHPEventHandler(int hp)
    {
        // Clamped to the slider range, e.g. -5 becomes 0.
        m_heroHpFinal = Mathf.Clamp(hp, 0, m_heroHpSlider.maxValue);
    }

    public void InitBossHPSlider(int maxHP)
    {
        m_bossHpSlider.maxValue = maxHP;
        m_bossHpFinal = m_bossHpSlider.value = maxHP;
        m_hpBossDeltaSpeed = maxHP * 0.2f;
    }

    public void OnBossHPEventHandler(int hp)
    {
        m_bossHpFinal = Mathf.Clamp(hp, 0, m_bossHpSlider.maxValue);
    }

    void FreshJoystick()
    {
        m_joystickImage.sprite = m_joystickSprites[4];
        bool isJoyStickON = PlayerData.Instance().GetJoyStickModel();
        m_joystick.SetActive(isJoyStickON);
        m_controlButton.SetActive(!isJoyStickON);
    }

    public void OnClickPauseButton()
    {
        // A timeScale of 0 makes Time.deltaTime zero, so the HP bars and the revive countdown
        // freeze too.
        Time.timeScale = 0.0f;

        // Runs when settings close: it resumes time and reapplies the control mode, which the
        // settings panel can change.
        var onSettingOver = new Action(() =>
            {
                Time.timeScale = 1.0f;
                FreshJoystick();
            }
        );
        var uiManager = GameFlowController.Instance.m_uiManager;
        uiManager.m_settingUI.ShowSetting(onSettingOver);
    }

    public void OnClickHeroBug()
    {
        Hero.HEROBUG = !Hero.HEROBUG;
    }

    public void OnClickReleaseSkill()
    {
        Hero.Instance.SkillManager.RelaseSkill();
    }

    public void OnHeroReborn()
    {
        gameObject.SetActive(true);     
        m_rebornObj.SetActive(true);
        m_rebornLeft = GameConfig.BornLeftTime;
    }

    public void OnClickDPadLeft()
    {
        OnLeft();
    }

    public void OnClickDPadRight()
    {
        OnRight();
    }
    public void OnClickDPadUp()
    {
        OnUp();
    }

    public void OnClickDPadDown()
    {
        OnDown();
    }

    public void OnPressedDPadLeft()
    {      
        OnLeft();
    }
    public void OnPressedDPadRight()
    {
        OnRight();
    }
    public void OnPressedDPadUp()
    {
        OnUp();
    }
    public void OnPressedPadDown()
    {
        OnDown();
    }

    private void Left()
    {
        m_joystickImage.sprite = m_joystickSprites[0];
    }

    private void Right()
    {
        m_joystickImage.sprite = m_joystickSprites[1];
    }

    private void Up()
    {
        m_joystickImage.sprite = m_joystickSprites[2];
    }

    private void Down()
    {
        m_joystickImage.sprite = m_joystickSprites[3];
    }


    public void OnMoveEvent(Vector2 offset)
    {
        // Axes within 0.1 of zero count as zero, and nothing fires when both do; e.g. (0.05, -0.6)
        // becomes (0, -0.6) and fires OnDown.
        float x = Mathf.Abs(offset.x) <= 0.1f ? 0f : offset.x;
        float y = Mathf.Abs(offset.y) <= 0.1f ? 0f : offset.y;
        if (x == 0.0f && y == 0.0f)
        {
            return;
        }

        // The larger axis decides and ties go horizontal, e.g. (0.5, 0.5) fires OnRight.
        if (Mathf.Abs(x) >= Math.Abs(y))
        {
            if (x > 0)
            {
                OnRight();
            }
            else
            {
                OnLeft();
            }
        }
        else
        {
            if (y > 0)
            {
                OnUp();
            }
            else
            {
                OnDown();
            }
        }
    }

    public void OnMoveEnd()
    {
        m_joystickImage.sprite = m_joystickSprites[4];
    }
}
