using System;
using Beebyte.Obfuscator;

/// <summary>
/// One row of the special character table (preset characters such as the zombie mode's), as the
/// table bundle serializes it: level, speech balloon, figure, the worn parts and set, name, and the
/// accessory IDs as the sheet's '|'-separated texts. BinaryDataReader turns each into a UserInfo.
/// SkipRename keeps the field names unchanged, so serialized data still maps onto them.
/// </summary>
[Serializable]
[SkipRename]
public class SpecialChar
{
	public int Level;
	public int SpeechBalloonID;
	public FIGURE Figure;
	public int Hair;
	public int Pants;
	public int Shoes;
	public int Tunic;
	public int Face;
	public int Set;
	public string NickName;
	public string[] AccesoryID;
}
