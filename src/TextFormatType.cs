/*
 * Serializable holder that pairs a text string with two integers.
 */
using UnityEngine;


[System.Serializable]
[Beebyte.Obfuscator.SkipRename]
public class TextFormatType
{
	public string Text;
	public int Size;
	public int Condition;
}
