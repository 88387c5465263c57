/*
 * Plays a timed face loop on this object's own material. FacialOn sets the Animator's BucketFacial
 * flag and swaps m_Facial_Ani frames once a second for 9.333 s. FacialOff then shows m_Facial2 for
 * 3.667 s and calls FacialOn again, so the two keep alternating. GetAni must supply the Animator
 * before either is called.
 */
using UnityEngine;

public class Bucket_Facial : MonoBehaviour 
{		
	public Material m_Mat;
	public Texture[]m_Facial_Ani;
	public Texture m_Facial2;
	
	bool m_isFacialAni = false;
	
	int Facial_Count = 0;
	
	void Awake()
	{
		m_Mat = GetComponentInChildren<Renderer>().material;
	}
	
	Animator m_Ani;
	public void GetAni(Animator _ani)
	{
		m_Ani = _ani;
	}

	void OnDisable()
	{
		m_isFacialAni = false;
		// CancelInvoke with no name stops every pending Invoke on this behaviour, so the
		// FacialChange loop and the on/off alternation both end on disable.
		CancelInvoke();
	}
	
	void FacialChange()
	{
		if(m_isFacialAni)
		{
			m_Mat.mainTexture = m_Facial_Ani[Facial_Count];
			Facial_Count++;
			if(Facial_Count == m_Facial_Ani.Length)
				Facial_Count = 0;
			Invoke("FacialChange", 1.0f );	
		}
	}
	
	public void FacialOn()
	{
		CancelInvoke("FacialOn");
		CancelInvoke("FacialOff");
		
		m_isFacialAni = true;
		m_Ani.SetBool("BucketFacial", true);
		FacialChange();	
		Invoke("FacialOff", 9.333f );
	}
	
	public void FacialOff()
	{
		CancelInvoke("FacialOn");
		CancelInvoke("FacialOff");
		
		m_isFacialAni = false;
		m_Ani.SetBool("BucketFacial", false);
		m_Mat.mainTexture = m_Facial2;
		Invoke("FacialOn", 3.667f );
	}
}
