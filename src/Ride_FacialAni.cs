/*
 * Plays facial animations by swapping the main texture of one named material on a skinned mesh.
 * Awake finds that material and maps the configured names to textures. PlayAni fetches a frame
 * list for the ride and animation type from EmotionManager, and a coroutine steps through it, with
 * each frame naming a texture and how long to hold it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ride_FacialAni : MonoBehaviour {
	public string m_TagetMatarialName;

	public SkinnedMeshRenderer m_Taget;
	public Texture[] m_TextureList;
	public string[] 	m_TextureName;

	private Material m_Mat;
	private bool m_Loop;
	private string m_RideName = string.Empty;
	private Dictionary<string, Texture> m_Dic = new Dictionary<string, Texture>();

	private List<FacialAnimation> m_PlayList;
	private string m_FirstTexture;

	private void Awake() {
		if(m_Taget != null) {
			Material[] tmp = m_Taget.materials;

			m_TagetMatarialName = m_TagetMatarialName.Trim().ToLower();
			for(int i = 0; i < tmp.Length; i++) {
				// Renderer.materials returns instanced copies whose names carry an "(Instance)"
				// suffix, so the suffix is stripped and both names are trimmed and lower-cased
				// before they are compared.
				if(tmp[i].name.Replace("(Instance)", string.Empty).Trim().ToLower() == m_TagetMatarialName) {
					m_Mat = tmp[i];
					break;
				}
			}

			if(m_Mat != null) {
				for(int i = 0; i < m_TextureList.Length; i++) {
					// The name and texture arrays are parallel, and Dictionary.Add throws on a
					// repeated name.
					m_Dic.Add(m_TextureName[i], m_TextureList[i]);
				}

				// The first name is the fallback texture for unknown names and for a missing play
				// list.
				m_FirstTexture = m_TextureName[0];

				ChangeTexture (m_FirstTexture);
			}
		}
	}

	public void SetRideName (string _rideName) {
		m_RideName = _rideName;
	}

	public void PlayAni( string _AniType, bool _isLoop = false ) {
		if(m_Mat != null) {
			StopAllCoroutines ();

			m_PlayList = EmotionManager.Inst.GetRideFacialAni(m_RideName,_AniType);

			if(m_PlayList == null) {
				m_Mat.mainTexture = m_Dic[m_FirstTexture];
			}else {
				m_Loop = _isLoop;
				StartCoroutine(Co_PlayAni());
			}
		}
	}

	private IEnumerator Co_PlayAni () {

		for(int i = 0; i < m_PlayList.Count; i++) {
			ChangeTexture(m_PlayList[i].FacialType);
			yield return Yielders.GetSecond(m_PlayList[i].Time);
		}

		if(m_Loop) {
			// Looping restarts as a new coroutine, which StopAllCoroutines in PlayAni also ends.
			StartCoroutine(Co_PlayAni());	
		}
	}

	private void ChangeTexture (string _textureName) {
		if(m_Mat != null) {
			if(m_Dic.ContainsKey(_textureName)) {
				m_Mat.mainTexture = m_Dic[_textureName];
			}else {
				m_Mat.mainTexture = m_Dic[m_FirstTexture];
			}
		}
	}
}
