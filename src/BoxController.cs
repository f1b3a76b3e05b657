/*
 * Moves a box on the scene grid one cell per push, sliding it smoothly between cell centres.
 * OnMoved accepts a direction only when the box is idle and the neighbour is a valid grid cell;
 * Update then lerps over m_speed seconds, snaps to the target, stores the new cell and raises
 * OnEnterGrid. Placement depends on difficulty: a random free interior cell, or cell (100,100).
 * Start must run first, since it fills the offset table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoxController : MonoBehaviour {

	/// <summary>
	/// Shared box cell; during a slide it already holds the destination while m_gridPos keeps the
	/// origin.
	/// </summary>
	public static Vector2Int CurGridPos;
	public static Action<Vector2Int> OnEnterGrid;

	private static BoxController s_instance = null;

	//存状态
	enum STATE
	{
		S_None, //无状态
		S_Idle, //闲置
		S_Moving //移动中
	}
	
	//箱子当前的位置
	public Vector2Int m_gridPos;
	private Vector2Int m_nextGrid;
	private Vector2Int[] m_offset;

	private STATE m_state;

	private float m_moveTime;
	private float m_speed;

	public static BoxController Instance
	{
		get
		{
			return s_instance;
		}
	}

	void Start () {

		s_instance = this;

		// Indexed by DIRECTION cast to int; Down adds 1 to y and Up subtracts 1.
		m_offset = new Vector2Int[5];
		m_offset[(int)DIRECTION.D_Down] = new Vector2Int(0, 1);
		m_offset[(int)DIRECTION.D_Up] = new Vector2Int(0, -1);
		m_offset[(int)DIRECTION.D_Left] = new Vector2Int(-1, 0);
		m_offset[(int)DIRECTION.D_Right] = new Vector2Int(1, 0);
	}

	void OnDestroy()
	{
		s_instance = null;
	}
	
	void Update () {
		if (m_state == STATE.S_Moving)
		{
			Vector3 fromPos = Scene.GetGridCenterPos(m_gridPos, Scene.BoxLayer);
			Vector3 toPos = Scene.GetGridCenterPos(m_nextGrid, Scene.BoxLayer);
			// With m_speed 0.5 and 0.1 s frames the lerp fraction runs 0, 0.2 … 0.8, then the box
			// snaps to the target.
			if (m_moveTime >= m_speed)
			{
				transform.position = toPos;
				CurGridPos = m_gridPos = m_nextGrid;
				m_state = STATE.S_Idle;
				OnEnterGrid(m_gridPos);
			}
			else
			{
				transform.position = Vector3.Lerp(fromPos, toPos, m_moveTime/m_speed);
			}
			
			m_moveTime += Time.deltaTime;
		}
	}

	//不同的难度，设置不同的箱子速度 -- 位置不同的话，敌人要调整
	public void OnGameModelChanged()
	{
		// The hero speed value is used as the time to cross one cell.
		if (GameFlowController.Instance.Difficult) {
			m_speed = Hero.Instance.HeroSpeed;
			//箱子要掉落在空地里面
			GeneratePos();
		} else {
			SetGridPos(new Vector2Int(100, 100));
		}
	}

	//存位置
	private void SetGridPos(Vector2Int grid)
	{
		CurGridPos = m_gridPos = grid;
		transform.position = Scene.GetGridCenterPos(m_gridPos, Scene.BoxLayer);
	}

	private Vector2Int GetRandomValidGrid()
	{
		List<Vector2Int> validGrids = new List<Vector2Int> ();
		
		// The outer ring is skipped, so a 7x5 grid gives 5x3 = 15 candidates, before reward, skill
		// and hero cells are removed.
		for (int c = 1; c < Scene.ColCount - 1; c++) {
			for (int r = 1; r < Scene.RowCount - 1; r++) {
				validGrids.Add(new Vector2Int(c, r));
			}
		}
		
		foreach (var t in GameFlowController.Instance.m_attckGrids.m_rewards) {
			validGrids.Remove(t.m_gridPos);
		}
		
		var skillGrids = SkillTool.GetSkillValidGrid ();
		
		foreach (var t in skillGrids) {
			validGrids.Remove(t);
		}
		
		validGrids.Remove (HeroWalk.CurGridPos);

		// (-1,-1) means no free cell; GeneratePos then logs and leaves the box in place.
		if (validGrids.Count == 0) {
			return new Vector2Int(-1, -1);
		}
		
		return validGrids[UnityEngine.Random.Range(0, validGrids.Count)];
	}

	//生成就是改变位置

	public void GeneratePos()
	{
		var v = GetRandomValidGrid ();
		if (v.x < 0) {
			Debug.LogError("box grid generate fail!");
			return;
		}
		SetGridPos(v);
	}

	public bool IsEdge()
	{
		return m_gridPos.x == 0 || m_gridPos.x == Scene.ColCount - 1
			|| m_gridPos.y == 0 || m_gridPos.y == Scene.RowCount - 1;
	}

	public bool CanMoveToDir(DIRECTION direction)
	{
		if (m_state == STATE.S_Moving) {
			return false;
		}

		Vector2Int newGridPos = m_gridPos + m_offset[(int)direction];
		bool bCan = Scene.IsValidGrid (newGridPos);
		return bCan;
	}


	public void OnMoved(DIRECTION direction)
	{
		if (!CanMoveToDir(direction)) {
			return;
		}

		m_nextGrid = m_gridPos + m_offset[(int)direction];
		m_moveTime = 0;
		m_state = STATE.S_Moving;

		CurGridPos = m_nextGrid;
	}
}
