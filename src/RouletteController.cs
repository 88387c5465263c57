/*
 * Spins the quiz chance roulette. The player first drags the wheel by touch, and releasing it
 * reports the click and locks touch. SettingTarget then picks the target item and a random value,
 * ReadyRotation computes the final wheel angle, and StartSpin lets Update ease the wheel there
 * while playing tick sounds. SetEnding snaps straight to the end. Calls must run in the order
 * SettingTarget, ReadyRotation, StartSpin.
 */
using UnityEngine;

public class RouletteController : MonoBehaviour
{
    public Roulette roulette;
    public Transform tfRoulette;

    public int targetIndex;
    Vector2 prevPos;

    public float slowSpeed = 1.2f;
    float targetWheelCount = 0f;
    float WheelCount = 0f;
    float dir = 1f;
    float soundInterval = 0;
    float soundLimitTime;
    float wheelStart;

    float chanceRandom;

    uint firstChanceID;

    public bool isRun { get; private set; }
    public bool isTouchActive { get; private set; }
    void Awake()
    {
        isRun = false;
        isTouchActive = true;
    }

    /// <summary>
    /// Vector2.Angle is unsigned, from 0 to 180. The 2D cross product's sign makes counterclockwise
    /// turns positive, so (1,0) to (0,1) gives +90.
    /// </summary>
    public static float customAngle(Vector2 v1, Vector2 v2)
    {
        return Vector2.Angle(v1, v2) * Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
    }

    /// <summary>
    /// Leaves firstChanceID and the target untouched.
    /// </summary>
    public void Reset()
    {
        isTouchActive = false;
        isRun = false;
    }

    public void SetTouchState(bool b)
    {
        isTouchActive = b;
    }

    public void SettingTarget(uint id)
    {
        // The first id seen is remembered. A later id of 0 reuses it, and an id matching no item
        // leaves targetIndex unchanged.
        if(firstChanceID == 0)
        {
            firstChanceID = id;
        }
        else if(id == 0)
        {
            if(firstChanceID == 0)
            {
                Debug.LogError("QuizChancePanel Not FirstChanceID!!!");
                return;
            }
            id = firstChanceID;
        }

        for (int i = 0; i < roulette.rouletInofs.Count; ++i)
        {
            if(roulette.rouletInofs[i].ID == id)
            {
                targetIndex = i;
                break;
            }
        }

        // The same value in [0,1) sets the starting angle here and the landing point in
        // GetTargetAngle. For example, 0.25 starts the wheel at 90 degrees.
        chanceRandom = (float)InGameManager_Quiz.instance.QuizRandom.NextDouble();
        tfRoulette.eulerAngles = Vector3.forward * Mathf.Repeat(chanceRandom * 360.0f, 360.0f);
    }

    float GetTargetAngle()
    {
        int targetIndex = Mathf.Clamp(this.targetIndex, 0, roulette.rouletInofs.Count-1);
        RouletteItem item = roulette.rouletInofs[targetIndex];

        // A 2-degree margin keeps the result off the item's edges. For an item spanning 0 to 60
        // with random 0.25, the result is 2 + 56*0.25 = 16.
        float fInterval = 2.0f;
        float minAngle = item.angleStart + fInterval;
        float maxAngle = item.angleEnd - fInterval;
        float fAngle = (maxAngle - minAngle) * chanceRandom + minAngle;
        return fAngle;
    }
    
    void OnPress(bool isPress)
    {
        if (!isTouchActive)
            return;

        if (isPress)
        {
            prevPos = GetCurrentPos();
        }

        // The release fires OnClickRoulette once, then disables touch.
        if (!isPress && isTouchActive == true)
        {
            InGameManager_Quiz.instance.ingameUI.OnClickRoulette();
            isTouchActive = false;
        }
    }

