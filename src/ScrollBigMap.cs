/*
 * Scrolls the map camera vertically by touch drag, with a glide that eases off after release, and
 * turns taps on objects tagged BigMapClick into OnClick calls. Update turns the touch count into
 * one-frame press and release edges, then raycasts on press, runs ProcessMapTouch, and on release
 * clicks the trigger pressed earlier. MoveCamer clamps the camera and sets the top and bottom
 * flags.
 */
using UnityEngine;

public class ScrollBigMap : MonoBehaviour {
    public static ScrollBigMap s_instance = null;
    public static ScrollBigMap Instance { get { return s_instance; } }

    public float m_scrollSpeed = 1;

    private Vector3 m_lastTouchPos;
    private bool m_dragon;

    private bool m_scrolling;
    private float m_scrollTime;
    private float m_scrollTotalTime;
    private Vector3 m_scrollVec;

    public float m_sceneMaxHeight = 105;
    private bool m_curFrameTouchDown;
    private bool m_curFrameTouchUp;

    private bool m_reachTop;
    private bool m_reachBottom;

    private const string HITOBJTAG = "BigMapClick";
    private BaseClickTriger m_downObj;

    public bool ReachTop { get { return m_reachTop; } }
    public bool ReachBottom { get { return m_reachBottom; } }

    void Start()
    {
        s_instance = this;
        InitCameraPos();

        var game = GameInstance.Instance;
        SoundInstance.Instance.PlayBigMapBGM();
        // 主动求关卡为选择进入地图，请求登陆界面
        if (GameInstance.Instance.m_levelChapter == -1 && GameInstance.Instance.m_levelSection == -1)
        {
            LoginUI.Show();
        }
    }

    void InitCameraPos()
    {
        // The orthographic size is half the view height, so the view is always 13 units wide: at
        // 1920x1080 the ratio is 1.78, giving a size of about 11.56.
        float ratio = (float)Screen.height / Screen.width;
        Camera.main.orthographicSize = 10 * 1.3f * ratio/2;

        m_reachTop = false;
        m_reachBottom = false;
        // The camera starts at y equal to its orthographic size, so the view's lower edge sits at
        // y 0, the lowest spot MoveCamer allows.
        if (GameInstance.Instance.m_levelChapter == -1 || GameInstance.Instance.m_levelChapter == 0)
        {
            // 进来选关应该是地图底部，进的第一关，地图底部
            Camera.main.gameObject.transform.position = new Vector3(0, Camera.main.orthographicSize, -10);
            m_reachBottom = true;
        }

        // 第0关第0节是用来过度的最后一关
        if (PlayerData.Instance().GetLevelStar(GameConfig.GuideChapter, GameConfig.GuideSection)==0)
        {
            // The top limit is made equal to the bottom limit, so the map cannot scroll at all.
            m_reachTop = true;
            m_sceneMaxHeight = Camera.main.orthographicSize;
        }
    }

    private void OnDestroy()
    {
        s_instance = null;
    }

    void Update()
    {
        // Presses are ignored while BigMapUIManager reports a UI on top, but releases are still
        // detected.
        m_curFrameTouchDown = TouchDown() && !BigMapUIManager.Instance.UITop();
        m_curFrameTouchUp = TouchUp();

        if (!m_dragon && m_curFrameTouchDown)
        {
            m_downObj = null;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] results = Physics.RaycastAll(ray, 100f);

            foreach (var hit in results)
            {
                if (hit.transform.gameObject.tag == HITOBJTAG)
                {
                    var triger = hit.transform.gameObject.GetComponent<BaseClickTriger>();
                    m_downObj = triger;
                }
            }
        }

        ProcessMapTouch();

