/*
 * Attendance slot that also carries a stamp amount set in the editor.
 */
using UnityEngine;

public class AttendanceSlot_Stamp : AttendanceSlot
{
	public int UseStamp;
}