    void OnDrag(Vector2 vec)
    {
        if (!isTouchActive)
            return;

        //드래그 각도 획득
        Vector2 myPos = GetCurrentPos();
        float angle = customAngle(prevPos, myPos);

        //룰렛에 회전값에 반영
        tfRoulette.localRotation *= Quaternion.AngleAxis(angle, Vector3.forward);

        prevPos = myPos;
    }

    public void StartSpin()
    {
        isTouchActive = false;
        isRun = true;
    }

    void Update()
    {
        if (isRun)
            ApplyRotation();
    }

    Vector2 GetCurrentPos()
    {
        // The direction from the wheel center to the last UI pointer position is normalized, so
        // only the angle matters.
        Vector2 myPos = (tfRoulette.position - UICamera.lastWorldPosition).normalized;

        return new Vector2(-myPos.x, -myPos.y);
    }
    
    public void ReadyRotation()
    {
        // With the constant 45 the branch is always taken, and RoundToInt(45/20) = 2 adds 720
        // degrees of extra spin.
        float fSpinCount = 45f;
        if (fSpinCount > 20f)
        {
            float angle = GetTargetAngle();

            float count = 0f;

            // Example: z = 90 and target 16 give WheelCount -270 and count -270 - 434 - 720 =
            // -1424. That equals 16 modulo 360, reached after 1154 degrees of backward turn.
            if (dir == 1)
            {
                //기준선은 360
                WheelCount = tfRoulette.eulerAngles.z - 360f;

                //회전해야할 량(최초 회전 360 포함)
                count = WheelCount - (360f + (360f + WheelCount) - angle);

                //스핀량 유입
                count -= 360 * Mathf.RoundToInt(fSpinCount / 20f);
            }
            else
            {
                //기준선은 360
                WheelCount = tfRoulette.eulerAngles.z;

                //회전해야할 량(최초 회전 360 포함)
                count = WheelCount + angle;

                //스핀량 유입
                count += 360 * Mathf.RoundToInt(fSpinCount / 20f);
            }
            wheelStart = WheelCount;
            targetWheelCount = count;
            // MaxValue lets the first tick play at once.
            soundLimitTime = float.MaxValue;
        }
    }

    void ApplyRotation()
    {
        // Each frame moves by the remaining distance times deltaTime, which eases out. For
        // example, 1154 degrees remaining at 0.016 s moves about 18.5 degrees.
        float delta = (targetWheelCount - WheelCount) * 1f * Time.deltaTime;//(회전 가감속(절대값) * 가감속 차(각도) * 속도 계산멀티플 * 프레임딜레이);

        WheelCount += delta;

        // Within half a degree it snaps to the target and stops.
        if (Mathf.Abs(targetWheelCount - WheelCount) < 0.5f)
        {
            WheelCount = targetWheelCount;
            isRun = false;
        }

        float fPercent = (wheelStart - WheelCount) / (wheelStart - targetWheelCount);

        // Distance builds up toward the next tick, weighted up to 3 times as progress goes from
        // 0.86 to 1.0.
        soundInterval += Mathf.Abs(delta) * Mathf.Lerp(1, 3, Mathf.Clamp01((fPercent - 0.86f) / 0.13999999f));
        
        // A tick needs over 28 weighted degrees and at least 0.08 s since the last one. The pitch
        // variant is 1 below 80%, 2 below 90% and 3 after that.
        if( soundInterval > 28 && soundLimitTime >= 0.08f)
        {
            string sound = "QZ_Roulette" + (fPercent<0.8f? 1 : fPercent < 0.9f ? 2 : 3);
            InGameManager_Quiz.instance.ingameUI.PlaySound(sound);
            soundInterval = 0;
            soundLimitTime = 0;
        }

        soundLimitTime += Time.deltaTime;

        tfRoulette.eulerAngles = Vector3.forward * WheelCount;
    }

    public void SetEnding()
    {
        tfRoulette.eulerAngles = Vector3.forward * targetWheelCount;
        isRun = false;
    }
}
