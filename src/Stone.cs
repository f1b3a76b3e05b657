/*
 * Runs one thrown-turnip attack through fixed steps. Init puts an aim marker on the hero, picks a
 * left or right thrower animation and starts S_Follow. In S_Follow the marker tracks the hero for
 * m_followTime seconds, then locks onto the hero's cell. The thrower's "over" event clears
 * m_delayTime, which lets S_WaitShoot launch the projectile toward that cell. S_Shoot moves it at
 * constant speed and can hit the hero once; on arrival it leaves the idle object and enters
 * S_Stone, the step StoneController reports as an occupied cell.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    enum Step
    {
        S_None,
        S_Follow,
        S_WaitShoot,
        S_Shoot,
        S_Stone

    };

    /// <summary>
    /// The locked target cell. It stays (-1,-1) until following ends; StoneController then uses it
    /// to list and remove this stone.
    /// </summary>
    public Vector2Int m_targetPos = new Vector2Int(-1, -1);
    public GameObject m_aimObj;
    public GameObject m_luoboIdleObj;
    public SpineHelper m_spine;
    private float m_followTime;
    private float m_delayTime;
    private float m_speed;
    private Vector3 m_flyFrom;
    private Vector3 m_flyTo;
    private float m_flyTime;
    private float m_flyTimeTotal;
    /// <summary>
    /// Set on the first hero hit, so one throw deals damage at most once.
    /// </summary>
    private bool m_hit;

    private SpineHelper m_level3BossBackSPine;

    public SpineHelper m_luoboL;
    public SpineHelper m_luoboR;
    SpineHelper m_luobo;

    bool m_left=false;

    private Step m_step;
    private SkillBaseConfig m_skillCfg;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (m_step)
        {
            case Step.S_Follow:
                // While following, the marker tracks the hero's exact world position; only the
                // final lock snaps it to the cell center.
                m_aimObj.transform.position = new Vector3(Hero.Instance.transform.position.x, Hero.Instance.transform.position.y, Scene.StoneLayer);
                m_followTime -= Time.deltaTime;
                if (m_followTime <= 0)
                {
                    m_step = Step.S_WaitShoot;
                    m_targetPos = HeroWalk.CurGridPos;
                    m_aimObj.transform.position = Scene.GetGridCenterPos(m_targetPos, Scene.StoneLayer);
                    m_level3BossBackSPine.PlayAni("rengluobu");
                    m_luobo.gameObject.SetActive(true);
                    m_luobo.PlayAni("rengluobu");
                }
                break;
            case Step.S_WaitShoot:
                // m_delayTime starts at 1 in Init and is changed only by the "over" event, which
                // sets it to 0. The throw therefore waits for the thrower animation rather than
                // counting down.
                if (m_delayTime <= 0)
                {
                    m_step = Step.S_Shoot;
                    // A fallback launch point, used when no start object with the expected name
                    // exists in the scene.
                    m_flyFrom = Scene.GetGridCenterPos(new Vector2Int(3, -3), Scene.StoneLayer);
                    string lr = m_left? "L" : "R";
                    string posName = "Level3_Stone_Fly_Start_Pos_" + lr ;
                    GameObject startFlyObj = GameObject.Find(posName);
                    if (startFlyObj)
                    {
                        m_flyFrom = new Vector3(startFlyObj.transform.position.x, startFlyObj.transform.position.y, Scene.StoneLayer);
                    }
                    m_flyTo = m_aimObj.transform.position;
                    m_flyTime = 0;
                    // Flight time is distance divided by speed; for example, 6 units at speed 3
                    // gives 2 seconds.
                    m_flyTimeTotal = (m_flyTo - m_flyFrom).magnitude / m_speed;
                    m_spine.gameObject.SetActive(true);
                    m_spine.gameObject.transform.position = m_flyFrom;

                    SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3TurnipDrop);
                }
                break;
            case Step.S_Shoot:
                m_flyTime += Time.deltaTime;
                if (m_flyTime >= m_flyTimeTotal)
                {
                    m_step = Step.S_Stone;
                    // Time is clamped so the lerp below puts the projectile exactly on the target
                    // on the landing frame. That frame still runs the hit check and moves the idle
                    // object there.
                    m_flyTime = m_flyTimeTotal;
                    m_aimObj.SetActive(false);
                    m_spine.Triger("idle");
                    m_spine.gameObject.SetActive(false);
                    m_luoboIdleObj.SetActive(true);
                    // Landing clears the attack grid at the target cell.
                    GameFlowController.Instance.m_attckGrids.KillAttckGridByPos(m_targetPos);
                    SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level3TurnipDown);
                }
                m_spine.gameObject.transform.position = Vector3.Lerp(m_flyFrom, m_flyTo, m_flyTime / m_flyTimeTotal);

                CheckHitHero();
                m_luoboIdleObj.transform.position = m_spine.gameObject.transform.position;
                break;

        }
    }

    public void Init(StoneConfig config)
    {
        m_skillCfg = config;
        m_followTime = config.m_followTime;
        m_delayTime = 1;
        // Speed is scaled by the frozen factor read once at creation, so later changes to that
        // factor do not affect this throw.
        m_speed = config.m_speed * AttackBulletManager.Instance().FrozenFlyObjFactor();

        m_aimObj.SetActive(true);
        m_aimObj.transform.position = new Vector3(Hero.Instance.transform.position.x, Hero.Instance.transform.position.y, Scene.StoneLayer);




        m_spine.gameObject.SetActive(false);
        m_luoboIdleObj.SetActive(false);

        m_step = Step.S_Follow;
        var spine = Boss.Instance.FindRenderObjChild("sp_spine");
        m_level3BossBackSPine = spine.GetComponent<SpineHelper>();

        m_left = Random.Range(0, 2) == 0;
        SpineHelper luobo = m_left? m_luoboL : m_luoboR;
        // Copies the chosen thrower template under this object at the template's world position,
        // so each stone gets its own animation and callback.
        GameObject go = GameObject.Instantiate(luobo.gameObject, transform);
        go.transform.position=luobo.gameObject.transform.position;
        m_luobo = go.GetComponent<SpineHelper>();
        m_luobo.AddAniCallBack(OnLuoboSpineEvent);
        m_luobo.gameObject.SetActive(false);
    }

    /// <summary>
    /// The thrower's "over" event hides the copy and releases the S_WaitShoot wait.
    /// </summary>
    private void OnLuoboSpineEvent(string name)
    {
        if (name == "over")
        {
            m_luobo.gameObject.SetActive(false);
            m_delayTime = 0;
        }
    }

    public bool IsStonePhase()
    {
        return m_step==Step.S_Stone;
    }


    private void CheckHitHero()
    {
        if (m_hit)
        {
            return;
        }
        // The hit area extends half a cell on each axis around the projectile.
        if(SkillTool.CheckSkillHitHero(m_spine.gameObject.transform.position,
                    new Vector2(Scene.GridWidth / 2, Scene.GridHeight / 2),
                    m_skillCfg.m_skillType))
        {
            m_hit = true;
            Hero.Instance.DeltaHP(-1,m_skillCfg.m_skillType);
        }
    }

};
