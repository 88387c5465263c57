/*
 * Runs an IQ tower quiz round on screen. Initialize spawns NPC characters and seats four of them
 * at random. After StartChallenge plays an intro emotion, SelectionYesOrNo records a left (O) or
 * right (X) choice. The choice is sent to the server while the player walks to that door, then the
 * elevator camera rides to the floor given by PlayerInfo.CurrentIQ, the result plays out, and the
 * player walks back. The fields selectState, answerResult, isNetworking and isBigFail carry state
 * between these coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IQTowerManager : MonoBehaviour
{
	public const string strChanceLose = "chance_icon_fail";
	public const int RandomQuizFloor = 9;
	
	public GameObject tempObject;
	public Transform tfElevatorCamera;
	public Transform tfStartPoint;
	public Transform tfLeftPoint;
	public Transform tfRightPoint;
	public Transform tfNpcStartPoint;
	public Transform tfNpcEndPoint;
	public Direction dir;
	/// <summary>
	/// World height of one floor. Camera targets and elevator positions are floor offsets times
	/// this value.
	/// </summary>
	public float objHeight = 3.16f;
	public float smoothSpeed = 0.2f;
	/// <summary>
	/// Top speed of the ride. The speed cap climbs toward it from zero at 8 per second.
	/// </summary>
	public float maxSpeed = 10f;

	Vector3 vecStartCameraPos = Vector3.zero;
	SelectState selectState = SelectState.None;
	Transform[] tfLeftPoints = null;
	Transform[] tfRightPoints = null;
	Transform[] tfNpcStartPoints = null;
	Transform[] tfNpcEndPoints = null;

	/// <summary>
	/// Index 0 is the scene's template object and index 1 is a clone. The ride alternates them by
	/// floor parity.
	/// </summary>
	IQTowerElevator[] elevator = new IQTowerElevator[2];
	List<CharCtrl> npcs = new List<CharCtrl>();
	/// <summary>
	/// Four NPC slots: 0 and 1 belong to the left door, 2 and 3 to the right (see GetNpcIndex).
	/// Each slot holds an index into npcs, or -1 when empty.
	/// </summary>
	int[] currentNpcIndex = new int[4];
	CharCtrl[] currentNpcInfo = new CharCtrl[4];

	IQTowerUI iqtowerUI;
	int currentFloor = -1;
	/// <summary>
	/// The server reply fills this in NetSelectChecking; the ride, result emotions and result sound
	/// read it.
	/// </summary>
	EIQTowerResult answerResult = EIQTowerResult.NotAnswer;
	/// <summary>
	/// True while the select request or the user info refresh after it is still running.
	/// </summary>
	bool isNetworking = false;
	public NetComponent_IQTower NetIQTower { get; private set; }

	string[] npcSuccessEmotion = { "Clap" };
	string[] npcFailEmotion = { "TW_Bye" };
	/// <summary>
	/// ElevatorMove sets this when a Fail drops more than one floor. It selects the big-fail
	/// emotions.
	/// </summary>
	bool isBigFail = false;
	
	public bool isInitialize { get; private set; }
	public CharCtrl userCharCtrl { get; private set; }

	void Awake()
	{
		isInitialize = false;
		NetIQTower = new NetComponent_IQTower();

		// -1 marks an empty slot, so ResetRandomNpc fills all four slots on first use.
		for(int i=0; i<currentNpcIndex.Length; i++)
		{
			currentNpcIndex[i] = -1;
		}
	}

	void Start()
    {
		// The template becomes elevator 0. A clone parented here becomes elevator 1 and is parked
		// far above until the ride places it.
		elevator[0] = tempObject.GetComponent<IQTowerElevator>();
		Transform tf = GameObject.Instantiate(tempObject).transform;
		tf.SetParent(transform, false);
		elevator[1] = tf.GetComponent<IQTowerElevator>();
		elevator[1].SetPosition(Vector3.up * 99999f);

		// The camera's starting local position is the floor-0 reference for every later floor
		// offset.
		vecStartCameraPos = tfElevatorCamera.localPosition;

		// Each point list holds its root's children in child order, and the walk paths follow that
		// order.
		SetPoint(tfLeftPoint, out tfLeftPoints);
		SetPoint(tfRightPoint, out tfRightPoints);
		SetPoint(tfNpcStartPoint, out tfNpcStartPoints);
		SetPoint(tfNpcEndPoint, out tfNpcEndPoints);

        ResetPosition();
    }

	public void OnDestroy()
	{
		StopAllCoroutines();

		DestroyNpc();
        NetIQTower.Dispose();
	}

	void SetPoint(Transform tf, out Transform[] tfPoints)
	{
		tfPoints = new Transform[tf.childCount];
		for(int i=0; i<tf.childCount; i++)
		{
			tfPoints[i] = tf.GetChild(i);
		}
	}

	public void Initialize(IQTowerUI ui)
	{
		isInitialize = false;
		iqtowerUI = ui;
		// isInitialize stays false until NPC creation finishes and the slots are seated, so
		// callers can poll it.
		StartCoroutine(IInitialize());
	}

	IEnumerator IInitialize()
	{
		yield return StartCoroutine(CreateNpc());
		
		ResetRandomNpc();
		
		isInitialize = true;
	}
	
	public void StartChallenge()
	{
		isBigFail = false;
		StartCoroutine(ChallengeProcess());
	}

	void StartEvent()
	{
		// Stops running coroutines, such as the challenge intro, before a new selection. The
		// select request and the walk-in then run side by side.
		StopAllCoroutines();

		userCharCtrl.StartWalk(false);
		userCharCtrl.SetPos(tfStartPoint.position, Vector3.forward * -1, 0);

        StartCoroutine(NetSelectChecking());
		StartCoroutine(SelectionProcess());
	}

	void ResetPosition()
	{
		// The shown floor is read from PlayerInfo. After a ride this makes elevator 0 show the new
		// value at the camera's start height.
		currentFloor = PlayerInfo.Inst.CurrentIQ;

		elevator[0].SetPosition(Vector3.zero);
		elevator[0].SetFloor(currentFloor);

		tfElevatorCamera.localPosition = vecStartCameraPos;
	}

	public void SelectionYesOrNo(bool _isYes)
	{
        iqtowerUI.PlaySound("QZ_Choose");

		// Yes maps to the left door and No to the right; NetSelectChecking sends them as "O" and
		// "X".
		selectState = _isYes ? SelectState.Left : SelectState.Right;

		StartEvent();
	}

	IEnumerator ChallengeProcess()
	{
		iqtowerUI.Hide();

        userCharCtrl.m_AniCtrl.PlayEmotion("Start", -1, 0.95f);
        // Waits for the start emotion to end before the UI switches to the challenge view.
        while (false == userCharCtrl.m_AniCtrl.isEndEmotion)
		{
			yield return null;
		}

		iqtowerUI.SetChallenge();

        userCharCtrl.m_AniCtrl.SetImmediatelyStandAnimation(EStandType.Wonder);
    }

	IEnumerator NetSelectChecking()
	{
        isNetworking = true;
        bool isNext = false;
		// The callback stores the result and sets isNext; the loop below polls isNext every frame
		// until the callback has run.
		NetIQTower.ReqSelect(selectState == SelectState.Left ? "O" : "X" , (result) =>
		{
			isNext = true;
			answerResult = result;
		});

		while (false == isNext)
		{
			yield return null;
		}

        // The base user info is then refreshed, and isNetworking stays true until ItemManager
        // reports the update done.
        ItemManager.UpdateUserInfo(USERINFO_TYPE.BASE_INFO, true);
        while (ItemManager.m_isNowUpdating)
        {
            yield return Yielders.EndOfFrame;
        }

        isNetworking = false;
    }

	IEnumerator SelectionProcess()
	{
		//1. 유저 캐릭터가 이동을 합니다.
		yield return StartCoroutine("CharacterMoveIn");

		// The ride needs the server result, so a loading indicator covers whatever wait is left
		// after the walk-in.
		if(isNetworking)
		{
			NetLoading.Inst.StartLoading();
			while (isNetworking)
			{
				yield return null;
			}
			NetLoading.Inst.EndLoadingImmediately();
		}

		EventHub.IQUp(PlayerInfo.Inst.m_UID, PlayerInfo.Inst.CurrentIQ);

		//2. 엘레베이터 이동
		yield return StartCoroutine("ElevatorMove");

		// Hides the NPCs by the unchosen door after the ride. The chosen side stays to react and
		// is cleared after the walk-out.
		RemoveNpc(selectState == SelectState.Left ? SelectState.Right : SelectState.Left);
		
		if(answerResult == EIQTowerResult.Resurrection)
		{
            // For a Resurrection result, the walk-out waits until the revival sprite has faded out
            // completely.
            iqtowerUI.ShowResurrection(false, 0.7f);
            while(iqtowerUI.resurrection.Alpha > 0.0f)
            {
                yield return null;
            }
        }

        ResetPosition();
        yield return StartCoroutine("CharacterMoveOut");
		
		WaitForSeconds delay = new WaitForSeconds(1f);
		yield return delay;

		iqtowerUI.SetLobby();
		RemoveNpc(selectState);
		// Refills only the slots just emptied, using NPCs not already seated.
		ResetRandomNpc();

		selectState = SelectState.None;
	}

	void NpcMove(bool isIn)
	{
		Transform[] tfStartPoint = GetNpcPoint(selectState, true);
		Transform[] tfEndPoint = GetNpcPoint(selectState, false);
		int[] npcInex = GetNpcIndex(selectState);
		for(int i=0; i<npcInex.Length; i++)
		{
			// The first NPC on the left side, or the second on the right side, sets off after 0.4
			// s; the other sets off after 1 s.
			float delayTime = ((selectState == SelectState.Left && i == 0) || (selectState == SelectState.Right && i == 1)) ? 0.4f : 1f;
			StartCoroutine(NpcMoveIn(delayTime, currentNpcInfo[npcInex[i]], tfStartPoint[i].position, tfEndPoint[i].position));
		}
	}

	void NpcEndEmotion()
	{
		int[] npcInex = GetNpcIndex(selectState);

		string emotionName = string.Empty;
		// Outside a big fail, both NPCs share one random emotion: Clap for any result except Fail,
		// and TW_Bye for Fail.
		if(false == isBigFail)
		{
			string[] npcEmotion = answerResult != EIQTowerResult.Fail ? npcSuccessEmotion : npcFailEmotion;
			int rnd = Random.Range(0, npcEmotion.Length);
			emotionName = npcEmotion[rnd];
        }
		
		for(int i=0; i<npcInex.Length; i++)
		{
			int loopCount = 2;
			string name = emotionName;
			// In a big fail, the first NPC plays Bigfail_L and the second plays Bigfail_R once
			// each; otherwise the emotion plays twice.
			if(isBigFail)
			{
				name = i == 0 ? "Bigfail_L" : "Bigfail_R";
				loopCount = 1;
			}

			StartCoroutine(INpcEndEmotion(currentNpcInfo[npcInex[i]], name, loopCount));
        }
    }

	IEnumerator INpcEndEmotion(CharCtrl npcCharCtrl, string emotionName, int loopCount)
	{
		int count = 0;
		// Replays the emotion loopCount times and waits for each play to end.
		while(loopCount > count)
		{
			npcCharCtrl.m_AniCtrl.PlayEmotion(emotionName, -1, 1f, true);

			while (false == npcCharCtrl.m_AniCtrl.isEndEmotion)
			{
				yield return null;
			}

			count++;
		}
	}

	IEnumerator NpcMoveIn(float delayTime, CharCtrl npcCharCtrl, params Vector3[] movePoints)
	{
		// Waits delayTime, walks the NPC along movePoints one segment at a time, then stands it
		// facing -Z at the last point.
		WaitForSeconds delay = new WaitForSeconds( delayTime );
		yield return delay;

		npcCharCtrl.StartWalk( true );
		yield return null;

		float t = 0f;
		int pointCount = 0;
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		while( pointCount < ( movePoints.Length - 1 ) )
		{
			start = movePoints[pointCount];
			end = movePoints[pointCount + 1];

			Vector3 pos = Vector3.Lerp( start, end, t );
			Vector3 dir = (end - start).normalized;
			// langth is half the squared segment length, and t gains deltaTime / langth, so a
			// segment takes about langth seconds. For example, a 2-unit segment gives 4 / 2 = 2,
			// which is about 2 s, and a 4-unit segment takes about 8 s.
			float langth = (end - start).sqrMagnitude / 2f;

			npcCharCtrl.SetPos(pos, dir, 3);

			t += Time.deltaTime * (1f / (langth));
			// When t passes 1, the segment ends and t restarts at 0 for the next segment; any
			// overshoot is dropped.
			if(t > 1f)
			{
				t = 0f;
				pointCount++;
			}

			yield return null;
		}

		npcCharCtrl.StartWalk( false );
        npcCharCtrl.SetPos( end, Vector3.forward * -1f, 0L );
    }

	IEnumerator CharacterMoveIn()
	{
		Transform[] points = null;
		// The path is the start point followed by the chosen side's points.
		points = (selectState == SelectState.Left) ? tfLeftPoints : tfRightPoints;

		List<Vector3> movePoints = new List<Vector3>();
		movePoints.Add(tfStartPoint.position);
		for(int i=0; i<points.Length; i++)
		{
			movePoints.Add(points[i].position);
		}

		// The select emotion plays while the chosen door opens. Walking begins only after the
		// emotion ends.
		userCharCtrl.m_AniCtrl.PlayEmotion("Select", -1, 0.95f);
        userCharCtrl.m_AniCtrl.SetStandAnimation(EStandType.Default);

        iqtowerUI.BulbStart();
		if (selectState == SelectState.Left)
		{
			elevator[0].OpenDoorLeft();
		}
		else
		{
			elevator[0].OpenDoorRight();
		}

		while (false == userCharCtrl.m_AniCtrl.isEndEmotion)
		{
			yield return null;
		}
		
		userCharCtrl.StartWalk( true );
		yield return null;

		// NPCs on the chosen side start walking together with the player.
		NpcMove(true);
		
		float t = 0f;
		int pointCount = 0;
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		while( pointCount < ( movePoints.Count - 1 ) )
		{
			start = movePoints[pointCount];
			end = movePoints[pointCount+1];

			Vector3 pos = Vector3.Lerp( start, end, t );
			Vector3 dir = (end - start).normalized;
			float langth = (end - start).sqrMagnitude / 2f;

			userCharCtrl.SetPos(pos, dir, 3);

			t += Time.deltaTime * (1f / (langth));
			if(t > 1f)
			{
				t = 0f;
				pointCount++;
				// After the first segment, the player is turned to face +Z for a frame before the
				// rest of the path.
				if(pointCount == 1)
				{
					userCharCtrl.SetPos(end, Vector3.forward, 0);
					yield return null;
				}
			}

			yield return null;
		}

		userCharCtrl.StartWalk( false );
		userCharCtrl.SetPos( end, Vector3.forward * -1f, 0L );

        // The door closes behind the player, and a fixed 2.8 s wait gives it time before
        // SelectionProcess checks the network.
        elevator[0].CloseDoor();
        WaitForSeconds delay = new WaitForSeconds(2.8f);
        yield return delay;
    }

	IEnumerator CharacterMoveOut()
	{
		Transform[] points = null;
		points = (selectState == SelectState.Left) ? tfLeftPoints : tfRightPoints;

		List<Vector3> movePoints = new List<Vector3>();
		// The walk-out runs the side points in reverse and ends at the start point.
		for(int i=points.Length-1; i>=0; i--)
		{
			movePoints.Add(points[i].position);
		}
		movePoints.Add(tfStartPoint.position);

		// Reopens the same door; CloseDoor later depends on the state this sets.
		if (selectState == SelectState.Left)
		{
			elevator[0].OpenDoorLeft();
		}
		else
		{
			elevator[0].OpenDoorRight();
		}


		// The result sound starts 0.8 s in, in parallel with the emotions.
		StartCoroutine(ResultSoundCheck());
		if( answerResult != EIQTowerResult.Resurrection )
		{
			//STEP2. 캐릭터가 Step2 animation 중간프레임에 npc가 반응
			//----------------------- step1. 캐릭터가 결과에 맞는 animation 시전
			if(answerResult == EIQTowerResult.Success)
			{
				// Integer Random.Range excludes its upper bound, so rnd is 0 to 3 and each of the
				// four success emotions is equally likely.
				int rnd = Random.Range(0, 4);
		        string emotionName;
		        if (rnd == 0)
		        {
		            emotionName = "Fun";
		        }
		        else if (rnd == 1)
		        {
		            emotionName = "Success";
		        }
		        else if (rnd == 2)
		        {
		            emotionName = "Success2";
		        }
		        else
		        {
		            emotionName = "Success3";
		        }
		        userCharCtrl.m_AniCtrl.PlayEmotion(emotionName, -1, 0.95f);
			}
			else
			{
				if(false == isBigFail)
				{
					// Any other result plays one of three fail emotions at random, or plays
					// Bigfail alone when the ride set isBigFail.
					int rnd = Random.Range(0, 3);
					string emotionName;
					if (rnd == 0)
					{
						emotionName = "Fail";
					}
					else if (rnd == 1)
					{
						emotionName = "Fail2";
					}
					else
					{
						emotionName = "Fail3";
					}
					userCharCtrl.m_AniCtrl.PlayEmotion(emotionName, -1, 0.95f);
				}
				else
				{
					userCharCtrl.m_AniCtrl.PlayEmotion("Bigfail", -1, 0.95f);
				}
			}

			//----------------------- step2. npc가 결과에 맞는 animation 시전
			float time = 0f;
			// NPCs react once, 0.1 s into the player's emotion. The loop ends when the emotion
			// reports finished or its animation time has passed, whichever comes first.
			float timeNpcEnd = 0.1f;
			float timeUserEnd = userCharCtrl.m_AniCtrl.currentAnimTime;
			bool isCheckNpcEnd = false;
			while (false == userCharCtrl.m_AniCtrl.isEndEmotion && timeUserEnd > time)
			{
				if(time > timeNpcEnd && false == isCheckNpcEnd)
				{
                    NpcEndEmotion();
					isCheckNpcEnd = true;
				}
				time += Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			// A Resurrection result skips the emotions and waits a fixed 3 s.
			WaitForSeconds delay = new WaitForSeconds(3f);
			yield return delay;
		}

		userCharCtrl.StartWalk(true);

		float t = 0f;
		int pointCount = 0;
		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;
		while(pointCount < (movePoints.Count-1))
		{
			start = movePoints[pointCount];
			end = movePoints[pointCount+1];

			Vector3 pos = Vector3.Lerp(start, end, t);
			Vector3 dir = (end - start).normalized;
			float langth = (end - start).sqrMagnitude / 2f;

			userCharCtrl.SetPos(pos, dir, 3);

			t += Time.deltaTime * (1f / (langth));
			if(t > 1f)
			{
				t = 0f;
				pointCount++;
				if(pointCount == 1)
				{
					// The door closes once the player clears the first segment.
					elevator[0].CloseDoor();
					yield return null;
				}
			}

			yield return null;
		}

		userCharCtrl.StartWalk(false);
		userCharCtrl.SetPos(end, Vector3.forward * -1, 0);
	}

	IEnumerator ElevatorMove()
	{
		int resurrectionFloor = 0;
		// The floor change is the new IQ minus the shown floor. For example, 50 to 47 gives -3,
		// and with a Fail this is a big fail because -3 < -1.
		int targetFloor = PlayerInfo.Inst.CurrentIQ - currentFloor;
        isBigFail = targetFloor < -1 && answerResult == EIQTowerResult.Fail;

        if (answerResult == EIQTowerResult.Resurrection)
		{
			// A revival aims 8 floors down, and the revival floor is -5 or -4 because Random.Range
			// excludes -3.
			targetFloor = -8;
			resurrectionFloor = Random.Range(-5, -3);
		}

		float prevValue = 0f;
		float speed = 0f;
		// For example, with objHeight 3.16 and a start y of 0, a change of -3 targets y = -9.48.
		float targetFloorPos = targetFloor * objHeight + vecStartCameraPos.y;

		int prevFloor = 0;
		int moveFloor = 0;

		int soundCheck = 0;

		bool isResurrection = answerResult == EIQTowerResult.Resurrection;
		bool isReturn = false;
		bool isCharShow = false;
		if (isBigFail || isResurrection)
		{
            iqtowerUI.StartBlind();
		}

		while (true)
		{
			// velocity restarts at 0 every frame, so SmoothDamp reports only this frame's
			// velocity. The step is capped by a speed that ramps toward maxSpeed.
			float velocity = 0f;
			speed = Mathf.MoveTowards (speed, maxSpeed, Time.deltaTime * 8f);
			Vector3 vecPos = tfElevatorCamera.localPosition;

			vecPos.y = Mathf.SmoothDamp (vecPos.y, targetFloorPos, ref velocity, smoothSpeed, speed);
			tfElevatorCamera.localPosition = vecPos;

			float floorValue = (tfElevatorCamera.localPosition.y - vecStartCameraPos.y) / objHeight;
			// nextFloor rounds in the direction of travel, so the elevator for the floor about to
			// appear is placed early. For example, going down at -2.3 gives Floor = -3.
			int nextFloor = ( prevValue > floorValue ) ? Mathf.FloorToInt(floorValue) : Mathf.CeilToInt(floorValue);

			if (nextFloor != prevFloor)
			{
				// Even floors use elevator 0 and odd floors use elevator 1. The one just passed
				// stays put while the other moves ahead, and Abs keeps the index at 0 or 1 for
				// negative floors.
				elevator[Mathf.Abs(nextFloor) % 2].SetPosition(Vector3.up * nextFloor * objHeight);
				elevator[Mathf.Abs(nextFloor) % 2].SetFloor(currentFloor + nextFloor);
				prevFloor = nextFloor;
			}

            // moveFloor rounds back toward the start, so it changes once for each whole floor
            // crossed, giving one arrival sound per floor.
            moveFloor = ( prevValue > floorValue ) ? Mathf.CeilToInt(floorValue) : Mathf.FloorToInt(floorValue);
			if(moveFloor != soundCheck)
			{
				iqtowerUI.PlaySound("IQ_Arrival");
				soundCheck = moveFloor;
			}

			prevValue = floorValue;

			// When the revival floor is reached, the revival shows and the unchosen side's NPCs
			// are hidden; isResurrection is cleared so this happens only once.
			if( nextFloor == resurrectionFloor )
			{
				if (isResurrection)
				{
                    iqtowerUI.ShowResurrection(true, 2.0f);
					RemoveNpc(selectState == SelectState.Left ? SelectState.Right : SelectState.Left);
                    isResurrection = false;
				}
			}

			// Once the revival sprite passes 0.3 alpha, the descent is limited to 1 unit below the
			// current height, and a return to the start height is armed.
			if(iqtowerUI.resurrection.Alpha > 0.3f && !isCharShow)
            {
				if (targetFloorPos < tfElevatorCamera.localPosition.y - 1f)
				{
					targetFloorPos = tfElevatorCamera.localPosition.y - 1f;
				}

                isReturn = true;
                isCharShow = true;
            }

            if (iqtowerUI.gameObject.activeSelf)
            {
                iqtowerUI.resurrection.TimerUpdate(velocity);
            }

            // When this frame's velocity almost stops, an armed return sends the camera back to
            // the start height from zero speed; otherwise the ride ends.
            if (Mathf.Abs(velocity) < 0.005f)
            {
                if (isReturn)
                {
                    targetFloorPos = vecStartCameraPos.y;
                    speed = 0.0f;
                    isReturn = false;
                }
                else
                {
                    break;
                }
            }

			yield return null;
		}

		// isResurrection is still true only if the revival floor was never reached, and in that
		// case the blind is not stopped here.
		currentFloor = PlayerInfo.Inst.CurrentIQ;
		iqtowerUI.PlaySound("IQ_Arrival");
		if (false == isResurrection)
		{
			iqtowerUI.StopBlind();
		}
	}

	IEnumerator ResultSoundCheck()
	{
		WaitForSeconds delay = new WaitForSeconds(0.8f);
		yield return delay;

		// Any result except Fail plays the correct-answer sound.
		string strAni = answerResult != EIQTowerResult.Fail ? "IQ_Result_Correct" : "IQ_Result_Wrong";
		iqtowerUI.PlaySound(strAni);
	}

	/// <summary>
	/// Places the character at the start point and keeps its controller for all later player
	/// movement.
	/// </summary>
	public void SetCharcter( CharInfo _charInfo, CharCtrl _charCtr )
	{
		Transform tf = _charInfo.transform;
		tf.rotation = tfStartPoint.rotation;
		tf.position = tfStartPoint.position;
		userCharCtrl = _charCtr;
	}

	Transform[] GetNpcPoint(SelectState selet, bool isIn)
	{
		// Point lists are indexed by slot number, so each NPC point root needs at least four
		// children.
		int[] index = GetNpcIndex(selet);
		Transform[] results = new Transform[index.Length];
		
		Transform[] tfPoint = isIn ? tfNpcStartPoints : tfNpcEndPoints;
		for(int i=0; i<index.Length; i++)
		{
			results[i] = tfPoint[index[i]];
		}
		return results;
	}

	int[] GetNpcIndex(SelectState selet)
	{
		// Splits the four slots in half: Left gives {0, 1} and any other state gives {2, 3}.
		int length = currentNpcIndex.Length / 2;
		int[] index = new int[length];
		int startIndex = (selet == SelectState.Left) ? 0 : length;
		for(int i=0; i<index.Length; i++)
		{
			index[i] = startIndex + i;
		}
		return index;
	}

	void RemoveNpc(SelectState selet)
	{
		int[] index = GetNpcIndex(selet);
		for(int i=0; i<index.Length; i++)
		{
			CharCtrl charCtrl = currentNpcInfo[index[i]];
			if (null != charCtrl)
			{
				// Hides the NPC by moving it far below the scene and marks its slot empty; the
				// CharCtrl stays in currentNpcInfo.
				charCtrl.transform.position = new Vector3(0f, -99999f, 0f);
				currentNpcIndex[index[i]] = -1;
			}
		}
	}

	void RemoveNpcAll()
	{
		for(int i=0; i<currentNpcInfo.Length; i++)
		{
			CharCtrl charCtrl = currentNpcInfo[i];
			if (null != charCtrl)
			{
				charCtrl.transform.position = new Vector3(0f, -99999f, 0f);
				currentNpcIndex[i] = -1;
			}
		}
	}

	void DestroyNpc()
	{
		for(int i=0; i<npcs.Count; i++)
		{
			if (null != npcs[i])
				Destroy(npcs[i].gameObject);
		}
	}

	IEnumerator CreateNpc()
	{
        // Creates one NPC per entry from ReadDJInfo. Each NPC waits for its character to finish
        // loading, advances the progress bar, and is then parked far to the side.
        foreach (var ni in BinaryDataReader.ReadDJInfo())
        {
            GameObject npcObj = new GameObject(ni.NickName);
            CharInfo npcInfo = npcObj.AddComponent<CharInfo>();
            npcInfo.isNpc = true;
            CharCtrl npcCtrl = npcObj.AddComponent<CharCtrl>();
            CustomFunction.InputCharInfo(npcInfo, ni, true, false);
            npcInfo.GetCharRnd.RemoveNameTag();

            while (npcInfo.NowLoading)
            {
                yield return null;
            }

            UIManager.Inst.IncreaseProgress("");

            npcObj.transform.position = new Vector3(-99999f, 0f, 0f);
            npcs.Add(npcCtrl);
        }
		yield break;
	}

	void ResetRandomNpc()
	{
		CharCtrl temp = null;
		int rand = -1;
		Transform npctf = null;
		// For each empty slot, random npcs indices are drawn until one is not in any slot. This
		// requires at least as many NPCs as slots to fill.
		for(int i=0; i<currentNpcIndex.Length; i++)
		{
			if (-1 == currentNpcIndex[i])
			{
				rand = -1;
				while(-1 == rand)
				{
					rand = Random.Range(0, npcs.Count);
					if (false == System.Array.Exists(currentNpcIndex, (iter)=> iter == rand))
					{
						currentNpcIndex[i] = rand;
					}
					else
					{
						rand = -1;
					}
				}

				temp = npcs[rand];
				// A seated NPC moves to the Default layer, goes idle, and is placed on its slot's
				// start point.
				NGUITools.SetLayer(temp.gameObject, LayerMask.NameToLayer("Default"));
				temp.m_AniCtrl.PlayAni(AniState.IdleStart, false, true);
				npctf = temp.transform;
				npctf.rotation = tfNpcStartPoints[i].rotation;
				npctf.position = tfNpcStartPoints[i].position;
				currentNpcInfo[i] = temp;
			}
		}
	}


	public enum Direction
	{
		Up = 0,
		Down = 1,
	}

	public enum SelectState
	{
		None = 0,
		Left = 1,
		Right = 2
	}
}
