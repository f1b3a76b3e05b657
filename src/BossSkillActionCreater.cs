/*
 * Singleton factory for the animated figure that appears at a board edge when a skill is cast.
 * CreateAction picks a prefab and offset from the side the grid lies on, instantiates it under the
 * given parent at the grid center plus that offset, and returns its SpineHelper, flipped for the
 * left side.
 */
using UnityEngine;

public class BossSkillActionCreater : MonoBehaviour
{
    public GameObject m_leftRightPrefab;
    public GameObject m_topPrefab;
    public GameObject m_bottomPrefab;
    public GameObject m_leftRightRayPrefab;

    public static BossSkillActionCreater Instance { get { return s_instance; } }
    private static BossSkillActionCreater s_instance = null;

    // Use this for initialization
    void Start ()
    {
        s_instance = this;
	}

    private void OnDestroy()
    {
        s_instance = null;
    }

    public SpineHelper CreateAction(Vector2Int grid, Transform parent, SkillType skillType)
    {
        GameObject actionPrefab;
        Vector3 posAdjust;
        // Column -1 lies left of the board, column ColCount right of it and row -1 above; anything
        // else gets the bottom prefab. Ray skills use the ray variant on the left and right sides
        // only.
        if (grid.x == -1)
        {
            actionPrefab = skillType == SkillType.ST_Ray ? m_leftRightRayPrefab : m_leftRightPrefab;
            posAdjust = new Vector3(-0.22f, -0.35f, -1);
        }
        else if(grid.x == Scene.ColCount)
        {
            actionPrefab = skillType == SkillType.ST_Ray ? m_leftRightRayPrefab : m_leftRightPrefab;
            posAdjust = new Vector3(0.22f, -0.35f, -1);
        }
        else if(grid.y == -1)
        {
            actionPrefab = m_topPrefab;
            posAdjust = new Vector3(0, 0.82f, 5.5f);
        }
        else
        {
            actionPrefab = m_bottomPrefab;
            posAdjust = new Vector3(0, -2, -1);
        }
        // Depth shifts by -0.01 per row, with the row clamped to 0..RowCount; e.g. row 3 moves z
        // by -0.03, so lower rows get a smaller z.
        float clamp_z = Mathf.Clamp(grid.y, 0, Scene.RowCount);
        posAdjust.z += clamp_z * -0.01f;

        GameObject actionObj = GameObject.Instantiate(actionPrefab, parent);
        actionObj.SetActive(true);
        actionObj.transform.position = Scene.GetGridCenterPos(grid) + posAdjust;
        SpineHelper spine = actionObj.GetComponent<SpineHelper>();
        spine.FlipX = (grid.x == -1);
        return spine;
    }
}
