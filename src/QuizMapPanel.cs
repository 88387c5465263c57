/*
 * Shows a round-progress map. Awake builds one result marker per child of tfNumber, then moves the
 * panel off-screen. SetQuizState marks a round as success or fail. ShowMap fills earlier unmarked
 * rounds as failed, moves the panel on-screen, and starts AnimationProcess, which moves the
 * character icon and then sets isDone. ShowMap returns how much of the given time remains after
 * the animation.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuizMapPanel : MonoBehaviour
{
    public IngameQuizUI ingameQuizUI;
    public Transform tfNumber;
    public Transform tfCharIcon;
    public TweenPosition tweenCharIcon;
    public GameObject goReward;

    public const int rankingCount = 6;

    public bool isDone { get; private set; }

    private int currentIndex;
    private Transform myTrans;
    private readonly string result_Success = "popup_round_success";
    private readonly string result_Faild = "popup_round_fail";
    private List<NumberData> listDatas = new List<NumberData>();

    private bool isFirstSound = false;

    private class NumberData
    {
        public Transform tfResult;
        public UISprite result;
    }

    private void Awake()
    {
        myTrans = transform;
        isDone = false;
        SettingNumber();
        HideMap();
    }

    private void SettingNumber()
    {
        // The first child of the first number slot is the template, and every other slot gets a
        // clone. Each slot therefore has one marker, starting hidden with the fail sprite.
        GameObject baseNumber = null;
        for (int i = 0; i < tfNumber.childCount; i++)
        {
            Transform tf1 = tfNumber.GetChild(i);
            Transform tf;
            if (baseNumber == null)
            {
                tf = tf1.GetChild(0);
                baseNumber = tf.gameObject;
            }
            else
            {
                tf = GameObject.Instantiate(baseNumber).transform;
                tf.SetParent(tf1, false);
            }

            NumberData data = new NumberData();
            data.tfResult = tf.FindChild("Result");
            data.result = data.tfResult.GetComponentInChildren<UISprite>();
            data.result.spriteName = result_Faild;
            data.tfResult.gameObject.SetActive(false);
            listDatas.Add(data);
        }
    }

    private IEnumerator AnimationProcess(int nextIndex, float time = 0f)
    {
        // The sound plays at the start only on the first run; later runs play it only on arrival.
        if (isFirstSound == false)
        {
            ingameQuizUI.PlaySound("QZ_Lalabit", false, false, true);
            isFirstSound = true;
        }

        // A time of 0 means a normal animation. A nonzero time means the icon jumps into place and
        // then waits that long.
        if (time == 0f)
        {
            if (currentIndex != nextIndex)
            {
                // Tweens from the previous marker to the next one, which needs nextIndex of at
                // least 1. If nextIndex is past the last marker, there is no tween, but
                // currentIndex still updates.
                if (nextIndex < listDatas.Count)
                {
                    tweenCharIcon.from = myTrans.InverseTransformPoint(listDatas[nextIndex - 1].tfResult.position);
                    tweenCharIcon.to = myTrans.InverseTransformPoint(listDatas[nextIndex].tfResult.position);
                    tweenCharIcon.duration = AniTime;
                    tweenCharIcon.ResetToBeginning();
                    tweenCharIcon.PlayForward();
                    while (tweenCharIcon.tweenFactor < 1f)
                    {
                        yield return null;
                    }
                }

                currentIndex = nextIndex;
                ingameQuizUI.PlaySound("QZ_Lalabit", false, false, true);
                WaitForSeconds delay = new WaitForSeconds(1f);
                yield return delay;
            }
            else
            {
                tfCharIcon.localPosition = myTrans.InverseTransformPoint(listDatas[currentIndex].tfResult.position);
                WaitForSeconds delay = new WaitForSeconds(0.5f);
                yield return delay;
            }
        }
        else
        {
            // Clamps the index to the last marker. For example, with 10 markers and nextIndex 12,
            // the icon goes to index 9.
            tfCharIcon.localPosition = myTrans.InverseTransformPoint(listDatas[Mathf.Min(nextIndex, listDatas.Count - 1)].tfResult.position);
            WaitForSeconds delay = new WaitForSeconds(time);
            yield return delay;
        }
        
        isDone = true;
    }

    private float charInterval = 0.1f;
    private float AniTime = 1f; 
    public void SetQuizState(int nextIndex, bool isSuccess)
    {
        // Indices above 6 shift up by one, so marker slot 6 is never marked here. For example,
        // nextIndex 7 marks listDatas[7], and nextIndex 6 marks listDatas[5].
        if(6 < nextIndex)
        {
            nextIndex++;
        }

        // Indices out of range after the shift are ignored. A failure also hides goReward.
        if (0 < nextIndex && nextIndex <= listDatas.Count)
        {
            listDatas[nextIndex - 1].result.spriteName = isSuccess ? result_Success : result_Faild;
            if (!isSuccess)
            {
                goReward.SetActive(false);
            }
            listDatas[nextIndex - 1].tfResult.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 제한 시간 내에 작동이 되도록 프로세스 설정
    /// </summary>
    /// <param name="nextIndex"></param>
    /// <param name="time">이 시간내에 끝나도록 설정</param>
    public float ShowMap(int nextIndex, float time)
    {
        StopAllCoroutines();

        // Every earlier round not yet marked is shown as failed, except index 6.
        for (int i = 0; i < listDatas.Count && i < nextIndex; i++)
        {
            if (i == 6)
            {
                continue;   // 여장상 아이템 힌트
            }
            if (listDatas[i].tfResult.gameObject.activeSelf == false)
            {
                listDatas[i].result.spriteName = result_Faild;
                listDatas[i].tfResult.gameObject.SetActive(true);
            }
        }

        // Setting x to 0 undoes HideMap's -99999.
        Vector3 v = myTrans.position;
        v.x = 0f;
        myTrans.position = v;

        float needTime = 0f;
        // Moving costs the tween duration plus a 1 s wait; staying costs 0.5 s. With a duration of
        // 1 and time 5, the full animation runs and 3 is returned. With time 1.5, which is less
        // than 2, the icon jumps, waits 1.5 s, and 0 is returned.
        if (currentIndex != nextIndex)
        {
            needTime = tweenCharIcon.duration + 1f;
        }
        else
        {
            needTime = 0.5f;
        }
        
        if(needTime > time)
        {
            isDone = false;
            StartCoroutine(AnimationProcess(nextIndex, time));
            return 0f;
        }

        // Clamps to the last marker before the normal animation runs.
        if (listDatas.Count <= nextIndex)
        {
            nextIndex = listDatas.Count - 1;
        }
        isDone = false;
        StartCoroutine(AnimationProcess(nextIndex));
        return time - needTime;
    }

    public void HideMap()
    {
        Vector3 v = myTrans.position;
        v.x = -99999;
        myTrans.position = v;
    }
}
