/*
 * Handles touch input, timing judgement and movement for a note's head. Init resets state by kind
 * and starts WaitDisableTime, which opens touch 0.3 s before the note time, starts long-note
 * movement at that time, and marks a miss if nothing touched by 0.3 s after. Long notes also run
 * LongNoteJudge, which moves the head along its path and checks the hold once per beat; chain
 * notes run ChainNoteJudge, which waits out the hit window. NGUI's OnPress feeds JudgeTouch, which
 * grades timing and sends results to the judge label, ComboManager and BubbleManager.
 */
using UnityEngine;
using System.Collections;

public class InGame_KeyNoteHead : InGame_KeyNoteBase
{
	private float mKeyNoteTime;		// 노트 이펙트 출력 전은 판단 안함. 출력 시간이 되면 판단 시작.

	private bool mIsTouched;		// 터치 되었는지 판단함.
	private bool mIsMoved;			// 롱 노트 이동을 시작했는지 판단함.
	private bool mIsEnded;			// 롱 노트가 종료되었는지 판단함.
	private bool mIsDetermined;		// 판정이 완료되었는지 판단함.
	private bool mIsLastBeatInMission;	// 해당 노트가 마지막 노트인지 판단함.

	/// <summary>
	/// Duration of a long or chain note: beat time times (take beat - 1).
	/// </summary>
	private float mEntireTime;
	/// <summary>
	/// Triangle count of the drag path mesh, set from outside; LongNoteJudge removes a share of it
	/// each frame.
	/// </summary>
	private float mTriangleTris;
	/// <summary>
	/// Fraction of a triangle carried between frames so that rounding down leaves no triangles
	/// behind.
	/// </summary>
	private float mRemainCount;

	/// <summary>
	/// Times at which a held long note is checked, one per beat after the note time.
	/// </summary>
	private float[] mJudgeTimeList;
	/// <summary>
	/// Interval between chain hits: mEntireTime split evenly by mHitBeat.
	/// </summary>
	private float mHitTurm;
	private int mTakeBeat;
	private int mHitBeat;
	/// <summary>
	/// Count of judgements done. Long notes start at -1 and reach 0 on the first press; chain notes
	/// start at 0.
	/// </summary>
	private int mJudgeCount;
	/// <summary>
	/// Time of the previous LongNoteJudge pass, used to get each frame's step.
	/// </summary>
	private float mPreTime;
	private PathObject mPathObj;
	private eInGameJudgeType mJudgeType;

	/// <summary>
	/// Only the long-note coroutine is kept, so it can stop itself.
	/// </summary>
	private Coroutine m_coroutine;

	public void Init(float keynoteTime)
	{
		mKeyNoteTime = keynoteTime;
		mIsTouched = false;
		mIsMoved = false;
		mIsEnded = false;
		mIsDetermined = false;
		mIsLastBeatInMission = false;
		// Starts as Miss, and a press outside every timing window leaves it unchanged.
		mJudgeType = eInGameJudgeType.Miss;
		mTrans.localPosition = BubbleManager.Inst.GetBubbleDefine.ZeroScale;

		switch (KeyNote.KeyNoteKind)
		{
			case eKeyNoteKind.Single:
				if (KeyNote.CurrentBaseInfo.isLucky)
				{
					Sprite.spriteName = "Key_Lucky_Base";
				}
				else
				{
					Sprite.spriteName = "Key_Single_Base";
				}
				break;
			case eKeyNoteKind.Long:
				Sprite.spriteName = "Key_Drag_StartEnd";
				KeyNoteLongInfo current = (KeyNoteLongInfo)KeyNote.CurrentBaseInfo;
				// Example: beat time 0.5 and take beat 4 give mTakeBeat 3, mEntireTime 1.5 and
				// check times t+0.5, t+1.0 and t+1.5.
				mTakeBeat = current.GetTakeBeat() - 1;
				mEntireTime = KeyNoteInfo.Inst.GetBeatTime() * mTakeBeat;
				mRemainCount = 0f;
				mJudgeCount = -1;
				mJudgeTimeList = new float[mTakeBeat];
				mPathObj = current.GetPathObject();
				for (int i = 0; i < mTakeBeat; i++)
				{
					mJudgeTimeList[i] = KeyNoteInfo.Inst.GetBeatTime() * (i + 1) + mKeyNoteTime;
				}
				break;
			case eKeyNoteKind.Chain:
				Sprite.spriteName = "Key_Double_Base";
				KeyNoteChainInfo chain = (KeyNoteChainInfo)KeyNote.CurrentBaseInfo;
				mTakeBeat = chain.GetTakeBeat() - 1;
				mHitBeat = chain.GetHitBeat();
				mEntireTime = KeyNoteInfo.Inst.GetBeatTime() * mTakeBeat;
				// Example: beat time 0.5, take beat 3 and hit beat 4 give mEntireTime 1.0 and
				// mHitTurm 0.25.
				mHitTurm = mEntireTime / mHitBeat;
				mJudgeCount = 0;
				break;
		}

		// Touch stays off and the sprite stays dimmed until WaitDisableTime calls
		// EnableTouch(true).
		mBox.enabled = false;
		Sprite.color = BubbleManager.Inst.GetBubbleDefine.HalfColor;
		Sprite.alpha = 1f;
		// These coroutines need the head active. Its DisableGameObject override does not
		// deactivate it, so they keep running after it is hidden, until FadeOutAll deactivates the
		// whole note.
		StartCoroutine(WaitDisableTime());
		if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
		{
			mPreTime = BubbleManager.Inst.CurrentTime;
			m_coroutine = StartCoroutine(LongNoteJudge());
		}
		else if (KeyNote.KeyNoteKind == eKeyNoteKind.Chain)
		{
			StartCoroutine(ChainNoteJudge());
		}
	}

