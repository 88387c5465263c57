/*
 * Drives a loading panel's slide tween. StartTween plays it forward, and EndTween adds a finish
 * callback and plays it in reverse. SetSecondLoadingBar swaps the bar sprite, shows the close
 * button, clears the finish callbacks and plays the tween forward again.
 */
using UnityEngine;

public class Result_Loading : MonoBehaviour
{
	public UISprite LoadingBar;
	public GameObject CloseButton;
	private UISprite m_baseSprite;

	private TweenPosition m_tween;

	void Awake ()
	{
		m_baseSprite = GetComponentInChildren<UISprite>();
		m_tween = m_baseSprite.GetComponent<TweenPosition>();
	}

	public void StartTween()
	{
		m_tween.PlayForward();
	}

	public void EndTween(EventDelegate finishEvent)
	{
		// Callbacks are added, not replaced, so repeated EndTween calls pile up until
		// SetSecondLoadingBar clears them.
		m_tween.onFinished.Add(finishEvent);
		m_tween.PlayReverse();
	}

	public void SetSecondLoadingBar()
	{
		LoadingBar.spriteName = "result_loading_bar02";
		NGUITools.SetActive(CloseButton, true);
		m_tween.onFinished.Clear();
		m_tween.PlayForward();
	}
}
