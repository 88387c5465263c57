/// <summary>
/// A couple's record as the couple window shows it: the two partners (sender proposed, receiver
/// accepted), their contributions to the love meter, level, dates, introduction, the equipped couple
/// items and a pending break-up. Genders are the raw gender bytes the server sends.
/// </summary>
public class CoupleData
{
	public uint CoupleUID;

	public uint SenderUID;
	public string SenderName = string.Empty;
	public byte SenderGender;
	public FigureChar SenderFigure = new FigureChar();
	public uint SenderContribute;

	public uint RecieverUID;
	public string ReceiverName = string.Empty;
	public byte ReceiverGender;
	public FigureChar ReceiverFigure = new FigureChar();
	public uint ReceiverContribute;

	public int CoupleLevel;
	public uint CoupleLoveMeter;
	public int CoupleElapsedDay;
	/// <summary> Date the couple was made, "yyyy-..." text; the window shows the part before the first '-'. </summary>
	public string CoupleDay = string.Empty;
	public string IntroduceContext = string.Empty;

	public uint Flower;
	public uint Pose;
	public uint Skin;
	public uint Bg;

	/// <summary> 0 while nobody has asked to break up. </summary>
	public uint BreakupSuggesterUID;
	public string BreakupSuggestDay = string.Empty;
}
