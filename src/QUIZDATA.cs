using System;

/// <summary>
/// One quiz question: kind and category, the question, the wrong answers, difficulty (1 up), who
/// set it, and an optional picture bundle (null when none).
/// </summary>
[Serializable]
[Beebyte.Obfuscator.SkipRename]
public class QUIZDATA
{
	public int ID;
	public EQuizType Type;
	public EQuizCategory category;
	public string Question;
	public string[] Wrongs;
	public int Difficulty;
	public string Examiner;
	public ABInfo Image;
}