	public void SetTriangleTris(float triangleTris)
	{
		mTriangleTris = triangleTris;
	}

	/// <summary>
	/// Hides without deactivating: alpha 0 and collider off keep the coroutines alive. The last
	/// note of a mission with a show time switches BubbleManager to dance time and waits for the
	/// score; every other hide clears dance time. Setting mIsEnded makes a later finger release on
	/// a long note do nothing.
	/// </summary>
	public override void DisableGameObject()
	{
		// 판정 처리.
		if (mIsLastBeatInMission)
		{
			bool showTime = KeyNote.CurrentBaseInfo.GetShowTime();
			if (showTime)
			{
				// 댄스타임임.
				BubbleManager.Inst.IsDanceTime = true;
				BubbleManager.Inst.WaitForRecvScore();
				BubbleManager.Inst.SetTouchedKeynote(false);
			}
			else
			{
				BubbleManager.Inst.IsDanceTime = false;
			}
		}
		else
		{
			BubbleManager.Inst.IsDanceTime = false;
		}

		mIsEnded = true;
		mBox.enabled = false;
		Sprite.alpha = 0f;
	}

	public void IsLastBeatInMission()
	{
		mIsLastBeatInMission = true;
	}

	public bool IsDetermined()
	{
		return mIsDetermined;
	}

	/// <summary>
	/// The box collider is what lets NGUI deliver OnPress, so false also stops further presses.
	/// False swaps in the missed-drag sprite; true restores full color.
	/// </summary>
	public void EnableTouch(bool flag)
	{
		if (!flag)
		{
			Sprite.spriteName = "Key_Drag_Miss_StartEnd";
		}
		else
		{
			Sprite.color = BubbleManager.Inst.GetBubbleDefine.OriginalColor;
		}
		mBox.enabled = flag;
	}

	/// <summary>
	/// Runs when the chain counter reaches zero; setting mIsEnded keeps ChainNoteJudge from marking
	/// a miss.
	/// </summary>
	public void EndChain()
	{
		mIsEnded = true;
		Sprite.alpha = 0f;
		mBox.enabled = false;
		KeyNote.Ring.DisableGameObject();
		KeyNote.Arrow.DisableGameObject();
		KeyNote.Chain.DisableGameObject();
	}

	/// <summary>
	/// NGUI calls this on press and on release while the collider is enabled.
	/// </summary>
	private void OnPress(bool onPress)
	{
		JudgeTouch(onPress);
	}

