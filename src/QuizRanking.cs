/*
 * Shows a ranking popup in one of two modes: two players with gold totals under a neutral title,
 * or a team-coloured title with the player panel hidden; it starts hidden until a SettingShow
 * overload is called.
 */
using UnityEngine;

public class QuizRanking : MonoBehaviour
{
    public GameObject goUserInfo;

    public UISprite spTitel;

    public UILabel lbNameLeft;
    public UILabel lbNameRight;

    public UILabel lbGoldLeft;
    public UILabel lbGoldRight;

    private readonly string strTitle_Base = "midterm_popup_base";
    private readonly string strTitle_Red = "midterm_popup_red";
    private readonly string strTitle_Blue = "midterm_popup_blue";
    private readonly string strTitle_Green = "midterm_popup_green";

    private void Awake()
    {
        Hide();
    }

    public void SettingShow(string firstName, int firstGold, string secondName, int secondGold)
    {
        gameObject.SetActive(true);
        goUserInfo.SetActive(true);
        spTitel.spriteName = strTitle_Base;
        // Resizes the title sprite to the image just assigned, so it has to come after the
        // spriteName change.
        spTitel.MakePixelPerfect();

        lbNameLeft.text = firstName;
        // "N0" adds group separators and drops decimals, so 1234567 shows as "1,234,567" under an
        // English culture.
        lbGoldLeft.text = firstGold.ToString("N0");

        lbNameRight.text = secondName;
        lbGoldRight.text = secondGold.ToString("N0");
    }

    public void SettingShow(TEAM team)
    {
        gameObject.SetActive(true);
        goUserInfo.SetActive(false);

        // A team other than these three cases leaves the title on whichever sprite was set last.
        switch (team)
        {
            case TEAM.TEAM_A:
                spTitel.spriteName = strTitle_Red;
                break;
            case TEAM.TEAM_B:
                spTitel.spriteName = strTitle_Blue;
                break;
            case TEAM.TEAM_C:
                spTitel.spriteName = strTitle_Green;
                break;
        }

        spTitel.MakePixelPerfect();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
