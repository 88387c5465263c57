/*
 * Fills the intro labels for a two-team bomb match: on the init event it shows the team names
 * stored in PlayerPrefs and formats each team's win, draw and loss counts, index 0 for red and 1
 * for blue.
 */
using UnityEngine;

public class BombIntro : MonoBehaviour
{
	public UILabel RedTeamNameLabel;
	public UILabel BlueTeamNameLabel;

	public UILabel RedTeamRecordLabel;
	public UILabel BlueTeamRecordLabel;

	// Use this for initialization
	void Awake ()
	{
		EventHub.Inst.OnRecvInit_Bomb += SetFamInformation;
	}

	void OnDestroy()
	{
		// Unsubscribing stops the hub from calling this handler once the object is destroyed.
		EventHub.Inst.OnRecvInit_Bomb -= SetFamInformation;
	}

	void SetFamInformation(TEAM _bombTeam, TEAM[] _team, uint[] _life, uint[] _user1, uint[] _user2, uint[] _user3, uint[] _win, uint[] _draw, uint[] lose)
	{
		string redTeamName = PlayerPrefs.GetString("FamName_TeamA");
		string blueTeamName = PlayerPrefs.GetString("FamName_TeamB");

		RedTeamNameLabel.text = redTeamName;
		BlueTeamNameLabel.text = blueTeamName;

		RedTeamRecordLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Bomb_FamInformation), _win[0], _draw[0], lose[0]);
		BlueTeamRecordLabel.text = string.Format(TextManager.Inst.GetText(TextEnum.Bomb_FamInformation), _win[1], _draw[1], lose[1]);
	}
}