	private void JudgeTouch(bool onPress)
	{
		// Each press on an undetermined chain counts the counter down and shows effects, but only
		// the first press grades timing.
		if (KeyNote.KeyNoteKind == eKeyNoteKind.Chain)
		{
			if (!mIsDetermined)
			{
				if (onPress)
				{
					bool isFirstTouch = KeyNote.Chain.DecreaseChain();
					if (isFirstTouch)
					{
						mIsTouched = true;
						JudgeTouchTime();
					}

					ShowParticleEffect(false);
					ShowJudgeEffects(false);
				}
			}
		}
		else
		{
			if (onPress)
			{
				// Single and long notes are graded on their first press only.
				if (mIsTouched) return;
				mIsTouched = true;

				JudgeTouchTime();
				ShowJudgeEffects(false);

				if (KeyNote.KeyNoteKind == eKeyNoteKind.Single)
				{
					ShowParticleEffect(false);
					KeyNote.Ring.DisableGameObject();
					KeyNote.Arrow.DisableGameObject();
					DisableGameObject();
				}
				else if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
				{
					// A first press moves the count from -1 to 0; the drag sound runs until
					// release or the end of the note stops it.
					mJudgeCount++;
					ShowParticleEffect(true);
					SoundManager.Inst.PlaySE(eSoundEffect.SE_Drag, true);
				}
			}
			else
			{
				// 롱 노트일 경우 판정 중 터치 뗌.
				if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
				{
					// Releases after the head has been hidden are ignored.
					if (mIsEnded) return;
					mIsTouched = false;
					BubbleManager.Inst.DragParticle.Stop(true);
					SoundManager.Inst.StopSE();
					KeyNote.Path.DisablePath();
					KeyNote.Tail.DisableTail();
					if (!mIsDetermined)
					{
						// The remaining beats become the miss delay: with mTakeBeat 3 and one
						// check done, the label waits 2 beats.
						DetermineMiss(mTakeBeat - mJudgeCount);
					}
				}
			}
		}
	}

	// 0.02 -> 크레이지, 0.1 -> 와우, 0.2 -> 쿨, 0.3 ->배드
	private void JudgeTouchTime()
	{
		// Uses the absolute offset from the note time, so early and late presses grade the same.
		float judgeTime = KeyNote.CurrentBaseInfo.GetTime() - BubbleManager.Inst.CurrentTime;
		if (judgeTime < 0)
		{
			judgeTime *= -1f;
		}
		// When a frame took longer than 20 ms, every window widens by the overrun. A deltaTime of
		// 0.05 gives diff 0.03, so Crazy reaches 0.05 s and Bad 0.33 s.
		float diff = Time.deltaTime - 0.02f;
		if (diff > 0)
		{
			if (judgeTime <= 0.02f + diff)
			{
				mJudgeType = eInGameJudgeType.Crazy;
			}
			else if (judgeTime <= 0.1f + diff)
			{
				mJudgeType = eInGameJudgeType.Wow;
			}
			else if (judgeTime <= 0.2f + diff)
			{
				mJudgeType = eInGameJudgeType.Cool;
			}
			else if (judgeTime <= 0.3f + diff)
			{
				mJudgeType = eInGameJudgeType.Bad;
			}
		}
		else
		{
			if (judgeTime <= 0.02f)
			{
				mJudgeType = eInGameJudgeType.Crazy;
			}
			else if (judgeTime <= 0.1f)
			{
				mJudgeType = eInGameJudgeType.Wow;
			}
			else if (judgeTime <= 0.2f)
			{
				mJudgeType = eInGameJudgeType.Cool;
			}
			else if (judgeTime <= 0.3f)
			{
				mJudgeType = eInGameJudgeType.Bad;
			}
		}

		// A Crazy on a lucky note also grants a lucky coin.
		if (mJudgeType == eInGameJudgeType.Crazy && KeyNote.CurrentBaseInfo.isLucky)
		{
			EventHub.LuckyCoin(PlayerInfo.Inst.m_UID);
			PlayerInfo.Inst.SendGetLuckyCoin();
		}
	}

