/*
 * Runs the loading screen. After a 0.1 s wait it starts loading Main or BigMap, chosen by
 * GameInstance flags, with scene activation held back. While loading, the slider follows the load
 * progress. Once loading is nearly done, sound effects are cleared once, the slider fills by a
 * fixed amount each frame, and the new scene is allowed to activate when the slider is full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadScene : MonoBehaviour
{
    AsyncOperation m_asyOp;
    public Slider m_slider;
    bool m_clearVoice;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        Load();
    }


    // Update is called once per frame
    void Update()
    {
        if (m_asyOp != null)
        {
            // Unity's progress stops at 0.9 while activation is held, so passing 0.89 means the
            // data has finished loading.
            if (m_asyOp.progress < 0.89f)
            {
                m_slider.value = m_asyOp.progress;
            }
            else
            {
                if(!m_clearVoice)
                {
                    m_clearVoice = true;
                    SoundInstance.Instance.ClearEffect();
                }
                // The fill is per frame, not per second. For example, from 0.89 it takes about 11
                // frames to reach 1.
                m_slider.value += 0.01f;
                if (m_slider.value >= 1.0f && !m_asyOp.allowSceneActivation)
                {
                    m_asyOp.allowSceneActivation = true;
                }
            }
        }
    }

    void Load()
    {
        if(GameInstance.Instance.m_toBattle)
        {
            m_asyOp = SceneManager.LoadSceneAsync("Main");
        }
        else if(GameInstance.Instance.m_toBigMap)
        {
            m_asyOp = SceneManager.LoadSceneAsync("BigMap");
        }
        // Holding activation here lets Update finish the slider animation before the scene
        // switches.
        m_asyOp.allowSceneActivation = false;
        SoundInstance.Instance.StopBGM();
    }
}
