/*
 * Drives one projectile of a machine-gun style skill. Init picks a random spawn delay, a target
 * cell jittered around config.m_targetGrid, a start at the boss target point, a flight time from
 * distance and speed, and a random arc height. Update waits out the delay, then each frame moves
 * the particle along a straight lerp from source to target, lifted by m_curve times the arc
 * height, and tests the hero for a hit. When the flight time runs out the particle reports to
 * MachineGunController and destroys itself.
 */
using UnityEngine;

public class BombParticle : MonoBehaviour
{
    public SpriteRenderer m_render;
    public AnimationCurve m_curve;
    float m_delay = 0;
    Vector2 m_volumen;
    Vector3 m_targetPos;
    Vector3 m_srcPos;
    float m_life;
    float m_elapsed;
    float m_curveHeight;
    SkillBaseConfig m_skillCfg;

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
        // The sprite object is switched on when the delay expires; until then the particle neither
        // moves nor checks hits.
        if (m_delay > 0)
        {
            m_delay -= Time.deltaTime;
            if (m_delay <= 0)
            {
                m_render.gameObject.SetActive(true);
            }
            return;
        }
        m_elapsed += Time.deltaTime;
        if (m_elapsed >= m_life)
        {
            LifeEnd();
        }
        else
        {
            float normalTime = m_elapsed / m_life;
            Vector3 destPos = Vector3.Lerp(m_srcPos, m_targetPos, normalTime);
            // The lift is m_curveHeight * m_curve(t); e.g. a height of 2 and a curve value of 0.5
            // at t = 0.5 raise the midpoint by 1 unit.
            destPos.y += m_curveHeight * m_curve.Evaluate(normalTime);
            this.transform.position = destPos;
            // The hit test runs on every moving frame, so the hero loses 1 HP on each frame of
            // overlap.
            CheckHitHero();
        }
    }

    public void Init(MachineGunConfig config)
    {
        m_skillCfg = config;
        m_delay = Random.Range(config.m_bornRang.x, config.m_bornRang.y);

        //target 
        Vector3 targetPos = Scene.GetGridCenterPos(config.m_targetGrid, Scene.BombParticleLayer);
        targetPos.x += Random.Range(-config.m_rangRandom.x, config.m_rangRandom.x) * Scene.GridWidth;
        targetPos.y += Random.Range(-config.m_rangRandom.y, config.m_rangRandom.y) * Scene.GridHeight;
        this.m_targetPos = targetPos;

        //src
        this.m_srcPos = Boss.Instance.GetTargetPos();
        this.m_srcPos.z = Scene.BombParticleLayer;
        this.transform.position = m_srcPos;

        float distance = (m_targetPos - m_srcPos).magnitude;
        // FrozenFlyObjFactor scales the speed, so a smaller factor gives a longer flight; e.g. a
        // distance of 6 at speed 4 plus a random 0..2 gives a life between 1 and 1.5 seconds.
        float realSpeed = (config.m_speed+Random.Range(0, config.m_speedRandom)) * AttackBulletManager.Instance().FrozenFlyObjFactor(); ;
        m_life = distance / realSpeed;

        m_curveHeight = Random.Range(0, 3 * Scene.GridHeight);

        // m_volumen is the sprite size scaled by the renderer object's local scale and serves as
        // the hit box size.
        m_volumen = m_render.size;
        m_volumen.x *= m_render.gameObject.transform.localScale.x;
        m_volumen.y *= m_render.gameObject.transform.localScale.y;
    }

    void LifeEnd()
    {
        MachineGunController.Instance.OnParticleEnd(this);
        GameObject.Destroy(this.gameObject);
    }

    void CheckHitHero()
    {
        if (SkillTool.CheckSkillHitHero(transform.position, m_volumen, m_skillCfg.m_skillType))
            Hero.Instance.DeltaHP(-1, m_skillCfg.m_skillType);
    }
}
