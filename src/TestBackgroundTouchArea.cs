/*
 * Touch area with a static instance that plays the touch sound effect on press, but only after
 * SetTouchable(true); it starts disabled.
 */
using UnityEngine;

public class TestBackgroundTouchArea : MonoBehaviour
{
	private static TestBackgroundTouchArea m_Inst = null;
	public static TestBackgroundTouchArea Inst
	{
		get
		{
			return m_Inst;
		}
	}

	private bool m_enableTouch = false;


	private void Awake()
	{
		m_Inst = this;
	}

	private void OnPress(bool isPress)
	{
		if(isPress && m_enableTouch)
		{
			SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
		}
	}

	public void SetTouchable(bool isTouchable)
	{
		m_enableTouch = isTouchable;
	}
}
