/*
 * Holds the four UI panels and switches them by game state: the menu shows only in Idle, the
 * battle HUD only in Gaming, and the settings panel always closes. It also forwards end-of-game
 * results to the end panel.
 */
using System.Collections
;
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour
{
    public MenuUI m_menuUI;
    public BattleUI m_battleUI;
    public SettingUI m_settingUI;
    public GameEnd m_gameendUI;


    void Start()
    {
        // Registers the HUD's event handlers here, which works even while the HUD object is
        // inactive.
        m_battleUI.RegistEvent();
    }

    void Update()
    {

    }

    public void OnGameStateChange(GameFlowController.GAMESTATE state)
    {
        m_menuUI.gameObject.SetActive(state == GameFlowController.GAMESTATE.S_Idle);
        m_battleUI.gameObject.SetActive(state == GameFlowController.GAMESTATE.S_Gaming);
        m_settingUI.gameObject.SetActive(false);

        // Reborn hides the HUD through the line above, but OnHeroReborn reactivates it and starts
        // the revive countdown.
        if (state == GameFlowController.GAMESTATE.S_HeroReborn)
        {
            m_battleUI.OnHeroReborn();
        }
    }

    public void ShowGameEnd(bool win, int money, int stars)
    {
        m_gameendUI.ShowGameEnd(win, money, stars);

    }
}
