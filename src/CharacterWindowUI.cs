/*
 * Builds a standalone character for a UI window and lets touch input turn it and move the camera
 * around it. Rendering creates a fresh root object with CharInfo and CharCtrl, fills it from
 * figure data outside the shop scene, and starts CheckLoading. CheckLoading waits for loading to
 * finish, then fixes layers and calls ResetCamera. ResetCamera and Reposition run CharacterPos,
 * which sets position, scale, kid mode and closest zoom per figure, and then CheckLimit, which
 * clamps camera height for the current field of view. Update turns one-finger drags into MoveChar
 * and two-finger pinches into CamZoom, and both of those end in CheckLimit.
 */
using UnityEngine;
using System.Collections;

public class CharacterWindowUI : MonoBehaviour
{
    /// <summary>
    /// Root of the character built by Rendering. It has no parent, so OnDestroy and each new
    /// Rendering destroy it explicitly.
    /// </summary>
    protected Transform m_Char;

    public Transform m_Cam;
    public Camera m_CamScript;

    /// <summary>
    /// Highest camera height CheckLimit allows outside kid mode: 0.2 below the character's current
    /// maximum height, or 0 before any character exists.
    /// </summary>
    private float m_MaxY
    {
        get
        {
            if (m_CharInfo != null)
                return m_CharInfo.MaxHeight_Now - 0.2f;
            return 0.0f;
        }
    }

    /// <summary>
    /// Height CamZoom steers the camera toward when zooming in: 0.15 above the face height, or 0
    /// before any character exists.
    /// </summary>
    private float m_FaceY
    {
        get
        {
            if (m_CharInfo != null)
                return m_CharInfo.FaceHeight + 0.15f;
            return 0.0f;
        }
    }

    public bool NowLoading
    {
        get
        {
            if (m_CharInfo != null && m_CharInfo.NowLoading)
                return true;
            return false;
        }
    }

    public string GetLoadingCheck()
    {
        // Unlike NowLoading, this does not check m_CharInfo for null, so call it only after
        // Rendering.
        return m_CharInfo.GetLoadingCheck();
    }

    protected Quaternion m_InitRotation = Quaternion.Euler(new Vector3(0, -172, 0));
    /// <summary>
    /// Field-of-view bounds. m_MaxZoom is the smallest angle, the closest view, and m_MinZoom is
    /// the widest. CamZoom keeps the field of view between them, and CharacterPos replaces
    /// m_MaxZoom per figure.
    /// </summary>
    protected float m_MaxZoom = 13;
    protected float m_MinZoom = 38;

    const float CamPosY_Nomal = 1.0f;
    const float CamPosY_Kid = 0.65f;

    protected bool m_isTouch;            // 터치중인가?
    protected bool m_isKid;              // 키즈인가?

    protected Vector2 m_Touch;           // 첫번째 입력 위치
    protected float m_touchDist;         // 제스처 기준 길이(제스처 최초 감지 시)

    protected CharInfo m_CharInfo;
    public Transform m_RotTaget;
    private Coroutine m_coroutine;
    private float m_AddMaxY;

    // 카메라 조작
    #region CAMERA HANDLE

    protected virtual void Awake()
    {
        m_CamScript.orthographicSize = 1.0f;
    }

    protected virtual void OnDestroy()
    {
        // The character is a separate root object, so it is not removed along with this component
        // and has to be destroyed here.
        if (m_Char != null)
            Destroy(m_Char.gameObject);
    }

    public void AddPreview()
    {
        m_Char.gameObject.AddComponent<Preview>();
    }

    public virtual void Rendering(FigureChar _Char, bool _isRare)
    {
        // Stop the previous waiter first. It reads m_CharInfo and m_Char from the fields, so if
        // left running it would also act on the new character.
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        if (m_Char != null)
            Destroy(m_Char.gameObject);

        GameObject new_MyChar = new GameObject();
        new_MyChar.name = "Window_Char";
        new_MyChar.layer = LayerMask.NameToLayer("Default");
        m_Char = new_MyChar.transform;
        m_Char.localPosition = new Vector3(0, 0.05f, 0);
        m_Char.localRotation = m_InitRotation;
        m_CharInfo = new_MyChar.AddComponent<CharInfo>();
        new_MyChar.AddComponent<CharCtrl>();

        if (SceneManager.NowScene != SCENE.SHOP)
            CustomFunction.InputCharInfo(m_CharInfo, _Char, _isRare);
        
        // This overload does not call ResetCamera. The camera is reset only once CheckLoading sees
        // that loading has finished.
        m_coroutine = StartCoroutine(CheckLoading());
    }

