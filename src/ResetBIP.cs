/*
 * While fixing is on, pins this transform's local X and Z to zero every frame and keeps only its
 * height; on Awake it attaches a Tag prefab child at its origin.
 */
using UnityEngine;

public class ResetBIP : MonoBehaviour {

	private Transform m_TR;
	private bool m_isFixed;

	private void Awake () {
		GameObject tag = Instantiate(Resources.Load("BIP/Tag") as GameObject);
		tag.transform.parent = transform;
		tag.name = "Tag";
		tag.transform.localPosition = Vector3.zero;
		tag.transform.localRotation = Quaternion.identity;
	}

	private void Start () {
		m_TR = transform;
		// Start turns fixing on, so a SetFixedPosition(false) call made before Start is
		// overwritten.
		m_isFixed = true;
	}

	private void Update () {
		if(m_isFixed) {
			m_TR.localPosition = new Vector3 (0f, m_TR.localPosition.y, 0f);
		}
	}

	public void SetFixedPosition( bool _isFixed ) {
		m_isFixed = _isFixed;
	}
}