	private void ShowJudgeEffects(bool isDrag)
	{
		// nextBeat equals currentBeat except on the note's final judgement, when it becomes the
		// next note's beat, or 0 when there is no next note.
		int currentBeat = KeyNote.CurrentBaseInfo.GetBeat();
		int nextBeat = currentBeat;
		switch (KeyNote.KeyNoteKind)
		{
			case eKeyNoteKind.Single:
				nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
				break;
			case eKeyNoteKind.Long:
				if (mTakeBeat - mJudgeCount == 1)
				{
					nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
				}
				break;
			case eKeyNoteKind.Chain:
				// The chain judgement count advances only here. With hit beat 3, the third press
				// sees 3 - 2 = 1 and reports the next note's beat.
				if (mHitBeat - mJudgeCount == 1)
				{
					nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
				}
				else
				{
					mJudgeCount++;
				}
				break;
		}

		KeyNote.Judge.ShowJudge(mJudgeType);
		// Bad resets through InitCombo instead of ShowCombo, and Miss only shows the label. Long
		// notes skip the hit sound because the drag sound is playing.
		switch (mJudgeType)
		{
			case eInGameJudgeType.Crazy:
				ComboManager.Inst.ShowCombo(mJudgeType, currentBeat, nextBeat, mTrans, isDrag);
				if (KeyNote.KeyNoteKind != eKeyNoteKind.Long)
				{
					SoundManager.Inst.PlaySE(eSoundEffect.SE_Crazy);
				}
				break;
			case eInGameJudgeType.Wow:
				ComboManager.Inst.ShowCombo(mJudgeType, currentBeat, nextBeat, mTrans, isDrag);
				if (KeyNote.KeyNoteKind != eKeyNoteKind.Long)
				{
					SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
				}
				break;
			case eInGameJudgeType.Cool:
				ComboManager.Inst.ShowCombo(mJudgeType, currentBeat, nextBeat, mTrans, isDrag);
				if (KeyNote.KeyNoteKind != eKeyNoteKind.Long)
				{
					SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
				}
				break;
			case eInGameJudgeType.Bad:
				ComboManager.Inst.InitCombo(mJudgeType, currentBeat, nextBeat, isDrag);
				if (KeyNote.KeyNoteKind != eKeyNoteKind.Long)
				{
					SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
				}
				break;
		}
	}

	private void ShowParticleEffect(bool drag)
	{
		// Skipped when the player has effects turned off.
		if (!PlayerInfo.Inst.m_OnEffect) return;
		if (drag)
		{
			BubbleManager.Inst.DragParticlePos = KeyNote.GetPosition();
			BubbleManager.Inst.DragParticle.Play();
		}
		else
		{
			BubbleManager.Inst.SingleParticlePos = KeyNote.GetPosition();
			BubbleManager.Inst.SingleParticle.Play();
		}
	}

	// 드래그 하는 노트가 갈 수 있는 좌표를 판단함.
	private bool IsContainPosition()
	{
		// Fails while the finger is up. Otherwise the touch must be within 300 units of the head,
		// taken as note position plus head offset.
		if (!mIsTouched) return false;

		float distance = Vector3.Distance(Helper.GetCurrentTouchLocalPosition(), KeyNote.GetPosition() + mTrans.localPosition);
		if (distance <= 300f)
		{
			return true;
		}
		return false;
	}

	// 판정 실패 시 실행할 함수.
	private void DetermineMiss()
	{
		// Timeout miss. Single notes show Miss at once and hide. Long and chain notes set the miss
		// label with a delay of their duration minus 0.2 s, for example 1.3 s for beat time 0.5
		// and take beat 4. A missed long note's head keeps sliding along its path, and
		// LongNoteJudge fades it out when it stops.
		mIsDetermined = true;
		EnableTouch(false);
		int currentBeat = KeyNote.CurrentBaseInfo.GetBeat();
		int nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
		ComboManager.Inst.InitCombo(eInGameJudgeType.Miss, currentBeat, nextBeat, false);

		if (KeyNote.KeyNoteKind == eKeyNoteKind.Single)
		{
			KeyNote.Ring.DisableGameObject();
			KeyNote.Arrow.DisableGameObject();
			KeyNote.Judge.ShowJudge(eInGameJudgeType.Miss);
			DisableGameObject();
		}
		else if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
		{
			KeyNoteLongInfo current = (KeyNoteLongInfo)KeyNote.CurrentBaseInfo;
			KeyNote.Judge.WaitMissJudge((current.GetTakeBeat() - 1) * KeyNoteInfo.Inst.GetBeatTime() - 0.2f, GetPosition());
			KeyNote.Path.DisablePath();
			KeyNote.Tail.DisableTail();
		}
		else if (KeyNote.KeyNoteKind == eKeyNoteKind.Chain)
		{
			KeyNoteChainInfo current = (KeyNoteChainInfo)KeyNote.CurrentBaseInfo;
			KeyNote.Judge.WaitMissJudge((current.GetTakeBeat() - 1) * KeyNoteInfo.Inst.GetBeatTime() - 0.2f, GetPosition());
			KeyNote.Chain.DisableChain();
			KeyNote.Ring.DisableGameObject();
		}
	}

