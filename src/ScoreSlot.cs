/*
 * Label showing a score as plain digits; Start and SetPlayerSlot prepare NGUI text for the digit
 * glyphs, the latter after changing the size.
 */
using UnityEngine;

public class ScoreSlot : MonoBehaviour {

	public		UILabel		ScoreLabel;

	// Use this for initialization
	void Start () {
		ScoreLabel.UpdateNGUIText();
		NGUIText.Prepare("0123456789");
	}
	
	public void		AddScore( uint score ) {
		if( score < 0 ) {
			score = 0;
		}
		ScoreLabel.text = score.ToString();
	}

	public void		SetPlayerSlot() {
		ScoreLabel.fontSize = 23;
		ScoreLabel.width = 98;
		ScoreLabel.height = 34;
		ScoreLabel.UpdateNGUIText();
		NGUIText.Prepare("0123456789");
	}
}
