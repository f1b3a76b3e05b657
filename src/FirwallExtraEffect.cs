/*
 * Plays the side animation that goes with a firewall. After a delay it shows one randomly chosen
 * spine and plays a left or right coming animation. While burning it steps through that spine's
 * three slot images. On request it plays an out animation and invokes the callback given in Init.
 */
using UnityEngine;
using System;

public class FirwallExtraEffect : MonoBehaviour
{
    public Animator m_animator;
    public SpineHelper[] m_spines;

    bool m_left;
    /// <summary>
    /// Stays negative until StartBurn, which keeps the image stepping idle.
    /// </summary>
    float m_elapsed = -1;
    float m_life;
    Action m_overCallBack;
    int m_imageIndex;
    float m_preTime;
    int m_actionIndex;
    private const int SPRITECOUNT = 3;
    AudioSource m_audio;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(m_preTime > 0f)
        {
            m_preTime -= Time.deltaTime;
            if(m_preTime <= 0f)
            {
                PlayComing();
            }
            return;
        }

        if(m_elapsed < 0f)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        if(m_elapsed >= m_life)
        {
            return;
        }

        // Life is split into thirds: with a life of 6, slot 0 gives way to slot 1 at 2 s and slot
        // 1 gives way to slot 2 at 4 s. The elapsed >= life check keeps the index from passing 2.
        float aniPercent = m_elapsed / m_life;
        float target = (m_imageIndex + 1) / (float)SPRITECOUNT;
        if(aniPercent >= target)
        {
            m_spines[m_actionIndex].SetSlotColorByIndex(m_imageIndex, Color.clear);
            ++m_imageIndex;
            m_spines[m_actionIndex].SetSlotColorByIndex(m_imageIndex, Color.white);
        }
    }

    void PlayComing()
    {
        m_spines[m_actionIndex].gameObject.SetActive(true);
        m_spines[m_actionIndex].FreshData();
        // Only slot 0 stays visible at first; Update reveals the others in turn.
        for(int i = 1; i < SPRITECOUNT; ++i)
        {
            m_spines[m_actionIndex].SetSlotColorByIndex(i, Color.clear);
        }
        Vector3 pos = m_spines[m_actionIndex].transform.localPosition;
        // Depth comes from world y; for example, y = 3 gives a local z of 0.03.
        pos.z = transform.position.y * 0.01f;
        m_spines[m_actionIndex].transform.localPosition = pos;

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        m_animator.speed = 1f;
        if (m_left)
        {
            m_animator.Play("LeftComing");
        }
        else
        {
            m_animator.Play("RightComing");
        }
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallGrill, false, false);
    }

    public void RandomSprite()
    {
        m_actionIndex = UnityEngine.Random.Range(0, m_spines.Length);
    }

    public void Init(Vector3 pos, float life, float preTime, Action overCallBack)
    {
        m_preTime = preTime;
        // Positions at or left of x = 0 use the left animations.
        m_left = pos.x <= 0;
        m_life = life;
        m_overCallBack = overCallBack;
        transform.position = pos;
        // The animator stays frozen and the children stay hidden until PlayComing.
        m_animator.speed = 0f;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        RandomSprite();
    }

    public void StartBurn()
    {
        m_elapsed = 0f;
        m_audio = SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallBBQ, true, false);
    }

    public void PlayOutAni()
    {
        if (m_left)
        {
            m_animator.Play("LeftOut");
        }
        else
        {
            m_animator.Play("RightOut");
        }
        if (m_audio)
        {
            m_audio.Stop();
            m_audio = null;
        }
    }

    public void OnOutEvent()
    {
        // Invokes the Init callback, which for Firewall destroys the wall.
        m_overCallBack();
    }
}
