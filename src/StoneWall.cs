/*
 * Places one wall obstacle. Init picks a random prefab variant, resolves the configured cell
 * through StoneWallController and moves the wall to that cell's center on the hero layer.
 */
using UnityEngine;

public class StoneWall : MonoBehaviour
{
    public GameObject[] m_graveStonePrefabs;
    public Vector2Int m_gridPos;
    public GameObject m_bombEffectPrefab;
    private SkillBaseConfig m_skillCfg;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(StoneWallConfig config)
    {
        m_skillCfg = config;
        int r = Random.Range(0, m_graveStonePrefabs.Length);
        var graveStone = m_graveStonePrefabs[r];

        GameObject obj = GameObject.Instantiate(graveStone, transform);
        obj.SetActive(true);

        Vector2Int pos = config.GetBornGrid();
        // Runs before the controller adds this wall to its list, so the wall is not counted as
        // occupying its own candidate cell.
        Vector2Int grid = StoneWallController.Instance.GetValidGridPos(pos);


        // Offsets the child's depth by -0.01 per row, so row 3 gets z -0.03 and walls are layered
        // by row.
        obj.transform.localPosition = new Vector3(0, 0,grid.y*-0.01f);

        m_gridPos = grid;
        transform.position = Scene.GetGridCenterPos(m_gridPos, Scene.HeroLayer);

        SoundInstance.Instance.PlayBattleEffect(BattleEffect.BE_Level4BraveStand);
    }
    public void PlayBreakEffect()
    {
        Vector3 pos= gameObject.transform.position;
        Utils.PlayEffectObj(m_bombEffectPrefab, pos, 5);
    }
};
