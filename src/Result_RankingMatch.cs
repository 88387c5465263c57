/*
 * Shows rank points followed by the gain, colored with an NGUI color tag.
 */
using UnityEngine;

public class Result_RankingMatch : MonoBehaviour {
	public UILabel			RankPointLabel;
	public void SetRankPoint( uint point, uint add ) {
		RankPointLabel.text = string.Format("{0}[f4ff3d] (+{1})", point, add);
	}
}
