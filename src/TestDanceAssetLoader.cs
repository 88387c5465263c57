/*
 * Test harness that swaps a downloaded animation clip into a character's animator. Awake wraps a
 * controller from Resources in an AnimatorOverrideController and assigns it to the Animator under
 * obj. Update starts the download coroutine once, after more than one second has passed. The
 * coroutine fetches a bundle, rebuilds a second bundle from its TextAsset bytes with
 * DecryptMethod, and hands that bundle's first clip to LoadAnim, which overrides the slot named
 * Dance1.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class TestDanceAssetLoader : MonoBehaviour {
	public string url = "https://203.0.113.10/LoveBeatM/Android/Ani/Dance/172_d_m_1_7_03";
	public GameObject obj = null;
	private float elapsedTime = 0.0f;
	private bool isStarted = false;

	private RuntimeAnimatorController		m_HumanoidAniCon = null;		//	오버라이드 될 애니콘
	private AnimatorOverrideController		m_HumanoidOverCon = null;		//	해당 오버라이드 컨트롤
	private Animator						m_Animator;						//	에니매이터


	// Use this for initialization
	void Awake () {
		//	Load Humanoid Animator Controller
		string strAniCtrl = "BubbleDance";
		m_HumanoidAniCon = (RuntimeAnimatorController)Resources.Load(string.Format("AniCtrl/{0}", strAniCtrl));
		
		//	Humanoid override controller를 생성하고 original rac를 붙여줌
		m_HumanoidOverCon = new AnimatorOverrideController();
		m_HumanoidOverCon.runtimeAnimatorController = m_HumanoidAniCon;
		
		//	UICombinationChar 의 에니메이터와 연결시킴
		m_Animator = obj.transform.GetComponentInChildren<Animator>();
		// The Animator plays through the override controller from here on, so later overrides take
		// effect without assigning the controller again.
		m_Animator.runtimeAnimatorController = m_HumanoidOverCon;
		m_HumanoidAniCon.name = strAniCtrl;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// isStarted latches, so the coroutine starts only once, on the first frame after more than
		// one second has passed.
		if(!isStarted)
		{
			elapsedTime += Time.deltaTime;
			if(elapsedTime > 1.0f)
			{
				isStarted = true;
				StartCoroutine(iStartDownLoadDanceAsset(new System.Action<AnimationClip, string>(LoadAnim)));
			}
		}
	}

	private void LoadAnim(AnimationClip _obj, string _name)
	{
		ChangeAnimation(_name, _obj);
	}

	private void ChangeAnimation(string _aniName, AnimationClip _aniClip)
	{
		string originAniConName = m_HumanoidAniCon.name;
		
		//	오리지널 애니콘을 온라인 에니매이션으로 덮어씌움
		_aniClip.name = _aniName;
		// The indexer replaces the clip that the original controller names _aniName, which here is
		// Dance1.
		m_HumanoidOverCon[_aniName] = _aniClip;
		
		// The field now refers to the override controller but keeps the original controller's
		// name.
		m_HumanoidAniCon = m_HumanoidOverCon;
		m_HumanoidAniCon.name = originAniConName;
		
		DEBUG.Log("Loaded Animation");
	}

	IEnumerator iStartDownLoadDanceAsset(System.Action<AnimationClip, string> setAnimFuction)
	{
		// Waits for Unity's cache system to be ready before calling LoadFromCacheOrDownload, which
		// is given version 1, so a cached copy is reused.
		while( !Caching.ready)
		{
			yield return null;
		}

		DEBUG.Log("Start DownLoad Animation");

		string encryptedPath = url + ".unity3d";
		string decryptedPath = url + ".bytes";
		string targetAssetName = string.Empty;
		string animName = "Dance1";

		using (WWW www = WWW.LoadFromCacheOrDownload(AntiCache.URLAntiCacheRandomizer(encryptedPath), 1))
		{	
			yield return www;
			
			if(www.error != null)
			{
				ErrorPopup.PopupWWW(www.error + "\n" , encryptedPath);
				DEBUG.Log(encryptedPath);
				// After the error popup, the exception ends the coroutine and no clip is applied.
				throw new System.Exception("WWW download had an error:" + www.error);
			}

			AssetBundle decryptedAsset = null;

			// targetAssetName is set to empty above, so this branch runs: it takes the bundle's
			// main asset, or else its first asset, as the TextAsset.
			if(targetAssetName == string.Empty)
			{
				string[] assetNames;
				TextAsset encryptedAsset;

				if(www.assetBundle.mainAsset == null)
				{
					assetNames = www.assetBundle.GetAllAssetNames();
					if(assetNames == null || assetNames.Length == 0)
					{
						DEBUG.Log("에셋이 존재하지 않습니다! Encrypted Asset");
						yield break;
					}

					encryptedAsset = www.assetBundle.LoadAsset(assetNames[0]) as TextAsset;
				}
				else
				{
					encryptedAsset = www.assetBundle.mainAsset as TextAsset;
				}

				byte[] encryptedData = encryptedAsset.bytes;
				byte[] decryptedData = DecryptMethod(encryptedData, encryptedAsset.name);
				
				// The transformed bytes are loaded as a new in-memory bundle, and its first asset
				// is cast to the clip.
				AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
				while(!acr.isDone)
				{
					yield return acr;
				}
				
				decryptedAsset = acr.assetBundle;

				assetNames = decryptedAsset.GetAllAssetNames();
				if(assetNames == null || assetNames.Length == 0)
				{
					DEBUG.Log("에셋이 존재하지 않습니다! Decrypted Asset");
					yield break;
				}
				
				AnimationClip clip = decryptedAsset.LoadAsset(assetNames[0]) as AnimationClip;
				setAnimFuction.Invoke(clip, animName);
			}
			else
			{
				string assetName = string.Empty;
				// Picks the first asset whose name contains targetAssetName, in both the
				// downloaded bundle and the rebuilt one.
				string[] assetNames = www.assetBundle.GetAllAssetNames();
				for(int ii = 0; ii < assetNames.Length; ++ii)
				{
					if(assetNames[ii].Contains(targetAssetName))
					{
						assetName = assetNames[ii];
						break;
					}
				}
				
				if(assetName == string.Empty)
				{
					DEBUG.Log(targetAssetName + " 에셋이 존재하지 않습니다! Encrypted Asset");
					yield break;
				}
				
				TextAsset encryptedAsset = www.assetBundle.LoadAsset(assetName, typeof(TextAsset)) as TextAsset;
				byte[] encryptedData = encryptedAsset.bytes;
				byte[] decryptedData = DecryptMethod(encryptedData, encryptedAsset.name);
				
				AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
				while(!acr.isDone)
				{
					yield return acr;
				}
				
				decryptedAsset = acr.assetBundle;

				assetName = string.Empty;
				assetNames = decryptedAsset.GetAllAssetNames();
				for(int ii = 0; ii < assetNames.Length; ++ii)
				{
					if(assetNames[ii].Contains(targetAssetName))
					{
						assetName = assetNames[ii];
						break;
					}
				}

				if(assetName == string.Empty)
				{
					DEBUG.Log(targetAssetName + " 에셋이 존재하지 않습니다! Decrypted Asset");
					yield break;
				}

				AnimationClip clip = decryptedAsset.LoadAsset(assetName, typeof(AnimationClip)) as AnimationClip;
				setAnimFuction.Invoke(clip, animName);
			}

			// Unload(true) releases the downloaded bundle together with the objects loaded from
			// it.
			www.assetBundle.Unload(true);
		}
	}

	/// <summary>
	/// Drops a prefix twice as long as the name and rotates the remaining bytes: the last
	/// constRandomCount bytes move to the front, followed by the bytes that come after the prefix.
	/// </summary>
	private byte[] DecryptMethod(byte[] encryptedData, string fileName)
	{
		string songName = fileName;

		DEBUG.Log("Decrypt File Name : " + songName);

		int nameHalfLen = (songName.Length);		//	암호화된 에셋으로 만들 때 넣었던 곡이름가지고 있는 배열길이
		int nameLen = nameHalfLen * 2;
		
		int enLen = encryptedData.Length;			//	NGUI 내부파인으로 부터 읽어온 원본 데이터 배열 길이
		int deLen = enLen - nameLen;				//	원본 복호화 데이터 배열의 길이          원본 데이터 배열 길이 - 곡 이름 문자열 길이
		
		byte[] decryptedData  = new byte[deLen];	//	원본 배열 길이만큼 빈 배열을 만들고
		//	원본 파일의 바이트도 이름의 몇배수 마다 한번씩 값을 걸러준다
		int constRandomCount  = deLen / 10 / (nameHalfLen/2) * ((nameHalfLen*2) + 1) ;

		int nextSerialNumber = deLen - 1;
		// Worked example: a 4-character name gives nameLen 8, and 108 input bytes give deLen 100
		// and constRandomCount 100/10/2*9 = 45, so output bytes 0-44 come from input bytes 63-107
		// and output bytes 45-99 from input bytes 8-62.
		int nextSerialIndex = nextSerialNumber - constRandomCount + 1 + nameLen;	//	반복할 index 번호

		int firTempCount = 0;
		int secTempCpunt = 0;

		for(int ii = 0; ii < deLen; ii++)
		{
			if(ii < constRandomCount)
			{
				decryptedData[ii] = encryptedData[ii + nextSerialIndex];
				secTempCpunt ++;
			}
			else
			{
				decryptedData[ii] = encryptedData[ii - constRandomCount + nameLen];
				firTempCount++;
			}
		}

		return decryptedData;						//	복호화한 배열을 반환한다.
	}
}
