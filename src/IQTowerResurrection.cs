/*
 * Shows a revival scene during the elevator ride. A TweenAlpha fades a character sprite while a
 * grayscale camera effect follows the tween, and music and effect volumes are faded. Clock hands
 * spin by the velocity that IQTowerManager passes each frame, and the manager reads Alpha to
 * decide when to turn the ride back.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class IQTowerResurrection : MonoBehaviour
{
    public Transform tfHour;
    public Transform tfMinute;
    public bool IsShow
    {
        get
        {
            return resurrectionCharacter.gameObject.activeSelf;
        }
        set
        {
            resurrectionCharacter.gameObject.SetActive(value);
        }
    }
    /// <summary>
    /// Reads 0 whenever the sprite object is inactive, so callers can poll it without checking
    /// IsShow.
    /// </summary>
    public float Alpha
    {
        get
        {
            float value = 0.0f;
            if (IsShow)
            {
                value = resurrectionCharacter.alpha;
            }
            return value;
        }
        private set
        {
            resurrectionCharacter.alpha = 0.0f;
        }
    }
    public UISprite resurrectionCharacter;
    public TweenAlpha tweenCharacter;
    public IQTowerUI towerUI;
    private CustomGrayscale grayscale = null;
    private float defaultEffctVolumeValue;

    void Awake()
    {
        defaultEffctVolumeValue = SoundManager.Inst.SoundEffectVolume;

        grayscale = UICamera.first.gameObject.AddComponent<CustomGrayscale>();
        grayscale.shader = Shader.Find("Hidden/Custom Grayscale Effect");
        grayscale.rampOffset = 0.0f;
        grayscale.enabled = false;
    }

    public void TimerUpdate(float velocity)
    {
        // The hour hand turns at 0.0833 of the minute hand's rate. Both scale with velocity, so
        // the hands stop when the ride stops.
        tfHour.Rotate(Vector3.forward * velocity * Time.deltaTime * 80.0f * 0.0833f);
        tfMinute.Rotate(Vector3.forward * velocity * Time.deltaTime * 80.0f);
    }

    public IEnumerator CharacterShow(bool isShow, float duration)
    {
        if (isShow)
        {
            IsShow = true;
            towerUI.StopBlind();
            grayscale.rampOffset = 0;
            grayscale.enabled = true;
        }

        StartCoroutine(BGMVolumeControl(isShow));

        tweenCharacter.duration = duration;
        tweenCharacter.Play(isShow);
        // The loop runs while the tween component is enabled, and rampOffset follows the tween
        // factor clamped to 0..1.
        while (tweenCharacter.enabled)
        {
            if (!isShow)
            {
                grayscale.rampOffset = Mathf.Clamp01(tweenCharacter.tweenFactor);
            }
            else
            {
                grayscale.rampOffset = Mathf.Clamp01(tweenCharacter.tweenFactor);
            }
            yield return null;
        }

        if (!isShow)
        {
            IsShow = false;
            grayscale.rampOffset = 0;
            grayscale.enabled = false;
        }
    }

    IEnumerator BGMVolumeControl(bool isShow)
    {
        if (isShow)
        {
            towerUI.StopSound(true);
            towerUI.PlaySound("QZ_Heaven", false, true);

            SoundManager.Inst.SoundEffectVolume = 0;
        }

        // Showing mutes effects at once, then fades music to 0.1 and effects up to the volume
        // stored in Awake. Hiding fades music to the option volume and effects to 0.
        float targetMusicVolume = isShow ? 0.1f : SoundManager.Inst.OptionBGMVolume;
        float targetBGMVolume = !isShow ? 0 : defaultEffctVolumeValue;
        while (true)
        {
            bool bMusicVolume = Mathf.Abs(SoundManager.Inst.BGMVolume - targetMusicVolume) > 0.01f;
            bool bBGMVolume = Mathf.Abs(SoundManager.Inst.SoundEffectVolume - targetBGMVolume) > 0.01f;
            if (false == (bMusicVolume || bBGMVolume))
            {
                break;
            }

            // Both volumes move at 0.9 per second, so music going from 1.0 to 0.1 takes about one
            // second. The loop ends when both are within 0.01.
            SoundManager.Inst.BGMVolume = Mathf.MoveTowards(SoundManager.Inst.BGMVolume, targetMusicVolume, Time.deltaTime * 0.9f);
            SoundManager.Inst.SoundEffectVolume = Mathf.MoveTowards(SoundManager.Inst.SoundEffectVolume, targetBGMVolume, Time.deltaTime * 0.9f);
            yield return null;
        }

        SoundManager.Inst.BGMVolume = targetMusicVolume;
        SoundManager.Inst.SoundEffectVolume = targetBGMVolume;

        if(false == isShow)
        {
            towerUI.StopSound(true);
            SoundManager.Inst.SoundEffectVolume = defaultEffctVolumeValue;
        }
    }
}
