/*
 * A MonoBehaviour whose Start and Update hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

public class FreeBBSCommentSlot : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
