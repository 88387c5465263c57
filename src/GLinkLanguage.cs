/*
 * Holds language-code string constants. Most are two-letter codes, and the two Chinese variants
 * add an underscore region suffix.
 */
using AOT;
using UnityEngine;

public class GLinkLanguage {
	public const string KOREAN = "ko";
	public const string ENGLISH = "en";
	public const string JAPANESE = "ja";
	public const string CHINESE_SIMPLIFIED = "zh_CN";
	public const string CHINESE_TRADITIONAL = "zh_TW";
	public const string THAI = "th";
	public const string SPANISH = "es";
	public const string GERMAN = "de";
	public const string FRENCH = "fr";
	public const string RUSSIAN = "ru";
	/// <summary>
	/// Indonesian uses the legacy Java code "in", not "id".
	/// </summary>
	public const string INDONESIAN = "in";
	public const string VIETNAMESE = "vi";
	public const string ITALIAN = "it";
	public const string PORTUGUESE = "pt";
	public const string TURKISH = "tr";
}
