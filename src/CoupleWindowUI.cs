/*
 * Shows two character figures together in a couple pose under a UI camera, and removes them again.
 * Rendering closes any earlier pair, sets the camera from a one-based type index and starts a
 * coroutine. After a frame, the coroutine strips riding accessories and builds sender and receiver
 * objects on the ViewUI layer. Each object is told its role and its partner's figure. Once both
 * finish loading, it plays the couple animation, or calls Close if either failed. m_isLoading lets
 * the loading indicator be ended by whichever of Close or the coroutine's end runs first, not by
 * both.
 */
using System.Collections;
using UnityEngine;

public class CoupleWindowUI : MonoBehaviour
{
	public Transform CameraTransform;
	public Camera CameraScript;
	
	private Transform m_senderTransform = null;
	private Transform m_receiverTransform = null;
	
	private CharInfo m_senderInfo = null;
	private CharInfo m_receiverInfo = null;	
	private bool m_isLoading = false;
	
	/// <summary>
	/// Both figures start at the same origin position and the same rotation of -172 degrees around
	/// Y.
	/// </summary>
	private Vector3 m_initPosition = new Vector3(0.0f , 0.0f, 0.0f);
	private Quaternion m_initRotation = Quaternion.Euler(new Vector3(0.0f, -172.0f, 0.0f));
	/// <summary>
	/// Indexed by cameraType minus one: index 0 is centred on X with size 1.4, and index 1 is
	/// shifted left with size 1.5.
	/// </summary>
	private Vector3[] m_cameraType = new Vector3[2]{new Vector3(0.0f, 1.027771f, -2.777778f), new Vector3(-0.2773925f, 1.027771f, -2.777778f)};
	private float[] m_cameraSize = new float[2]{1.4f, 1.5f};
	/// <summary>
	/// The figures are created as root objects with no parent, so without this they would outlive
	/// the window.
	/// </summary>
	private void OnDestroy()
	{
		if(null != m_senderTransform)
		{
			Destroy(m_senderTransform.gameObject);
		}
		
		if(null != m_receiverTransform)
		{
			Destroy(m_receiverTransform.gameObject);
		}			
	} 
	public void Rendering(FigureChar sender, FigureChar receiver, int poseID, int cameraType)
	{
		// Close clears any earlier pair and deactivates the object, so SetActive(true) must follow
		// before StartCoroutine can run on it.
		Close();
		
		gameObject.SetActive(true);
		// The argument is one-based: 1 picks index 0 and 2 picks index 1, and any other value
		// throws IndexOutOfRangeException on the arrays below.
		cameraType--;
		
		CameraTransform.position = m_cameraType[cameraType];
		CameraScript.orthographicSize = m_cameraSize[cameraType];
		
		StartCoroutine(Co_Rendering(sender, receiver, poseID));
	}
	private IEnumerator Co_Rendering(FigureChar sender, FigureChar receiver, int poseID)
	{
		yield return Yielders.EndOfFrame;
		
		// This removes the keys from the dictionaries exposed by the passed FigureChar objects,
		// before they are copied into CharInfo below.
		RemoveRideObject(sender);
		RemoveRideObject(receiver);
		CharacterWindowLoading.Inst.StartLoading(CharacterWindowLoading.ShowPoint.Default);		
		m_isLoading = true;
		
		GameObject senderObj = new GameObject("Couple_Sender");
		CustomFunction.ChangeLayer(senderObj, "ViewUI");
		
		m_senderTransform = senderObj.transform;
		m_senderTransform.localPosition = m_initPosition;
		m_senderTransform.localRotation = m_initRotation;
		
		m_senderInfo = senderObj.AddComponent<CharInfo>();
		// The first argument marks the role (true for the sender, false for the receiver), and
		// each figure gets its partner's m_Figure.
		m_senderInfo.SetCoule(true, poseID, receiver.m_Figure);	
		senderObj.AddComponent<CharCtrl>();
		
		CustomFunction.InputCharInfo(m_senderInfo, sender, false);
		
		GameObject receiverObj = new GameObject("Couple_Receiver");
		CustomFunction.ChangeLayer(receiverObj, "ViewUI");
		
		m_receiverTransform = receiverObj.transform;
		m_receiverTransform.localPosition = m_initPosition;
		m_receiverTransform.localRotation = m_initRotation;
		
		m_receiverInfo = receiverObj.AddComponent<CharInfo>();
		m_receiverInfo.SetCoule(false, poseID, sender.m_Figure);	
		receiverObj.AddComponent<CharCtrl>();
		
		CustomFunction.InputCharInfo(m_receiverInfo, receiver, false);

		// The sender is polled first, then the receiver; both must stop loading before the failure
		// check.
		while(m_senderInfo.NowLoading)
		{
			yield return Yielders.EndOfFrame;
		}
		while(m_receiverInfo.NowLoading)
		{
			yield return Yielders.EndOfFrame;
		}
		
		// On failure, Close destroys both figures and already ends the indicator, so m_isLoading
		// is false and the block below is skipped.
		if(m_senderInfo.IsFailAnimationLoading() || m_receiverInfo.IsFailAnimationLoading())
		{
			Close();
		}
		else
		{	
			m_senderInfo.PlayCoupleAnimation();
			m_receiverInfo.PlayCoupleAnimation();
		}
		
		if(m_isLoading)
		{
			m_isLoading = false;
			CharacterWindowLoading.Inst.EndLoadingImmediately();
		}
	}
	
	/// <summary>
	/// Keys that are missing are left alone, so a figure with no mount passes through unchanged.
	/// </summary>
	private void RemoveRideObject(FigureChar fc)
	{		
		var dict = fc.m_Acc;
		if(true == dict.ContainsKey(ACCESSORY_TYPE.RIDING))
		{
			dict.Remove(ACCESSORY_TYPE.RIDING);
		}
		if(true == dict.ContainsKey(ACCESSORY_TYPE.DUALRIDING))
		{
			dict.Remove(ACCESSORY_TYPE.DUALRIDING);
		}
	}
	
	/// <summary>
	/// This can be called at any time: destroyed or never-created figures compare equal to null
	/// under Unity's overloaded operator, so repeated calls skip the Destroy calls.
	/// </summary>
	public void Close()
	{
		if(null != m_senderTransform)
		{
			Destroy(m_senderTransform.gameObject);
		}
		
		if(null != m_receiverTransform)
		{
			Destroy(m_receiverTransform.gameObject);
		}
		
		if(m_isLoading)
		{
			m_isLoading = false;
			CharacterWindowLoading.Inst.EndLoadingImmediately();
		}
		
		gameObject.SetActive(false);
	}
}
