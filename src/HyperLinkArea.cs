/*
 * Opens the URL field through Application.OpenURL when OnClick is received.
 */
using UnityEngine;

public class HyperLinkArea : MonoBehaviour
{
	public string URL;

	private void OnClick()
	{
		Application.OpenURL(URL);
	}
}
