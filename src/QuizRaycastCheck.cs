/*
 * Lets a non-observer player tap a character in the 3D scene to open the emotion window for that
 * character. On a press release that is not over UI, it raycasts from the camera given by
 * SetCamera. If the hit collider's grandparent carries CharInfo, it opens the window and keeps a
 * reference so that clearing isCheckState can close it.
 */
using UnityEngine;

public class QuizRaycastCheck : MonoBehaviour
{
    private Camera targetCamera;

    private EmotionUI emotionUI;

    /// <summary>
    /// Setting false closes the last opened emotion window; setting true only re-enables tap
    /// checks.
    /// </summary>
    public bool isCheckState
    {
        get 
        {
            return this._isCheckState;
        }
        set
        {
            this._isCheckState = value;
            // Check State가 되지 않으면 이모티콘 닫히도록
            if (this.emotionUI != null && !value)
            {
                this.emotionUI.Close();
            }
        }
    }
    private bool _isCheckState;

    /// <summary>
    /// Observers never subscribe, so OnDestroy checks the same flag and unsubscribes only what was
    /// added.
    /// </summary>
    void Start()
    {
        if (!PlayerInfo.Inst.IsObserver)
        {
            UICamera.onPress += this.CheckCharacterInput;
        }
    }

    void OnDestroy()
    {
        if (!PlayerInfo.Inst.IsObserver)
        {
            UICamera.onPress -= this.CheckCharacterInput;
        }
    }

    public void SetCamera(Camera _camera)
    {
        this.targetCamera = _camera;
    }

    /// <summary>
    /// Does nothing until SetCamera has supplied a camera.
    /// </summary>
    private void CheckCharacterInput(GameObject go, bool state)
    {
        if (this.targetCamera == null)
        {
            return;
        }

        if (this._isCheckState)
        {
            if (UICamera.currentTouch != null)
            {
                UICamera.MouseOrTouch touch = UICamera.currentTouch;
                if (touch.isOverUI == false && state == false)
                {
                    RaycastHit hit;
                    Ray ray = this.targetCamera.ScreenPointToRay(touch.pos);
                    if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
                    {
                        // The character component sits two levels above the collider, so a hit on
                        // a collider without a grandparent is ignored.
                        Transform hitParent = hit.collider.transform.parent;
                        Transform parent = (hitParent != null) ? hitParent.parent : null;
                        if (parent != null)
                        {
                            CharInfo hitChar = parent.GetComponent<CharInfo>();
                            if (hitChar != null)
                            {
                                this.emotionUI = UIManager.Inst.OpenEmotionWindow(hitChar.NickName, hitChar.m_UID);
                            }
                        }
                    }
                }
            }
        }
    }
}
