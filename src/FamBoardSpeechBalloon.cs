using UnityEngine;

public class FamBoardSpeechBalloon : MonoBehaviour {
    //말풍선 전용 스크립트의 말풍선 타입 (ME : 자기 자신, SYSTEM : 운영자, OTHER : 타인)
    protected enum SpeechBalloon_TYPE {
        NONE,
        ME,
        SYSTEM,
        OTHER,
        NOTICE
    };
    //말풍선에 표시될 이미지 (말풍선의 본체)
    public UISprite m_SpeechBalloon;
    //말풍선에 표시될 텍스트 (방명록의 내용)
    public UILabel m_Message;
    //방명록 작성자의 닉네임
    public UILabel m_Wirter;
    //말풍선에 표시되는 오브젝트의 트렌스폼
    public Transform m_TR;
    //자신이 사용할 삭제버튼
    //(내가 쓴 방명록 / 내 패밀리 회원이 쓴 방명록일 경우 활성화)
    public GameObject m_DeleteButton;
    //방명록의 Transform
    protected Transform m_MessageTR;
    //방명록 작성자의 닉네임의 Transform
    protected Transform m_WirterTR;
    //방명록의 고유번호
    private ulong m_MessageUID;
    //방명록 UI (삭제 요청 전달)
    private FamBoard_UI m_BoardUI;

    /*말풍선 높이설정*/
    public int Height {
        get { return m_SpeechBalloon.height;  }
    }

    void Awake() {
        m_MessageTR = m_Message.transform;
        m_WirterTR = m_Wirter.transform;
        m_BoardUI = FindObjectOfType<FamBoard_UI>();
    }

    /*말풍선 내용설정*/
    //방명록의 정보를 입력받아 말풍선에 내용을 가감하는 부분입니다
    public int SetText(FamMessage _info) {
        /*말풍선 내용설정*/
        m_Message.text = _info.Message;                
        // Remove(14) keeps only the first 14 characters of Day and throws if Day is shorter than
        // that.
        m_Wirter.text = string.Format("{0} {1}", _info.Day.Remove(14), _info.Writer_Name);
        
        //글의 양에 맞춰서 말풍선 크기 조절
        m_SpeechBalloon.height = m_Message.height + 70;

        //글의 양에 맞춰서 방명록 내용 오브젝트의 Y 위치조절
        m_MessageTR.localPosition = new Vector3(m_MessageTR.localPosition.x, (m_Message.height / 2) + 22);

        //글의 양에 맞춰서 닉네임과 날짜 오브젝트의 Y 위치조절
        m_WirterTR.localPosition = new Vector3((m_SpeechBalloon.width / 2) - m_Wirter.width - 20,
                                               (-m_SpeechBalloon.height / 2) + 40);

        //방명록의 고유번호를 받아옴
        m_MessageUID = _info.MessageUID;

        //방명록의 정보를 통하여 글쓴이를 판단함
        //isSpeechBalloonSystem = true 일경우 || 글쓴이의 UID가 0일 경우 시스템 메시지
        if (_info.isSpeechBalloonSystem || _info.Writer_UID == 0) {
            SpeechBalloonUpdate(SpeechBalloon_TYPE.SYSTEM);
        }
        // 글쓴이의 UID가 클라이언트의 유저의 UID와 같을경우 자신의 글
        else if (PlayerInfo.Inst.m_UID == _info.Writer_UID) {
            SpeechBalloonUpdate(SpeechBalloon_TYPE.ME);
        }
        //글쓴이의 UID가 클라이언트의 유저의 UID와 다를경우 다른사람이 쓴 글
        else {
            SpeechBalloonUpdate(SpeechBalloon_TYPE.OTHER);
        }

        //운영자 판단
        if(_info.FamUID == PlayerInfo.Inst.FamUID && PlayerInfo.Inst.FamAdministrator ||
           _info.Writer_UID == PlayerInfo.Inst.m_UID) {
            m_DeleteButton.SetActive(true);
        }
        else {
            m_DeleteButton.SetActive(false);
        }

        return m_SpeechBalloon.height;
    }

    public void Delete() {
        // The board is searched again in case it did not exist when this balloon woke.
        if (m_BoardUI == null) {
            m_BoardUI = FindObjectOfType<FamBoard_UI>();
        }
        m_BoardUI.Delete(m_MessageUID);
    }

    /*말풍선 타입에 따른 출력물(스프라이트, 텍스트)의 위치, 스프라이트를 변경합니다*/
    protected void SpeechBalloonUpdate(SpeechBalloon_TYPE _isType) {
        // NONE and NOTICE fall through with no change, keeping the prefab's layout and sprite.
        switch (_isType) {
            //자기 자신
            case SpeechBalloon_TYPE.ME:
                m_TR.localPosition = new Vector3(20, 0);
                m_DeleteButton.transform.localPosition = new Vector3(-310, (m_SpeechBalloon.height / 2) - 20);
                m_SpeechBalloon.spriteName = "fam_board_serif_me";
                break;
            //운영자
            case SpeechBalloon_TYPE.SYSTEM:
                m_TR.localPosition = new Vector3(-20, 0);
                m_DeleteButton.transform.localPosition = new Vector3(310, (m_SpeechBalloon.height / 2) - 20);
                m_SpeechBalloon.spriteName = "fam_board_serif_gm";
                break;
            //다른사람
            case SpeechBalloon_TYPE.OTHER:
                m_TR.localPosition = new Vector3(-20, 0);
                m_DeleteButton.transform.localPosition = new Vector3(310, (m_SpeechBalloon.height / 2) - 20);
                m_SpeechBalloon.spriteName = "fam_board_serif_other";
                break;
        }
    }
}
