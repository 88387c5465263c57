/*
 * Keeps the player's chosen language as an integer in PlayerPrefs and maps the three supported
 * SystemLanguage values to their display names. Awake fills that map. Start creates and hides the
 * selection popup only when no choice has been saved yet, and ActiveSelectPopup and
 * DisableSelectPopup show or hide it afterwards. The popup saves its choice through
 * CurrentLanguage, so the map must be filled before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Multilanguage Manager
/// </summary>
public class LanguageManager : Singleton<LanguageManager> {
	private	const string				strLanguagePopupName = "LanguagePopup";

	private	const string				systemLanguage		 = "SystemLanguage";	
	public	const string				strEnglish			 = "English";
	public	const string				strVietnamese		 = "Tiếng Việt";
	public	const string				strThai				 = "ภาษาไทย";
	
	private	GameObject					prefabLanguagePopup	 = null;	
	private	GameObject					objLanguagePopup	 = null;

	Dictionary<SystemLanguage, string>	dicLanguages		 = new Dictionary<SystemLanguage, string>();
	public Dictionary<SystemLanguage, string> DicLanguages
	{
		get { return dicLanguages; }
	}
	
	/// <summary>
	/// True once anything is saved under the language key, including the English default written by
	/// SetCurrentLanguage.
	/// </summary>
	public	bool						IsSelectedLanguage() {
		return PlayerPrefs.HasKey(systemLanguage);
	}

	/// <summary>
	/// Player Language Setting
	/// </summary>
	/// <value>The current language.</value>
	public	SystemLanguage				CurrentLanguage {
		get { return (SystemLanguage)PlayerPrefs.GetInt(systemLanguage); }
		set { PlayerPrefs.SetInt(systemLanguage, (int)value); }
	}
	/// <summary>
	/// Starts from English, then checks every entry with a substring match, so the last matching
	/// name wins; the preference is written even when nothing matches.
	/// </summary>
	public	void						SetCurrentLanguage(string strlanguage) {
		CurrentLanguage = SystemLanguage.English;		// 기본값
		
		foreach(KeyValuePair<SystemLanguage, string> pair in dicLanguages) {
			if(strlanguage.Contains(pair.Value))
				CurrentLanguage = pair.Key;
		}
	}
	public	string						GetCurrentLanguage() {
		// A stored value outside the three keys, such as one never saved, is replaced by English
		// and saved, so the lookup below cannot miss.
		if(false == dicLanguages.ContainsKey(CurrentLanguage))
			CurrentLanguage = SystemLanguage.English;
		
		return dicLanguages[CurrentLanguage];
	}



	void Awake () {
		dicLanguages.Add(SystemLanguage.English, strEnglish);
		dicLanguages.Add(SystemLanguage.Vietnamese, strVietnamese);
		dicLanguages.Add(SystemLanguage.Thai, strThai);
	}


	// Use this for initialization
	void Start () {
		// When a language is already saved, objLanguagePopup stays null and both popup methods do
		// nothing.
		if (null == objLanguagePopup && false == IsSelectedLanguage()) {
			// 1. 이미 있는지 찾아봅니다.
			objLanguagePopup = GameObject.Find(strLanguagePopupName);

			// 2. 없으면 Prefab을 이용합니다.
			if(null == objLanguagePopup && null == prefabLanguagePopup) {
				prefabLanguagePopup = (GameObject)Resources.Load("Prefab/LanguagePopup");
				
				objLanguagePopup = NGUITools.AddChild(UIManager.Inst.UIRoot.gameObject, prefabLanguagePopup);
			}
		}
		
		if(null != objLanguagePopup) {
			objLanguagePopup.SetActive(false);
		}
	}
	
	public void ActiveSelectPopup() {
		if(null != objLanguagePopup) {
			objLanguagePopup.SetActive(true);
		}
	}
	
	public void DisableSelectPopup() {
		if(null != objLanguagePopup) {
			objLanguagePopup.SetActive(false);
		}
	}
}
