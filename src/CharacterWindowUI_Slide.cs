using UnityEngine;
using System;

/// <summary>
/// The character window inside slide menus (character info, observers, free board): shows a given
/// costume on its own stage, turns its camera on only while the menu is open, and reports when the
/// character has finished loading.
/// </summary>
public class CharacterWindowUI_Slide : CharacterWindowUI
{
    /// <summary> Where the stage background is placed. </summary>
    public Transform m_StageRoot;

    /// <summary> Runs once after the next character has finished loading. </summary>
    [HideInInspector]
    public Action loadingSuccessCallback;

    private GameObject m_Stage;
    private bool m_isTouchable = true;

    /// <summary> The character shown (null while none). </summary>
    public CharInfo CurrentCharInfo
    {
        get { return m_CharInfo; }
    }
    public CharCtrl CurrentCharCtrl
    {
        get { return m_Char != null ? m_Char.GetComponent<CharCtrl>() : null; }
    }

    /// <summary>
    /// Camera on or off; _isTouchable lets the player turn the character, _isReset puts the camera
    /// back to its start.
    /// </summary>
    public void SetCam(bool _isOn, bool _isTouchable = true, bool _isReset = true)
    {
        m_CamScript.enabled = _isOn;
        m_Cam.gameObject.SetActive(_isOn);
        m_isTouchable = _isTouchable;
        if (_isOn && _isReset && m_Char != null)
            ResetCamera();
    }

    /// <summary> Shows the costume, replacing the character shown before. </summary>
    public override void Rendering(FigureChar _Char, bool _isRare)
    {
        if (m_Char != null)
            Destroy(m_Char.gameObject);
        base.Rendering(_Char, _isRare);
        CustomFunction.InputCharInfo(m_CharInfo, _Char, _isRare);
        if (m_StageRoot != null)
            m_Char.parent = m_StageRoot;
    }

    protected override System.Collections.IEnumerator CheckLoading()
    {
        yield return StartCoroutine(base.CheckLoading());
        if (loadingSuccessCallback != null)
        {
            Action done = loadingSuccessCallback;
            loadingSuccessCallback = null;
            done();
        }
    }

    /// <summary> Takes the character away; _isImmediate destroys it now instead of at the end of the frame. </summary>
    public void Remove(bool _isImmediate = false)
    {
        loadingSuccessCallback = null;
        if (m_Char == null)
            return;
        if (_isImmediate)
            DestroyImmediate(m_Char.gameObject);
        else
            Destroy(m_Char.gameObject);
        m_Char = null;
        m_CharInfo = null;
    }

    /// <summary> Puts the stage background of that name behind the character. </summary>
    public void SetStage(string _stageName)
    {
        GameObject prefab = Resources.Load<GameObject>(_stageName);
        SetStage(prefab != null ? Instantiate(prefab) : new GameObject(_stageName));
    }
    /// <summary> Puts this background object behind the character (the old one is dropped). </summary>
    public void SetStage(GameObject _stage)
    {
        if (m_Stage != null && m_Stage != _stage)
            Destroy(m_Stage);
        m_Stage = _stage;
        if (m_StageRoot != null)
        {
            _stage.transform.parent = m_StageRoot;
            _stage.transform.localPosition = Vector3.zero;
        }
    }

    void OnPress(bool _pressed)
    {
        if (!m_isTouchable)
            return;
        m_isTouch = _pressed && Input.touchCount > 0;
        if (m_isTouch)
            m_Touch = Input.touches[0].position;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_Stage != null)
            Destroy(m_Stage);
    }
}
