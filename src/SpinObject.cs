/*
 * Drives a sprite-sheet spin animation. Awake pauses it and fixes the sprite prefix, Spin shows
 * the object and plays the animation, and UnSpin hides it. SpinDuration is one full cycle's
 * length, computed on first read.
 */
using UnityEngine;

public class SpinObject : MonoBehaviour
{
    #region Variables
    private UISpriteAnimation m_spriteAni;

    private float _spinDuration = float.MinValue;
    private string fixedSpriteName = "navi_basic_btn_";
    #endregion

    #region Properties
    public float SpinDuration
    {
        get
        {
            // float.MinValue marks the value as not yet computed; 10 frames at 20 fps give 0.5
            // seconds. Later changes to the frame count or rate are not picked up.
            if (_spinDuration == float.MinValue)
            {
                _spinDuration = 1.0f / m_spriteAni.framesPerSecond * m_spriteAni.frames;
            }
            return _spinDuration;
        }
    }
    #endregion

    #region Unity Methods
    private void Awake()
    {
        m_spriteAni = GetComponent<UISpriteAnimation>();
        m_spriteAni.Pause();
        m_spriteAni.namePrefix = fixedSpriteName;
    }
    #endregion

    #region Public Methods
    public void Spin()
    {
        NGUITools.SetActive(gameObject, true);
        m_spriteAni.Play();
    }

    public void UnSpin()
    {
        NGUITools.SetActive(gameObject, false);
    }
    #endregion
}
