/*
 * Popup that lists the three language names and shows the picked name in a label. On OK it turns
 * that label text back into a SystemLanguage through LanguageManager, then hides itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguagePopup : MonoBehaviour {
	public UILabel		labelCurrentLanguage;
	public UIPopupList	popupLanguage;
	
	string				currentLanguage = string.Empty;


	// Use this for initialization
	void Start () {
		popupLanguage.Clear();
		popupLanguage.items.Add(LanguageManager.strEnglish);
		popupLanguage.items.Add(LanguageManager.strVietnamese);
		popupLanguage.items.Add(LanguageManager.strThai);
		
		EventDelegate.Add(popupLanguage.onChange, SelectLanguage);
		
		// The label starts at the device language when it is supported, otherwise at English.
		if(false == LanguageManager.Inst.DicLanguages.ContainsKey(Application.systemLanguage))
			labelCurrentLanguage.text = LanguageManager.Inst.DicLanguages[SystemLanguage.English];
		
		else
			labelCurrentLanguage.text = LanguageManager.Inst.DicLanguages[Application.systemLanguage];
		
	}

	void SelectLanguage () {
		labelCurrentLanguage.text = UIPopupList.current.value;
	}

	public void OnOk () {
		foreach(KeyValuePair<SystemLanguage, string> pair in LanguageManager.Inst.DicLanguages) {
			// Substring match as in SetCurrentLanguage; if no name matches, nothing is saved.
			if(labelCurrentLanguage.text.Contains(pair.Value))
				LanguageManager.Inst.CurrentLanguage = pair.Key;
		}
		
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	}
}