        // ProcessMapTouch has already cleared m_dragon on the release frame, so this branch runs
        // on every release.
        if (!m_dragon && m_curFrameTouchUp)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] results = Physics.RaycastAll(ray, 100f);

            foreach (var hit in results)
            {
                if (hit.transform.gameObject.tag == HITOBJTAG)
                {
                    var triger = hit.transform.gameObject.GetComponent<BaseClickTriger>();

                    // A click fires only when the release hits the same trigger that was pressed
                    // and no drag step cleared m_downObj.
                    if (m_downObj == triger)
                    {
                        triger.OnClick();
                    }
                }
            }
            m_downObj = null;
        }
    }

    void ProcessMapTouch()
    {
        // A press starts a drag and cancels any glide; the early return means the press frame
        // never moves the camera.
        if (m_curFrameTouchDown) {
            m_dragon = true;
            m_scrolling = false;
            m_scrollVec = Vector3.zero;

            m_lastTouchPos = TouchScreenPos();

            return;
        } else if (m_dragon && m_curFrameTouchUp){
            m_dragon = false;
            // On release, the last drag step becomes the glide's starting step, and the glide
            // lasts |step| / m_scrollSpeed seconds: a step of 2 at speed 1 glides for 2 seconds.
            if (Mathf.Abs(m_scrollVec.y) > 0) {
                m_scrolling = true;
                m_scrollTotalTime = Mathf.Abs(m_scrollVec.y) / m_scrollSpeed;
                m_scrollTime = 0;
            }
        }

        Vector3 move = Vector3.zero;

        if (m_dragon){
            Vector3 currentTouchPos = TouchScreenPos();

            var pixelDis = (currentTouchPos - m_lastTouchPos).magnitude;
            // Movement under 3 pixels keeps m_lastTouchPos unchanged, so slow drags build up until
            // they pass the threshold.
            if (pixelDis >= 3) {
                m_scrollVec = Camera.main.ScreenToWorldPoint(m_lastTouchPos) - Camera.main.ScreenToWorldPoint(currentTouchPos);
                m_lastTouchPos = currentTouchPos;
                // A drag is no tap: its release clicks nothing.
                m_downObj = null;

                move.y  = m_scrollVec.y;
            }
        } else if (m_scrolling) {
            m_scrollTime += Time.deltaTime;

            if (m_scrollTime >= m_scrollTotalTime) {
                m_scrolling = false;
                m_scrollTime = m_scrollTotalTime;
            }

            // The per-frame step falls linearly from the last drag step to zero: a step of 2 over
            // 2 seconds moves 1 per frame at the 1-second mark.
            move.y = Mathf.Lerp(m_scrollVec.y, 0, m_scrollTime / m_scrollTotalTime);
        }

        if (move != Vector3.zero) {
            MoveCamer(move);
        }
    }

    void MoveCamer(Vector3 move) {
        m_reachTop = false;
        m_reachBottom = false;

        // y边界
        if (Camera.main.gameObject.transform.position.y + move.y <= Camera.main.orthographicSize) {
            // Keeps the camera centre between the orthographic size and m_sceneMaxHeight; the top
            // check runs second, so it wins when both apply.
            move.y = Camera.main.orthographicSize - Camera.main.gameObject.transform.position.y;
        }
        if (Camera.main.gameObject.transform.position.y + move.y >= m_sceneMaxHeight) {
            move.y = m_sceneMaxHeight - Camera.main.gameObject.transform.position.y;
        }

        float limitClose = 0.5f;
        // The flags test the position before this move, within 0.5 units.
        if (Mathf.Abs(Camera.main.gameObject.transform.position.y - Camera.main.orthographicSize)<= limitClose)
            m_reachBottom = true;

        if (Mathf.Abs(Camera.main.gameObject.transform.position.y - m_sceneMaxHeight)<= limitClose)
            m_reachTop = true;

        Camera.main.gameObject.transform.position += move;
    }

    bool m_touchDown;
    /// <summary>
    /// Returns true only on the frame the touch count rises from zero, and m_touchDown stays set
    /// until TouchUp sees no touches.
    /// </summary>
    bool TouchDown(){
        if (m_touchDown){
            return false;
        } else {
            m_touchDown = Input.touchCount > 0;
            return m_touchDown;
        }
    }

    bool TouchUp(){
        if (m_touchDown && Input.touchCount == 0){
            m_touchDown = false;
            return true;
        }

        return false;
    }

    Vector3 TouchScreenPos(){
        if (Input.touchCount == 0){
            return Vector3.zero;
        } else {
            return Input.GetTouch(0).position;
        }
    }
}
