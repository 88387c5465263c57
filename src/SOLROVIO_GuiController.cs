/*
 * Drives a button-triggered animation sequence. When Run is pressed, every child scale sprite and
 * spine-jump sprite is reset. A coroutine then plays the scale sprites one after another, waits
 * for Delay, and starts all spine-jump sprites at once.
 */
using UnityEngine;
using System.Collections;

public class SOLROVIO_GuiController : MonoBehaviour {

	public float Delay;

	private SOLROVIO_ScaleSprite[] m_scaleSprites;
	private SOLROVIO_SpineJumpSprite[] m_spineJumpSprites;

	/// <summary>
	/// Stays true for the whole coroutine, so pressing Run again while the sequence is playing does
	/// nothing.
	/// </summary>
	private bool m_runningCoroutine = false;

	void Start ()
	{
		this.m_scaleSprites = GetComponentsInChildren<SOLROVIO_ScaleSprite> ();
		this.m_spineJumpSprites = GetComponentsInChildren<SOLROVIO_SpineJumpSprite> ();
	}

	void OnGUI ()
	{
		Rect rect = CustomFunction.GetOnGUIRect (10f, 10f, 100f, 50f, 15f, 1280f, 720f);
		if (GUI.Button (rect, "Run"))
		{
			if (this.m_runningCoroutine == false)
			{
				for (int i = 0; i < this.m_scaleSprites.Length; i++)
				{
					this.m_scaleSprites[i].SendMessage ("Reset");
				}
				for (int i = 0; i < this.m_spineJumpSprites.Length; i++)
				{
					this.m_spineJumpSprites[i].SendMessage ("Reset");
				}
				StartCoroutine (this.Co_WaitForScale ());
			}
		}
	}

	private IEnumerator Co_WaitForScale ()
	{
		m_runningCoroutine = true;

		for (int i = 0; i < this.m_scaleSprites.Length; i++)
		{
			this.m_scaleSprites[i].SendMessage ("OnScaleSprite");
			// Waits for this sprite's delay plus duration before the loop starts the next one.
			yield return Yielders.GetSecond (this.m_scaleSprites[i].Duration + this.m_scaleSprites[i].Delay);
		}

		yield return Yielders.GetSecond (this.Delay);

		for (int i = 0; i < this.m_spineJumpSprites.Length; i++)
		{
			this.m_spineJumpSprites[i].SendMessage ("OnSpineJumpSprite");
		}

		// Only the first spine-jump sprite's timing is used here, because all of them were started
		// at the same moment.
		yield return Yielders.GetSecond (this.m_spineJumpSprites[0].Duration + this.m_spineJumpSprites[0].Delay);

		m_runningCoroutine = false;

		yield break;
	}
}
