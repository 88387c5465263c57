using System;

/// <summary>
/// One quiz chance (a bonus card drawn during the quiz): its kind, whom it targets (1: everyone
/// tied for first), its title, text and icon, and whether it comes with a question.
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class QUIZ_CHANCE_DATA
{
	public int ID;
	public int Type;
	public int Target;
	public string Title;
	public string Content;
	public string IconName;
	public bool isQuestion;
}
