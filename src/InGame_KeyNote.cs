/*
 * Builds one on-screen note from its parts (head, ring, path, tail, arrow, chain counter and
 * judgement label), sets them up, and hides them again when the note is done. SetKeyNote assigns
 * draw depths, attaches a drag path and copies the note data. It then initializes the head, which
 * starts the timing coroutines, and shows or hides parts by note kind. A note is the last of its
 * mission when the next info is null or has a nonzero order; such a note gets no arrow and flags
 * its head to finish the mission.
 */
using UnityEngine;

public class InGame_KeyNote : MonoBehaviour
{
	public InGame_KeyNoteHead Head;
	public InGame_KeyNoteRing Ring;
	public InGame_KeyNotePath Path;
	public InGame_KeyNoteTail Tail;
	public InGame_KeyNoteArrow Arrow;
	public InGame_KeyNoteChain Chain;
	public InGame_KeyNoteJudge Judge;

	public KeyNoteBaseInfo CurrentBaseInfo;
	public KeyNoteBaseInfo NextBaseInfo;
	public eKeyNoteKind KeyNoteKind;

	private Transform m_Trans;

	private void Awake()
	{
		m_Trans = transform;
	}

	/// <summary>
	/// Gives an angle in degrees measured from the +Y axis toward +X, because the arguments are
	/// swapped relative to the usual Atan2(y, x). A target straight right gives 90 and one straight
	/// up gives 0.
	/// </summary>
	private float GetAim(Vector3 from, Vector3 to)
	{
		float dX = to.x - from.x;
		float dY = to.y - from.y;
		float aim = Mathf.Atan2(dX, dY);
		return aim * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Hides the arrow when the next note is under 50 units from 'from'; otherwise points it there.
	/// The angle is negated because a positive Euler z turns counterclockwise, so a target to the
	/// right becomes z = -90. Hiding clears the arrow's ready flag, so a following
	/// Arrow.EnableGameObject does nothing.
	/// </summary>
	private void SetArrow(Vector3 from, Vector3 tailPos)
	{
		Vector3 current = NextBaseInfo.GetPos();
		float distance = Vector3.Distance(from, current);
		if (distance < 50f)
		{
			Arrow.DisableGameObject();
		}
		else
		{
			float aim = -GetAim(from, current);
			Arrow.Init(aim, tailPos);
		}
	}

	public void EnableKeyNote()
	{
		gameObject.SetActive(true);
	}

	public void DisableKeyNote()
	{
		gameObject.SetActive(false);
	}

	// 노트가 다 생성된 후, 미션이 끝나는 시간을 구함.
	public float GetMissionEndTime(KeyNoteBaseInfo currentBaseInfo, KeyNoteBaseInfo nextBaseInfo)
	{
		// 마지막 노트일 경우 종료시간을 구함.
		float time = 0f;
		// Head.GetEndTime also overwrites the head's take-beat and duration fields; Head.Init
		// recomputes them.
		if (nextBaseInfo == null || nextBaseInfo.GetOrder() != 0)
		{
			time = Head.GetEndTime(currentBaseInfo);
		}
		return time;
	}

	public void SetKeyNote(int depth, KeyNoteBaseInfo currentBaseInfo, KeyNoteBaseInfo nextBaseInfo, InGame_KeyNotePath path)
	{
		// Enabled first because Head.Init starts coroutines, which Unity refuses on an inactive
		// object.
		EnableKeyNote();
		// Each note reserves six consecutive sprite depths, with the judge highest and the arrow
		// lowest. Depth 3 gives Judge 18, Chain 17, Ring 16, Head 15, Tail 14 and Arrow 13, so
		// notes with a larger depth draw above the others.
		depth *= 6;
		Judge.SetDepth(depth--);
		Chain.SetDepth(depth--);
		Ring.SetDepth(depth--);
		Head.SetDepth(depth--);
		Tail.SetDepth(depth--);
		Arrow.SetDepth(depth);

		Path = path;
		if (Path != null)
		{
			// The path is reparented under this note and zeroed so it shares the note's local
			// space. The long branch below uses Path without a null check, so long notes need a
			// path.
			Path.transform.parent = transform;
			Path.transform.localPosition = BubbleManager.Inst.GetBubbleDefine.ZeroScale;
			Path.KeyNote = this;
		}

		// Kind and info must be set before Ring and Head run, since Head.Init reads
		// KeyNote.KeyNoteKind and CurrentBaseInfo through its back-reference.
		CurrentBaseInfo = currentBaseInfo;
		NextBaseInfo = nextBaseInfo;
		KeyNoteKind = CurrentBaseInfo.GetKeyNoteKind();
		m_Trans.localPosition = CurrentBaseInfo.GetPos();

		Ring.ShowRing(currentBaseInfo.GetTime());
		Head.Init(CurrentBaseInfo.GetTime());

		if (KeyNoteKind == eKeyNoteKind.Single)
		{
			Tail.DisableGameObject();
			Chain.DisableGameObject();

			// 마지막 노트일 경우 화살표를 비활성화하고 판정을 함.
			if (nextBaseInfo == null || nextBaseInfo.GetOrder() != 0)
			{
				Arrow.DisableGameObject();
				// Called after Head.Init because Init clears this flag.
				Head.IsLastBeatInMission();
			}
			// 마지막 노트가 아닐 경우 화살표를 표시함.
			else if (!Head.IsDetermined())
			{
				SetArrow(CurrentBaseInfo.GetPos(), BubbleManager.Inst.GetBubbleDefine.ZeroScale);
				Arrow.EnableGameObject();
			}
		}
		else if (KeyNoteKind == eKeyNoteKind.Long)
		{
			// 롱 노트일 경우 패스 모양 사용함. 화살표는 비활성화하고 판정 기다림.
			KeyNoteLongInfo current = (KeyNoteLongInfo)CurrentBaseInfo;
			PathObject pathObj = current.GetPathObject();
			// Index of the last path point; its position is the end of the drag.
			int pathCount = pathObj.GetPathObjectInfoCount() - 1;
			Tail.Init(BubbleManager.Inst.GetBubbleDefine.ZeroScale);
			Path.PlayMesh();

			Arrow.DisableGameObject();
			Chain.DisableGameObject();

			// 마지막 노트일 경우 판정, 마지막 노트가 아닐 경우 화살표 표시.
			if (nextBaseInfo == null || nextBaseInfo.GetOrder() != 0)
			{
				Head.IsLastBeatInMission();
			}
			else if (!Head.IsDetermined())
			{
				Vector3 tailPos = pathObj.GetPathObjectInfo(pathCount).GetWorldPos();
				// Distance to the next note is measured from the drag's end (note position plus
				// tail offset), and the arrow is placed at the tail. Init does not activate the
				// arrow, which was just hidden, so it stays inactive here while marked ready for a
				// later EnableGameObject.
				SetArrow(GetPosition() + tailPos, tailPos);
			}
		}
		else if (KeyNoteKind == eKeyNoteKind.Chain)
		{
			// 체인 노트일 경우 가운데 체인 모양 사용함. 마지막 노트일 경우 판정.
			KeyNoteChainInfo current = (KeyNoteChainInfo)CurrentBaseInfo;
			Tail.DisableGameObject();
			// The counter starts at the hit count, which also picks its sprite.
			Chain.SetChain(current.GetHitBeat());

			if (nextBaseInfo == null || nextBaseInfo.GetOrder() != 0)
			{
				Arrow.DisableGameObject();
				Head.IsLastBeatInMission();
			}
			else if (!Head.IsDetermined())
			{
				SetArrow(CurrentBaseInfo.GetPos(), BubbleManager.Inst.GetBubbleDefine.ZeroScale);
				Arrow.EnableGameObject();
			}
		}

		// Resetting the judge puts it back under the head with default tween settings, ready for
		// the next judgement.
		Judge.DisableGameObject();
	}

	public Vector3 GetPosition()
	{
		return m_Trans.localPosition;
	}

	public void FadeOutLongNote()
	{
		// Head's hide only makes it transparent and turns off its collider, keeping it active so
		// its coroutines continue; it also sets the dance-time flag.
		Head.DisableGameObject();
		Ring.DisableGameObject();
		if (Path != null)
		{
			Path.DisableGameObject();
		}
		Tail.DisableGameObject();
		Arrow.DisableGameObject();
	}

	public void FadeOutChainNote()
	{
		Head.DisableGameObject();
		Ring.DisableGameObject();
		Arrow.DisableGameObject();
		Chain.DisableGameObject();
	}

	public void FadeOutAll()
	{
		Head.DisableGameObject();
		Ring.DisableGameObject();
		if (Path != null)
		{
			Path.DisableGameObject();
		}
		Tail.DisableGameObject();
		Arrow.DisableGameObject();
		Chain.DisableGameObject();
		Judge.DisableGameObject();
		DisableKeyNote();
	}

	public void SetTailPos(Vector3 pos)
	{
		Tail.SetPos(pos);
	}
}
