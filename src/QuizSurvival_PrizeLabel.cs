/*
 * On start, writes the game manager's prize amount into the child label with group separators and
 * shows the texture that matches the event's reward type.
 */
using UnityEngine;

public class QuizSurvival_PrizeLabel : MonoBehaviour 
{
	public UILabel m_Label;
	public UITexture m_Tex;
	public Texture[] m_TexList;
	
	//---------------------------------------------------------
	private void Start()
	{
		m_Label = this.GetComponentInChildren<UILabel>();
		
		m_Label.text = IngameManager_QuizSurvival.instance.m_isPrize.ToString("#,##0");

        // m_TexList must be ordered beat, cash, gold; any other type leaves m_Tex's texture
        // unchanged.
        switch(PlayerInfo.Inst.QuizEventInfo.RewardType)
        {
            case eItemType.Item_Beat:
                {
                    m_Tex.mainTexture = m_TexList[0];
                }
                break;
            case eItemType.Item_Cash:
                {
		            m_Tex.mainTexture = m_TexList[1];
                }
                break;
            case eItemType.Item_Gold:
                {
		            m_Tex.mainTexture = m_TexList[2];
                }
                break;
        }
	}
}
