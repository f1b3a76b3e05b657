/*
 * Plays the boss roar effect: when the Spine animation raises the roar event the particle object
 * is switched on, restarted and the roar sound played, and Update hides it again once its playback
 * time reaches the main duration.
 */
using UnityEngine;

public class Boss1Render : MonoBehaviour
{
    public SpineHelper m_spine;
    public ParticleSystem m_skillEffect;
    const string EVENTNAME = "roar";

    // Use this for initialization
    void Start ()
    {
        m_spine.AddAniCallBack(OnAniCallBack);
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update ()
    {
		if (m_skillEffect.gameObject.activeSelf)
        {
            if (m_skillEffect.time >= m_skillEffect.main.duration)
            {
                m_skillEffect.Stop();
                m_skillEffect.gameObject.SetActive(false);
            }
        }
	}

    void OnAniCallBack(string name)
    {
        if (name == EVENTNAME)
        {
            m_skillEffect.gameObject.SetActive(true);
            m_skillEffect.Stop();
            m_skillEffect.Play();
            SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level1BossRoar);
        }
    }
}