	// 드래그 도중 실패 시 실행할 함수.
	private void DetermineMiss(int takeBeat)
	{
		// Miss during a drag: the label waits out only the remaining beats instead of the whole
		// duration.
		mIsDetermined = true;
		EnableTouch(false);
		int currentBeat = KeyNote.CurrentBaseInfo.GetBeat();
		int nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
		ComboManager.Inst.InitCombo(eInGameJudgeType.Miss, currentBeat, nextBeat, false);
		KeyNote.Judge.WaitMissJudge(takeBeat * KeyNoteInfo.Inst.GetBeatTime(), GetPosition());
	}

	// 노트들이 다 그려지고 미션이 종료되는 시간을 계산함.
	public float GetEndTime(KeyNoteBaseInfo currentBaseInfo)
	{
		// Example: a long note at 10 s with beat time 0.5 and take beat 4 ends at 11.5 s.
		float time = currentBaseInfo.GetTime();
		switch (currentBaseInfo.GetKeyNoteKind())
		{
			case eKeyNoteKind.Single:
				time += 0.3f;	// 노트의 해피데드라인을 더해줌.
				break;
			case eKeyNoteKind.Long:
				mTakeBeat = ((KeyNoteLongInfo)currentBaseInfo).GetTakeBeat() - 1;
				mEntireTime = KeyNoteInfo.Inst.GetBeatTime() * mTakeBeat;
				time += mEntireTime;
				break;
			case eKeyNoteKind.Chain:
				mTakeBeat = ((KeyNoteChainInfo)currentBaseInfo).GetTakeBeat() - 1;
				mEntireTime = KeyNoteInfo.Inst.GetBeatTime() * mTakeBeat;
				time += mEntireTime;
				break;
		}
		return time;
	}

	// 노트가 그려지기 전까지 타이머를 작동시키기 위한 코루틴임.
	private IEnumerator WaitDisableTime()
	{
		// Touch opens 0.3 s before the note time.
		float targetTime = mKeyNoteTime - 0.3f;
		while (BubbleManager.Inst.CurrentTime < targetTime)
		{
			yield return null;
		}
		EnableTouch(true);

		while (BubbleManager.Inst.CurrentTime < mKeyNoteTime)
		{
			yield return null;
		}

		if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
		{
			// Restarts the path from its beginning; mIsMoved then lets LongNoteJudge start moving
			// the head.
			mPathObj.ReLoad();
			mPathObj.OnStop();
			mPathObj.OnPlay();
			mPathObj.Update(0f);
			mIsMoved = true;
		}

		targetTime = mKeyNoteTime + 0.3f;		// 노트의 해피데드라인을 더해줌.

		while (BubbleManager.Inst.CurrentTime < targetTime)
		{
			yield return null;
		}

		// Chain presses set mIsTouched too, so any press before this deadline avoids the timeout
		// miss.
		if (!mIsTouched && !mIsDetermined)
		{
			DetermineMiss();
		}

		// For the mission's last note, waits until its full duration has passed (single notes add
		// nothing) before ComboManager judges the mission.
		if (mIsLastBeatInMission)
		{
			switch (KeyNote.KeyNoteKind)
			{
				case eKeyNoteKind.Long:
					targetTime += mEntireTime;
					break;
				case eKeyNoteKind.Chain:
					targetTime += mEntireTime;
					break;
			}

			while (BubbleManager.Inst.CurrentTime < targetTime)
			{
				yield return null;
			}

			ComboManager.Inst.JudgeMission();
		}
	}

