/*
 * Pressing A, S or D plays the particle system and starts a sprite pulse at the same array index
 * (0, 1 or 2). Each pulse grows the sprite to full size, then fades it out.
 */
using UnityEngine;
using System.Collections;

public class TestKey : MonoBehaviour {
	public ParticleSystem[] m_Particle;
	public UISprite[] m_Effect;
	private void Start () {
	}

	private void Update () {
		if (Input.GetKeyDown (KeyCode.A)) {
			m_Particle [0].Play ();
			StartCoroutine (KeyPressEffect (m_Effect [0])); 
		}
		if (Input.GetKeyDown (KeyCode.S)) {
			m_Particle [1].Play ();
			StartCoroutine (KeyPressEffect (m_Effect [1])); 
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			m_Particle [2].Play ();
			StartCoroutine (KeyPressEffect (m_Effect [2])); 
		}
	}

	IEnumerator KeyPressEffect(UISprite _keyeffect)
	{
		Transform tr = _keyeffect.transform;
		_keyeffect.alpha = 1;
		tr.localScale = Vector2.one;
		// Scale starts at 1 and grows by 0.1 every 0.02 s, so about 12 steps reach 2.2.
		while (tr.localScale.x < 2.2f) {
			yield return new WaitForSeconds (0.02f);
			tr.transform.localScale += new Vector3(0.1f,0.1f,0.1f);
		}

		while (_keyeffect.alpha > 0) {
			yield return new WaitForSeconds (0.01f);
			_keyeffect.alpha -= 0.1f;
		}
	}
}