    public virtual void Rendering()
    {
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        if (m_Char != null)
            Destroy(m_Char.gameObject);

        GameObject new_MyChar = new GameObject();
        new_MyChar.name = "Window_Char";
        new_MyChar.layer = LayerMask.NameToLayer("Default");
        m_Char = new_MyChar.transform;
        m_Char.localPosition = new Vector3(0, 0.05f, 0);
        m_Char.localRotation = m_InitRotation;
        m_CharInfo = new_MyChar.AddComponent<CharInfo>();
        new_MyChar.AddComponent<CharCtrl>();

        // 상점 장비 미리보기 캐릭터는 장비 장착된상태로 보일 필요가 있다.
        if (SceneManager.NowScene != SCENE.SHOP)
            CustomFunction.InputCharInfo(m_CharInfo, PlayerInfo.Inst.GetFigureChar(), false);

        ResetCamera();
        m_coroutine = StartCoroutine(CheckLoading());
    }

    protected virtual System.Collections.IEnumerator CheckLoading()
    {
        // Polls once per frame until CharInfo reports that loading is done.
        while (m_CharInfo.NowLoading)
            yield return null;

        // Moves every transform under the character, root included, to the Default layer once all
        // parts exist, then frames the character with ResetCamera.
        ChangeLayer(m_Char.gameObject, "Default");
    
        ResetCamera();
    }

    private void ChangeLayer(GameObject _obj, string _layer)
    {
        int _angel = LayerMask.NameToLayer(_layer);
        foreach (Transform tr in _obj.GetComponentsInChildren<Transform>())
            tr.gameObject.layer = _angel;
    }

    public void RideSize_Kid()
    {
        // Applies the standard scale and closest zoom directly. The next CharacterPos, run by
        // ResetCamera or Reposition, replaces these values per figure.
        m_Char.localPosition = new Vector3(0, 0.05f, 0);
        m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        m_MaxZoom = 19.0f;
    }

    public void CharUpdate()
    {
        // Re-reads the player's figure into the existing CharInfo, so Rendering must have run
        // first. In the shop scene only the camera is reset.
        if (SceneManager.NowScene != SCENE.SHOP)
            CustomFunction.InputCharInfo(m_CharInfo, PlayerInfo.Inst.GetFigureChar(), false);

        ResetCamera();
    }