	// 롱 노트의 경로를 따라 이동하고 도착시 터치중이면 주기적으로 판정을 실행함.
	private IEnumerator LongNoteJudge()
	{
		while (true)
		{
			// Runs after each frame. mPreTime is updated at the end of every pass, so moveTime is
			// one frame's time even while the head is not moving.
			yield return Yielders.EndOfFrame;
			if (mIsMoved)
			{
				float moveTime = BubbleManager.Inst.CurrentTime - mPreTime;
				mPathObj.Update(moveTime);
				Vector3 pos = mPathObj.GetMoveValue();
				// Gives this frame's share of path triangles: mTriangleTris * moveTime /
				// mEntireTime. With 300 triangles, 1.5 s and a 0.016 s frame that is 3.2, so 3 are
				// removed and 0.2 carried, and about every fifth frame removes one extra.
				float trisCount = mTriangleTris / (mEntireTime / moveTime);

				if (pos != GetPosition())
				{
					int iCount = (int)trisCount;
					mRemainCount += trisCount - iCount;
					if (mRemainCount >= 1f)
					{
						mRemainCount -= 1f;
						iCount += 1;
					}

					KeyNote.Path.RemoveTriangles(iCount);
					mTrans.localPosition = pos;
					if (!mIsDetermined)
					{
						BubbleManager.Inst.DragParticlePos = KeyNote.GetPosition() + mTrans.localPosition;
					}
				}
				else if (mIsDetermined)
				{
					// The head has stopped after a miss, so the coroutine is stopped and the note
					// fades out.
					mIsMoved = false;
					if (m_coroutine != null)
					{
						StopCoroutine(m_coroutine);
					}
					KeyNote.FadeOutLongNote();
				}

				// 실시간으로 판정을 해줌.
				if (!mIsDetermined)
				{
					int judgeCount = 0;
					// Before the first press mJudgeCount is -1, so index 0 is checked, and an
					// untouched note fails there.
					if (mJudgeCount != -1) judgeCount = mJudgeCount;

					if (BubbleManager.Inst.CurrentTime >= mJudgeTimeList[judgeCount])
					{
						// At each check the finger must still be down near the head, or the rest
						// of the note becomes a miss.
						if (IsContainPosition())
						{
							ShowJudgeEffects(true);
						}
						else
						{
							BubbleManager.Inst.DragParticle.Stop(true);
							SoundManager.Inst.StopSE();
							KeyNote.Path.DisablePath();
							KeyNote.Tail.DisableTail();
							DetermineMiss(mTakeBeat - judgeCount);
						}

						mJudgeCount++;
						if (mJudgeCount == mTakeBeat)
						{
							// After the last check the head snaps to the tail and the note
							// finishes.
							mTrans.localPosition = KeyNote.Tail.GetPosition();
							mIsMoved = false;
							mIsDetermined = true;
							BubbleManager.Inst.DragParticle.Stop(true);
							SoundManager.Inst.StopSE();
							if (m_coroutine != null)
							{
								StopCoroutine(m_coroutine);
							}
							KeyNote.FadeOutLongNote();
						}
					}
				}
			}
			mPreTime = BubbleManager.Inst.CurrentTime;
		}
	}

	// 체인 노트에 대한 미션을 실행함.
	private IEnumerator ChainNoteJudge()
	{
		// 노트 표시까지 기다림.
		float targetTime = mKeyNoteTime;
		while (BubbleManager.Inst.CurrentTime < targetTime)
		{
			yield return null;
		}

		// 판정을 묻는 횟수만큼 기다림.
		for (int i = 1; i < mHitBeat; i++)
		{
			targetTime += mHitTurm;
			while (BubbleManager.Inst.CurrentTime < targetTime)
			{
				yield return null;
			}
		}

		// With note time 10, mHitTurm 0.25 and hit beat 4, the loop ends at 10.75, so this check
		// falls at 11.05.
		targetTime += 0.3f;
		while (BubbleManager.Inst.CurrentTime < targetTime)
		{
			yield return null;
		}

		// 마지막으로 판정이 끝난 이후에도 터치중이었거나, 판정이 끝나지 않았으면 미스 실행.
		if (!mIsDetermined && !mIsEnded)
		{
			// Reached when the counter was not pressed down to zero in time. No judgement is shown
			// at once; the miss label waits the full duration.
			int currentBeat = KeyNote.CurrentBaseInfo.GetBeat();
			int nextBeat = KeyNote.NextBaseInfo == null ? 0 : KeyNote.NextBaseInfo.GetBeat();
			ComboManager.Inst.InitCombo(eInGameJudgeType.Miss, currentBeat, nextBeat, false);
			KeyNote.Judge.WaitMissJudge(mTakeBeat * KeyNoteInfo.Inst.GetBeatTime(), GetPosition());
		}

		// Runs in every case, hiding head, ring, arrow and counter.
		KeyNote.FadeOutChainNote();
	}
}
