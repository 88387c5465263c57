/*
 * Keeps this object's local position 40 units above the target's, refreshed every frame.
 */
using UnityEngine;

public class ChatInputBar_Pos : MonoBehaviour {
 public Transform m_Taget;
 private Transform m_Tr;
 Vector3 m_Dist = new Vector3 (0, 40, 0);
 // Use this for initialization
 void Awake ()
 {
  m_Tr = transform;
 }
 
 void LateUpdate () 
 {
  // LateUpdate runs after every Update, so the target's movement in Update this frame is followed.
  m_Tr.localPosition = m_Taget.localPosition + m_Dist;
 }
}
