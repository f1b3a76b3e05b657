/*
 * Controls one fire tile on a grid cell. An intro phase reveals the fire effect and starts the
 * optional extra effect and the looping sound. A burn phase then damages an overlapping hero each
 * frame until its life runs out. At the end the tile either hands off to the extra effect's out
 * animation, which calls DestroyObj back, or destroys itself at once; in both cases
 * FirewallController is told to drop it.
 */
using UnityEngine;

public class Firewall : MonoBehaviour
{
    public Vector2Int m_gridPos;
    private const float ActionTime = 1.5f; // 前过场时间
    private float m_preElapsedTime;
    float m_life;
    /// <summary>
    /// Intro length in seconds: the fire effect appears at ActionTime (1.5 s) and burning starts at
    /// this time (2.6 s).
    /// </summary>
    float m_preAniTime = 2.6f;
    private bool m_initAni = true;

    private GameObject m_fireEffect;
    private Vector2 m_volume;
    private FirwallExtraEffect m_firwallExtraEffect;
    private AudioSource m_fireLoopAudio;

    private SkillBaseConfig m_skillCfg;

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        // Stops the loop audio even when the object is destroyed from outside, such as by the
        // controller's Clear.
        CloseVoiceEffect();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_initAni)
        {
            m_preElapsedTime += Time.deltaTime;
            if (m_preElapsedTime >= ActionTime)
            {
                m_fireEffect.gameObject.SetActive(true);
            }
            if (m_preElapsedTime >= m_preAniTime)
            {
                m_initAni = false;
                if (m_firwallExtraEffect)
                {
                    m_firwallExtraEffect.StartBurn();
                }
                m_fireLoopAudio = SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallLoop, true, true);
            }
        }
        else
        {
            float prelife = m_life;
            m_life -= Time.deltaTime;
            if (m_life <= 0f)
            {
                // The prelife check makes OnObjectOver run only on the frame when life crosses
                // zero, because Update keeps running afterwards while the out animation plays.
                if (prelife > 0f)
                {
                    OnObjectOver();
                }
            }
            else
            {
                CheckHitHero();
            }
        }
    }

    public void Init(FireWallConfig config)
    {
        m_skillCfg = config;
        Vector2Int bornGrid = config.GetBornGrid();
        // This needs FirewallController.Instance to exist; the controller later reads the chosen
        // cell back to avoid stacking firewalls.
        Vector2Int validBornGrid = FirewallController.Instance.GetValidGridPos(bornGrid);
        m_gridPos = validBornGrid;
        m_life = config.m_life;
        m_volume = new Vector2(Scene.GridWidth / 2f, Scene.GridHeight / 2f);
        transform.position = Scene.GetGridCenterPos(validBornGrid, Scene.FirewallLayer);
        m_fireEffect = GameObject.Instantiate(config.m_fireEffectPrefab, transform);
        m_fireEffect.SetActive(false);
        GameObject outEffectPre = config.GetPreEffect();
        if (outEffectPre)
        {
            GameObject outEffectObj = GameObject.Instantiate(outEffectPre, transform);
            outEffectObj.SetActive(true);
            Vector3 pos = Scene.GetGridWorldPos(config.GetEffectPos(), Scene.FirewallLayer - 0.1f);
            m_firwallExtraEffect = outEffectObj.GetComponent<FirwallExtraEffect>();
            // Passing ActionTime as the delay starts the coming animation when the fire effect
            // appears; DestroyObj is its completion callback.
            m_firwallExtraEffect.Init(pos, m_life, ActionTime, DestroyObj);
        }
    }

    void CheckHitHero()
    {
        if (SkillTool.CheckSkillHitHero(transform.position, m_volume, m_skillCfg.m_skillType))
        {
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
        }
    }

    void OnObjectOver()
    {
        CloseVoiceEffect();
        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level2FirewallEnd, false, true);
        if (m_firwallExtraEffect)
        {
            m_firwallExtraEffect.PlayOutAni();
            m_fireEffect.gameObject.SetActive(false);
        }
        else
        {
            DestroyObj();
        }
    }

    // 动画播放完播放的事件
    void DestroyObj()
    {
        FirewallController.Instance.OnFirewallEnd(this);
        Destroy(this.gameObject);
    }

    void CloseVoiceEffect()
    {
        if (m_fireLoopAudio)
        {
            m_fireLoopAudio.Stop();
            m_fireLoopAudio = null;
        }
    }
}
