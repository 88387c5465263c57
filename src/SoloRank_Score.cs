/*
 * Draws a signed score with digit sprites, putting a separator after every third digit and a plus
 * or minus symbol ahead of them. It also removes the solo-rank UI when the game is quit or
 * reconnects.
 */
using UnityEngine;

public class SoloRank_Score : MonoBehaviour
{
    public UISprite Symbol;
    public UISprite[] m_ScoreNum;
    public UISprite[] m_Comma;

    private void Awake()
    {
        EventHub.Inst.OnRecvIngameQuit += new EventHub._OnRecvIngameQuit(RecvIngameQuit);
        EventHub.Inst.OnReconnect += new EventHub._OnReconnect(RecvIngameQuit);
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnRecvIngameQuit -= new EventHub._OnRecvIngameQuit(RecvIngameQuit);
        EventHub.Inst.OnReconnect -= new EventHub._OnReconnect(RecvIngameQuit);
    }

    /// <summary>
    /// Both the ingame-quit and reconnect events remove the solo-rank UI through this handler.
    /// </summary>
    private void RecvIngameQuit()
    {
        UIManager.Inst.Remove(UITYPE.SOLO_RANK);
    }

    public void SetScore(int _score)
    {
        int numIndex = 0;
        int commaIndex = 0;
        // Digits are written least significant first, so slot 0 gets the ones digit. A separator
        // is shown only when more digits follow: 999 uses three slots and no separator, while 1234
        // fills slots 0 to 3 with 4, 3, 2, 1 and turns on separator 0. The score must not have
        // more digits than m_ScoreNum has slots.
        int temp = Mathf.Abs(_score);
        while (true)
        {
            NGUITools.SetActive(m_ScoreNum[numIndex].gameObject, true);
            SetScoreNum(m_ScoreNum[numIndex], temp % 10);
            temp = temp / 10;
            numIndex++;
            if (temp == 0)
            {
                break;
            }

            if(numIndex % 3 == 0)
            {
                NGUITools.SetActive(m_Comma[commaIndex].gameObject, true);
                m_Comma[commaIndex].spriteName = "solorank_num_k";
                commaIndex++;
            }
        }

        // Each unused digit slot adds 22 and each unused separator adds 9 to the symbol's x,
        // starting from -35. For 1234 the offset is 22 × (digit slots − 4) + 9 × (separators − 1).
        int width = 0;
        for (int i = numIndex; i < m_ScoreNum.Length; ++i)
        {
            NGUITools.SetActive(m_ScoreNum[i].gameObject, false);
            width += 22;
        }

        for (int i = commaIndex; i < m_Comma.Length; ++i)
        {
            NGUITools.SetActive(m_Comma[i].gameObject, false);
            width += 9;
        }

        Symbol.transform.localPosition = new Vector3(-35 + width, Symbol.transform.localPosition.y, 0);
        
        // m_score가 0일 경우가 있다.
        if(_score == 0)
        {
            NGUITools.SetActive(Symbol.gameObject, false);
            return;
        }


        if(_score < 0)
        {
            NGUITools.SetActive(Symbol.gameObject, true);
            Symbol.spriteName = "solorank_num_minus";
            Symbol.transform.localPosition = new Vector3(-35 + width, Symbol.transform.localPosition.y, 0);
        }
        else
        {
            NGUITools.SetActive(Symbol.gameObject, true);
            Symbol.spriteName = "solorank_num_plus";
            Symbol.transform.localPosition = new Vector3(-35 + width, Symbol.transform.localPosition.y, 0);
        }
    }

    private void SetScoreNum(UISprite _sprite, int _num)
    {
        _sprite.spriteName = ResourcesFileDefine.Ingame_SoloRank.GetSoloRankNumString(_num);
    }
}