    /// <summary>
    /// A press records a touch position only while a touch is active, so a press with no touches
    /// leaves dragging off.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (pressed == true)
        {
            // 첫번째 터치인지 체크
            if (Input.touchCount > 0)
            {
                m_isTouch = true;
                m_Touch = Input.touches[0].position;
            }
        }
        else
        {
            m_isTouch = false;
        }
    }

    private void Update()
    {
        if(m_isTouch == true)
        {
            if (Input.touchCount == 1)
            {
                // The delta is previous minus current position, and the stored position advances
                // every frame.
                Vector2 temp = m_Touch - Input.touches[0].position;
                m_Touch = Input.touches[0].position;
                MoveChar(temp);
            }
            else if (Input.touchCount == 2)
            {
                // When the second finger lands, the baseline distance is reset, so the first pinch
                // frame gives a zero delta.
                if (Input.touches[1].phase == TouchPhase.Began)
                {
                    m_touchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                }

                float Dist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

                // Spreading the fingers gives a negative delta and zooms in. For example, a
                // distance going from 200 to 220 gives -20, which CamZoom turns into a
                // field-of-view change of -1.
                CamZoom(m_touchDist - Dist);
                m_touchDist = Dist;
            }
        }
    }

    /// <summary>
    /// If the figure matches none of the eight cases, the transform and zoom keep their previous
    /// values and only m_isKid is cleared.
    /// </summary>
    private void CharacterPos()
    {
        m_isKid = false;

        switch (m_CharInfo.Figure)
        {
            case FIGURE.F1:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                // Scale drops from 0.75 to 0.6 when DUALRIDING is equipped, and CharInfo is given
                // the same scale.
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 1.88f;
                m_MaxZoom = 19.0f;
                break;
            case FIGURE.F2:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 1.64f;
                m_MaxZoom = 19.0f;
                break;
            case FIGURE.F3:
                // FIGURE.F3 and FIGURE.M3 sit lower, use 1.1 scale by default, 0.75 with RIDING
                // (checked first) or 0.6 with DUALRIDING, set the kid flag and allow zooming only
                // to 25.
                m_Char.localPosition = new Vector3(0, -0.24f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.RIDING)) { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                else if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(1.1f, 1.1f, 1.1f); m_CharInfo.ChangeScale(1.1f); }
                m_AddMaxY = 0.37f;
                m_MaxZoom = 25.0f;
                m_isKid = true;
                break;
            case FIGURE.F4:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 1.78f;
                m_MaxZoom = 19.0f;
                break;
            case FIGURE.M1:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 1.96f;
                m_MaxZoom = 19.0f;
                break;
            case FIGURE.M2:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 2.14f;
                m_MaxZoom = 19.0f;
                break;
            case FIGURE.M3:
                m_Char.localPosition = new Vector3(0, -0.24f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.RIDING)) { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                else if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(1.1f, 1.1f, 1.1f); m_CharInfo.ChangeScale(1.1f); }
                m_AddMaxY = 2.08f;
                m_MaxZoom = 25.0f;
                m_isKid = true;
                break;
            case FIGURE.M4:
                m_Char.localPosition = new Vector3(0, 0.05f, 0);
                if (m_CharInfo.IsEquipItem(ACCESSORY_TYPE.DUALRIDING)) { m_Char.localScale = new Vector3(0.6f, 0.6f, 0.6f); m_CharInfo.ChangeScale(0.6f); }
                else { m_Char.localScale = new Vector3(0.75f, 0.75f, 0.75f); m_CharInfo.ChangeScale(0.75f); }
                m_AddMaxY = 2.08f;
                m_MaxZoom = 19.0f;
                break;
        }

        // Because && binds before ||, the height limit is 1.3636 in kid mode and 2.0 otherwise. A
        // taller character gets a transform scale of 1.5 / MaxHeight; for example, MaxHeight 2.5
        // gives 0.6.
        if (m_isKid == true && m_CharInfo.MaxHeight > 1.3636f || m_isKid == false && m_CharInfo.MaxHeight > 2.0f)
        {
            float scale = 1.5f / m_CharInfo.MaxHeight;
            m_Char.localScale = new Vector3(scale, scale, scale);
        }

        DEBUG.Log("페이스 위치" + m_FaceY);
    }

    /// <summary>
    /// Reads m_isKid, so it must run after CharacterPos.
    /// </summary>
    private void CheckLimit()
    {
        // At the widest view the height is fixed at 0.6 in kid mode and 0.95 otherwise. The exact
        // float comparison matches because ResetCamera and CamZoom's clamp assign m_MinZoom
        // itself.
        if (m_CamScript.fieldOfView == m_MinZoom)
        {
            if (m_isKid == true)
                m_Cam.position = new Vector3(m_Cam.position.x, 0.6f, m_Cam.position.z);
            else
                m_Cam.position = new Vector3(m_Cam.position.x, 0.95f, m_Cam.position.z);
        }
        else
        {
            float maxVar;
            float virVarYnomal;

            if (m_isKid == false)
            {
                // The upper bound is the lower of m_MaxY + 0.1 - 0.0125 * fov and 2 - 0.0285 *
                // fov. With fov 20 and a current max height of 1.8, that is min(1.45, 1.43) =
                // 1.43.
                maxVar = m_MaxY + 0.1f - 0.0125f * m_CamScript.fieldOfView;

                if (maxVar > 2 - 0.0285f * m_CamScript.fieldOfView)
                    maxVar = 2 - 0.0285f * m_CamScript.fieldOfView;

                if (m_Cam.position.y > maxVar)
                    m_Cam.position = new Vector3(m_Cam.position.x, maxVar, m_Cam.position.z);

                // The lower bound is 0.2 + 0.02 * fov, which is 0.6 at fov 20. It is applied after
                // the upper bound, so it wins if the two cross.
                maxVar = 0.2f + 0.02f * m_CamScript.fieldOfView;

                if (m_Cam.position.y < maxVar)
                    m_Cam.position = new Vector3(m_Cam.position.x, maxVar, m_Cam.position.z);
            }
            else
            {
                // The kid range is [0.65 - 0.02 * (m_MinZoom - fov), 0.65]; at fov 25 with
                // m_MinZoom 38 that is [0.39, 0.65].
                virVarYnomal = (m_MinZoom - m_CamScript.fieldOfView) * 0.02f;

                if (m_Cam.position.y > CamPosY_Kid)
                    m_Cam.position = new Vector3(m_Cam.position.x, CamPosY_Kid, m_Cam.position.z);

                if (m_Cam.position.y < CamPosY_Kid - virVarYnomal)
                    m_Cam.position = new Vector3(m_Cam.position.x, CamPosY_Kid - virVarYnomal, m_Cam.position.z);
            }
        }
    }

    public void ResetCamera()
    {
        m_Cam.position = new Vector3(0.0f, 1.0f, -2.75f);
        m_CamScript.fieldOfView = m_MinZoom;

        Reposition();
    }

    public void Reposition()
    {
        // Does nothing until a character exists.
        if (m_Char != null)
        {
            CharacterPos();
            CheckLimit();
        }
    }

    private void CamZoom(float delta)
    {
        // 같은 방향으로 터치시 확대 불가능 및 리턴
        if (delta < 0.0f && m_CamScript.fieldOfView == m_MaxZoom)
            return;

        // A pinch that pushes further past a bound the field of view already sits on returns
        // without changing anything.
        if (delta > 0.0f && m_CamScript.fieldOfView == m_MinZoom)
            return;

        // Each pixel of pinch change moves the field of view by 0.05, and the result is then
        // clamped into [m_MaxZoom, m_MinZoom].
        float Value = delta * 0.005f * 10.0f;

        // 배율 조정, 너무 줄어들거나 늘어나지 않도록
        m_CamScript.fieldOfView += Value; 

        if (m_CamScript.fieldOfView < m_MaxZoom)
            m_CamScript.fieldOfView = m_MaxZoom;
        else if (m_CamScript.fieldOfView > m_MinZoom)
            m_CamScript.fieldOfView = m_MinZoom;

        // 쭈쭈에서 도는 현상을 막기 위해 첨부터 멀어질때
        if (delta < 0.0f)
        {
            // When zooming in, the height steps by |delta| * 0.005 toward faceY - 0.005 * fov
            // without passing it. For example, with faceY 1.35 at fov 20 the target is 1.25, and a
            // delta of -20 moves the camera 0.1.
            if (m_Cam.position.y <= (m_FaceY + -0.005f * m_CamScript.fieldOfView))
            {
                m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y - delta * 0.005f, m_Cam.position.z);  // (늘어난 배율 / 50)

                if (m_Cam.position.y > m_FaceY + -0.005f * m_CamScript.fieldOfView)
                    m_Cam.position = new Vector3(m_Cam.position.x, m_FaceY + -0.005f * m_CamScript.fieldOfView, m_Cam.position.z);
            }
            else
            {
                m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + delta * 0.005f, m_Cam.position.z);  // (늘어난 배율 / 50)

                if (m_Cam.position.y < m_FaceY + -0.005f * m_CamScript.fieldOfView)
                    m_Cam.position = new Vector3(m_Cam.position.x, m_FaceY + -0.005f * m_CamScript.fieldOfView, m_Cam.position.z);
            }
        }

        CheckLimit();
    }

    private void MoveChar(Vector2 _pos)
    {
        // The larger drag axis decides the action: a horizontal drag turns the character one
        // degree per pixel about Y, and a vertical drag moves the camera height by 0.002 per
        // pixel.
        if (Mathf.Abs(_pos.x) >= Mathf.Abs(_pos.y))
        {
            if (m_Char != null)
                m_Char.Rotate(new Vector3(0, _pos.x, 0));
        }
        else
        {
            m_Cam.position = new Vector3(m_Cam.position.x, m_Cam.position.y + _pos.y * 0.002f, m_Cam.position.z);
            CheckLimit();
        }
    }
    #endregion
}
