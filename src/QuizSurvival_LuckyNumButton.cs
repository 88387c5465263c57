/*
 * Shows its number m_Num on a child label once started; a click reports this button to
 * m_UI.ChoiceNum and swaps to the clicked sprite, and UnSelect restores the plain sprite.
 */
using UnityEngine;

public class QuizSurvival_LuckyNumButton : MonoBehaviour 
{
    public QuizSurvival_UI m_UI;
    public int m_Num;

	private UILabel	m_Label;
    private UISprite m_Sprite;

    //---------------------------------------------------------
    void Start() 
    {
		m_Label = this.GetComponentInChildren<UILabel>();
        m_Sprite = this.GetComponent<UISprite>();

        m_Label.text = m_Num.ToString();
	}

    //---------------------------------------------------------
    private void OnClick()
    {
        Select();

    }

    private void Select()
    {
        m_UI.ChoiceNum( this );
        m_Sprite.spriteName = "popup_choice_btn_num_click";
    }

    public void UnSelect()
    {
        m_Sprite.spriteName = "popup_choice_btn_num";
    }
}
