public class Resources_Common
{
	//#####[ Coordination - 좌표 정보 관련 ]#####
	public struct Coordination
	{
		/// <summary>
		/// Sprite names for an empty and a filled quick slot.
		/// </summary>
		public const string Slot_Empty = "qc_slot_empty";
		public const string Slot_Normal = "qc_slot_normal";
	}
}
