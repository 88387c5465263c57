/*
 * Shows the player's current outfit through a character slot drawn into a RenderTexture that is
 * created in Start and released in Close. Save passes the held figure to the parent
 * CoordinationUI.
 */
using UnityEngine;

public class Coordination_Now : MonoBehaviour {

	public CoordinationCharSlot CharSlot;
	
	
	private CoordinationUI m_UI;
	private FigureChar m_FigureInfo;
	private GameObject m_CharTexture;

	private RenderTexture myTexture;
	
	// Use this for initialization
	void Start () {
		m_UI = NGUITools.FindInParents<CoordinationUI>(transform);
		m_CharTexture = transform.FindChild("Texture").gameObject;

		// 1280x720 target with a 24-bit depth buffer, shared by the UITexture and the character
		// slot.
		myTexture = new RenderTexture(1280, 720, 24);
		myTexture.Create ();
        m_CharTexture.GetComponent<UITexture>().mainTexture = myTexture;

		CharSlot.SetTexture (myTexture);
	}

	public void Empty(){
		CharSlot.Delete ();
		m_FigureInfo = null;
		NGUITools.SetActive (m_CharTexture, false);
	}

	public void SetInfo(FigureChar _Char){
		m_FigureInfo = _Char;
		NGUITools.SetActive (m_CharTexture, true);
		CharSlot.SetInfo (_Char);
	}

	public void Close(){
		CharSlot.Close ();
		myTexture.Release ();
	}

	public void Save(){
		m_UI.Save (m_FigureInfo);
	}
}
