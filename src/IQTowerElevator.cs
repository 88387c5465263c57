/*
 * Drives one tower elevator. It plays open and close triggers on left and right door Animators and
 * remembers which doors it opened, so that CloseDoor closes the same ones. It also shows a floor
 * label and background for a floor number.
 */
using UnityEngine;
using System.Text;

public class IQTowerElevator : MonoBehaviour
{
    public Animator doorLeft;
    public Animator doorRight;

    public UISprite spFloorBackground;
    public UILabel labelFloor;
    readonly string defualtBackground = "iq_stair_type1";
    readonly string randomBackground = "iq_stair_type2";
	StringBuilder sb = new StringBuilder(8);
	string strFloor = string.Empty;

	/// <summary>
	/// Each Open method sets this. It starts as Close, so CloseDoor does nothing until a door
	/// opens.
	/// </summary>
	DoorState state = DoorState.Close;
	private Transform myTrans;

	void Awake()
	{
		strFloor = TextManager.Inst.GetText(TextEnum.Tower_Floor);
		myTrans = transform;
	}

	/// <summary>
	/// 좌측문을 처리합니다.
	/// </summary>
	public void OpenDoorLeft()
	{
		state = DoorState.LeftOpen;
		// Rebind resets the Animator before the trigger, so the open animation starts from the
		// initial state.
		doorLeft.Rebind();
		doorLeft.SetTrigger("Open");
	}

	/// <summary>
	/// 우측문을 처리합니다.
	/// </summary>
	public void OpenDoorRight()
	{
		state = DoorState.RightOpen;
		doorRight.Rebind();
		doorRight.SetTrigger("Open");
	}

	/// <summary>
	/// 양쪽 문을 처리합니다.
	/// </summary>
	public void OpenDorrAll()
	{
		OpenDoorLeft();
		OpenDoorRight();
		state = DoorState.AllOpen;
	}
	
	/// <summary>
	/// Closes the door last opened through OpenDoorLeft or OpenDoorRight, or both after OpenDorrAll;
	/// in the Close state nothing happens.
	/// </summary>
	public void CloseDoor()
	{
		switch(state)
		{
		case DoorState.LeftOpen:
			doorLeft.Rebind();
			doorLeft.SetTrigger("Close");
			break;
		// Closes the left door, then jumps to the right-door case so both doors close.
		case DoorState.AllOpen:
			doorLeft.Rebind();
			doorLeft.SetTrigger("Close");
			goto case DoorState.RightOpen;
		case DoorState.RightOpen:
			doorRight.Rebind();
			doorRight.SetTrigger("Close");
			break;
		}
	}

	public void SetPosition(Vector3 pos)
	{
		myTrans.localPosition = pos;
	}

	public void SetFloor(int floor)
	{
		// Floors whose last digit is 9 use the alternate background; for example, 19 % 10 == 9.
		bool isRandom = floor % 10 == 9;
		spFloorBackground.spriteName = isRandom ? randomBackground : defualtBackground;
		
		sb.Length = 0;
		sb.AppendFormat("IQ {0}{1}", floor, strFloor);
		labelFloor.text = sb.ToString();
	}

	private enum DoorState
	{
		LeftOpen,
		RightOpen,
		AllOpen,
		Close
	}
}
