/*
 * Shows a chat line in a speech balloon above a character's head for a few seconds. Each balloon
 * listens to EventHub chat events and displays lines whose sender matches its name.
 * SpeechBalloonType picks the balloon style and its three sized textures, SetChat measures the
 * text to choose the small, medium or large size, and LateUpdate turns the balloon to the camera
 * and keeps it on the head bone. SpeechBalloonType must run before the first chat, because SetChat
 * reads the style data and textures it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain holder of a special character's figure, name, level and balloon ID.
/// </summary>
public class SpecialCharInfo {
	public FigureChar FigureChar;
	public string Name;
	public int Lv;
	public int BalloonID;

	public SpecialCharInfo () {

	}
}

public class SpeechBalloon : MonoBehaviour {

	private const float m_ShowTime = 3f;
	/// <summary>
	/// True while no camera is known, which stops LateUpdate from copying a camera rotation.
	/// </summary>
	private bool m_Pass = true;

	private float m_CulHeight = 0.3f;
	private Vector3 m_CulVector3 = Vector3.zero;

	private Transform m_TR;
	private Transform m_Head;

	private UIPanel m_Panel;

	private UILabel m_Label;
	private Transform m_LabelPos;
	private Transform m_TexPos;
	private UITexture m_Tex;

	private string m_Name;
	private Transform m_CamTR;
	private Texture[] m_TextureList;
	private List<int> m_LoadingTextureID = new List<int>();
	private List<ABInfo> m_LoadedABInfo = new List<ABInfo>();

	private float m_diffHeight;
	private bool m_isShadow;
	private bool m_nameTagIsFixed;
	private BalloonInfo m_BalloonInfo;
	private bool m_isSkip;

	private void Awake () {
		m_TR = transform;
		m_Panel = m_TR.GetComponent<UIPanel>();

		m_Label = m_TR.GetComponentInChildren<UILabel>();
		m_LabelPos = m_Label.transform;
		m_Tex = m_TR.GetComponentInChildren<UITexture>();
		m_TexPos = m_Tex.transform;

		// These are subscribed in Awake and removed in OnDestroy; removing a new delegate for the
		// same instance method detaches the one added here.
		EventHub.Inst.OnChangeCamera += new EventHub._OnChangeCamera (ChangeCamera);
		EventHub.Inst.OnChangeCameraWithRenderQueue += new EventHub._OnChangeCameraWithRenderQueue (ChangeCameraWithRenderQueue);
		EventHub.Inst.OnChat += new EventHub._OnChat (Chat);
		EventHub.Inst.OnSpeechBalloonSkip += HandleOnSpeechBalloonSkip;
	}

	private void Chat( string _name, string _chat, ChatType _type) {
		if (m_isSkip) {
			return;
		}

		// Only lines from the name given to SetName are shown, and only when they are normal or DJ
		// chat.
		if(m_Name == _name) {
			if(_type == ChatType.NORMAL || _type == ChatType.DJ) {
				SetChat(_chat, _name);
			}
		}
	}

	private void CancelMent( string _name ) {
		if(m_Name == _name) {
			Hide ();
		}
	}

	private void Start () {
		// With no MainCamera-tagged object, the balloon keeps its rotation until a camera change
		// event supplies a camera.
		if(GameObject.FindWithTag("MainCamera") != null) {
			m_CamTR = GameObject.FindWithTag("MainCamera").transform;
			m_Pass = false;
		}else {
			m_Pass = true;
		}
		m_TR = transform;

		Hide ();
	}

	private void OnDestroy () {
		EventHub.Inst.OnChangeCamera -= new EventHub._OnChangeCamera (ChangeCamera);
		EventHub.Inst.OnChangeCameraWithRenderQueue -= new EventHub._OnChangeCameraWithRenderQueue (ChangeCameraWithRenderQueue);
		EventHub.Inst.OnChat -= new EventHub._OnChat (Chat);
		EventHub.Inst.OnSpeechBalloonSkip -= HandleOnSpeechBalloonSkip;


		RemoveBalloon ();
	}

	private void LateUpdate () {
		// A fixed name tag keeps the position SetFixedNameTag gave it and is neither rotated nor
		// moved.
		if(m_nameTagIsFixed) {
			return;
		}

		if(!m_Pass && m_CamTR != null) {
			m_TR.rotation = m_CamTR.rotation;
		}

		if(m_Head != null) {
			// Height above the head is the SetPos offset plus m_CulHeight, e.g. an offset of 0.5
			// for a non-Fam name gives 0.5 + 0.12 = 0.62.
			m_TR.position = m_Head.position + new Vector3(0f, m_diffHeight + m_CulHeight, 0f);
		}
	}

	public void SpeechBalloonType( int _id ) {
		RemoveBalloon ();

		m_BalloonInfo = TableManager.Inst.GetBalloonInfo (_id);

		// The built-in basic textures fill all three sizes first. For ID 1 they stay in use, and
		// for any other ID each size is replaced when its bundle finishes loading.
		m_TextureList = new Texture[3];

		m_TextureList[0] = Resources.Load("SpeechBalloon/balloon_basic_10_01") as Texture;
		m_TextureList[1] = Resources.Load("SpeechBalloon/balloon_basic_20_01") as Texture;
		m_TextureList[2] = Resources.Load("SpeechBalloon/balloon_basic_40_01") as Texture;

		m_Label.color = new Color(m_BalloonInfo.FontColorr, m_BalloonInfo.FontColorg, m_BalloonInfo.FontColorb, m_BalloonInfo.FontColora);

		if (_id != 1) {
			// Each request takes its ID from AssetBundleLoader and is recorded, so RemoveBalloon
			// can pass it to SetUnload if the style changes or the balloon is destroyed before the
			// load ends.
			int GUID = AssetBundleLoader.Inst.ID;


			m_LoadingTextureID.Add (GUID);
			AssetBundleLoader.Inst.LoadBalloon (m_BalloonInfo.Size10ABInfo, GUID, 0, LoadBalloon);

			GUID = AssetBundleLoader.Inst.ID;

			m_LoadingTextureID.Add (GUID);
			AssetBundleLoader.Inst.LoadBalloon (m_BalloonInfo.Size20ABInfo, GUID, 1, LoadBalloon);

			GUID = AssetBundleLoader.Inst.ID;

			m_LoadingTextureID.Add (GUID);
			AssetBundleLoader.Inst.LoadBalloon (m_BalloonInfo.Size40ABInfo, GUID, 2, LoadBalloon);
		}
	}

	private void LoadBalloon ( int _id, int _index, Texture _tex ) {
		// A finished request leaves the pending list, and the bundle info for that size is
		// recorded so RemoveBalloon can unload it later.
		if(m_LoadingTextureID.Contains(_id)) {
			m_LoadingTextureID.Remove(_id);
		}else {
			DEBUG.Log("없는 아이디 지워줌(LoadBalloon)");
		}

		if(m_TextureList.Length <= _index) {
			DEBUG.Log("인덱스가 리스트보다 큼(LoadBalloon)");
			return;
		}
		m_TextureList[_index] = _tex;

		switch(_index) {
		case 0:
			m_LoadedABInfo.Add(m_BalloonInfo.Size10ABInfo);
			break;
		case 1:
			m_LoadedABInfo.Add(m_BalloonInfo.Size20ABInfo);
			break;
		case 2:
			m_LoadedABInfo.Add(m_BalloonInfo.Size40ABInfo);
			break;
		}
	}

	private void RemoveBalloon () {
		for(int i = 0; i < m_LoadingTextureID.Count; i++) {
			AssetBundleLoader.Inst.SetUnload(m_LoadingTextureID[i]);
		}
		for(int i = 0; i < m_LoadedABInfo.Count; i++) {
			AssetBundleLoader.Inst.UnloadAsset(m_LoadedABInfo[i]);
		}

		m_LoadingTextureID.Clear ();
		m_LoadedABInfo.Clear();
	}

	private void HandleOnSpeechBalloonSkip (bool _isSkip) {
		m_isSkip = _isSkip;

		if(_isSkip) {
			Hide();
		}
	}

	public void SetName( string _name, bool _isFam) {
		m_CulHeight = _isFam ? 0.2f : 0.12f;
		m_Name = _name;
	}

	public void SetShadow () {
		m_isShadow = true;
	}

	private void ChangeCamera (Transform _cam) {
		m_CamTR = _cam;
		m_Pass = false;
	}

	private void ChangeCameraWithRenderQueue (Transform _cam, int _renderQueue ) {
		ChangeCamera (_cam);
		DEBUG.Log ("Render Queue : "+ _renderQueue);
	}

	public void SetPos( Transform _tr, float _diffHeight) {
		m_Head = _tr.FindChild("Bip01").FindChild ("Bip01 Pelvis").FindChild ("Bip01 Spine").FindChild ("Bip01 Spine1").FindChild ("Bip01 Neck").FindChild ("Bip01 Head");
		m_diffHeight = _diffHeight;
	}

	public void SetLabelPos( Vector3 _vec3 ) {
		m_Label.transform.localPosition = _vec3;
	}

	public void SetChat (string _chat, string _name) {
		// A shadow balloon skips the local player's own lines.
		if(m_isShadow && PlayerInfo.Inst.NickName == _name) { 
			return;
		}

		// Cancelling the pending Hide restarts the display timer for each new line.
		CancelInvoke ("Hide");

		m_Label.text = string.Empty;
		m_Panel.alpha = 1f;

		// ResizeFreely lets the label grow to the text's natural width so it can be measured, and
		// ClampContent is restored before the fixed sizes are applied.
		m_Label.overflowMethod = UILabel.Overflow.ResizeFreely;
		m_Label.text = _chat;

		int size = m_Label.width;

		// Text with a line break counts double; for example, a multi-line message 120 wide
		// measures 240 and gets the medium balloon.
		if(_chat.Contains("\n")) {
			size *= 2;
		}

		m_Label.overflowMethod = UILabel.Overflow.ClampContent;


		//size 10
		if(size <= 170) {
			// Widths up to 170 use the small balloon with a 100 by 38 label, positioned by the
			// style's Size10 offsets.
			m_Label.width = 100;
			m_Label.height = 38;

			m_Tex.mainTexture = m_TextureList[0];
			m_Tex.width = m_TextureList[0].width;
			m_Tex.height = m_TextureList[0].height;

			m_LabelPos.localPosition = new Vector3(m_BalloonInfo.Size10FontPosx, m_BalloonInfo.Size10FontPosy, m_LabelPos.localPosition.z);
			m_TexPos.localPosition = new Vector3(m_BalloonInfo.Size10BalloonPosx, m_BalloonInfo.Size10BalloonPosy, m_TexPos.localPosition.z);
		}
		//size 20
		else if(size <= 352) {
			m_Label.width = 184;
			m_Label.height = 38;

			m_Tex.mainTexture = m_TextureList[1];
			m_Tex.width = m_TextureList[1].width;
			m_Tex.height = m_TextureList[1].height;
			
			m_LabelPos.localPosition = new Vector3(m_BalloonInfo.Size20FontPosx, m_BalloonInfo.Size20FontPosy, m_LabelPos.localPosition.z);
			m_TexPos.localPosition = new Vector3(m_BalloonInfo.Size20BalloonPosx, m_BalloonInfo.Size20BalloonPosy, m_TexPos.localPosition.z);
		}
		//size 40
		else {
			// Anything wider than 352 uses the large balloon, whose label is taller to fit wrapped
			// lines.
			m_Label.width = 184;
			m_Label.height = 90;

			m_Tex.mainTexture = m_TextureList[2];
			m_Tex.width = m_TextureList[2].width;
			m_Tex.height = m_TextureList[2].height;
			
			m_LabelPos.localPosition = new Vector3(m_BalloonInfo.Size40FontPosx, m_BalloonInfo.Size40FontPosy, m_LabelPos.localPosition.z);
			m_TexPos.localPosition = new Vector3(m_BalloonInfo.Size40BalloonPosx, m_BalloonInfo.Size40BalloonPosy, m_TexPos.localPosition.z);
		}

		Invoke ("Hide", m_ShowTime);
	}

	private void Hide () {
		m_Panel.alpha = 0f;
	}


	//meeting용
	public void SetFixedNameTag( Vector3 _pos ) {
		// Setting this stops LateUpdate from moving or rotating the balloon; the tag sits 0.2
		// above the given local position.
		m_nameTagIsFixed = true;
		m_TR.localPosition = new Vector3(_pos.x, _pos.y + 0.2f, _pos.z);
	}
}
