/// <summary>
/// A character's profile as the character info window shows it: who, their level and experience,
/// fam, ladder rank, IQ, introduction, outfit and the profile decoration items (skin, pose,
/// background). Skin, Pose and Background are fields because the window checks them by ref.
/// </summary>
public class CharacterInfomation
{
	public uint UID;
	public string Name = string.Empty;
	public int Level;
	public int Exp;
	public uint FamUID;
	public string FamName = string.Empty;
	public int LadderRank;
	public int CurrentIQ;
	public string Introduce = string.Empty;
	/// <summary> The account's creation date, as text DateTime.Parse reads. </summary>
	public string CreationDate = string.Empty;
	public FigureChar Char = new FigureChar();

	public uint Skin;
	public uint Pose;
	public uint Background;
}
