/*
 * Builds the level-select buttons at startup and shows and toggles the saved control mode,
 * joystick or D-pad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
    public GameObject m_levelObj;
    public GameObject m_button;
    public Sprite[] m_controlModelSprites;
    public Image m_controlMode;

    void Start()
    {
        int maxLevel = GameFlowController.Instance.m_maxBossLevel;
        float posY = -160;
        // One clone of the m_button template per level from 3 to m_maxBossLevel, stacked 140 apart
        // from -160: level 3 sits at -160 and level 4 at -300.
        for (int i = 3; i <= maxLevel; i++)
        {
            GameObject go = Object.Instantiate(m_button, m_levelObj.transform);
            go.GetComponentInChildren<Text>().text = "level_" + i;
            RectTransform rect = go.GetComponent<RectTransform>();

            rect.anchoredPosition = new Vector2(0, posY);
            posY -= 140f;
            go.SetActive(true);

            go.name = "level_" + i;

            Button button = go.GetComponent<Button>();
            // Copies the loop variable so each listener keeps its own level rather than the value
            // i has after the loop ends.
            int levelID = i;
            button.onClick.AddListener(delegate { this.OnClickStart(levelID); });

        }

        FreshControlBtn();

    }

    void Update()
    {

    }

    void OnEnable()
    {
        // Refreshes the icon whenever the menu reappears, since the mode can be changed in
        // settings meanwhile.
        FreshControlBtn();
    }

    private void FreshControlBtn()
    {
        bool joyStick = PlayerData.Instance().GetJoyStickModel();
        // Sprite 0 marks joystick mode and sprite 1 marks D-pad mode.
        m_controlMode.sprite = joyStick ? m_controlModelSprites[0] : m_controlModelSprites[1];
    }

    public void OnClickStart(int level)
    {
        GameFlowController.Instance.StartGame(level, string.Empty);
    }

    public void OnChangeControlMode()
    {
        bool joyStick = PlayerData.Instance().GetJoyStickModel();
        joyStick = !joyStick;
        PlayerData.Instance().SetJoyStickModel(joyStick);
        FreshControlBtn();
    }
}
