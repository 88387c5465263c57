/*
 * Connects a guestbook window to its FamBoardSorting column. It forwards each message raised by
 * the event hub and shows the family notice. It sets which buttons appear based on the player's
 * role. Deletion runs as a request: Delete stores the UID, listens once for the hub's popup result
 * and starts the loading indicator. DeleteSuccess then stops listening, ends loading and removes
 * the balloon only on success.
 */
using UnityEngine;

public class FamBoard_UI : MonoBehaviour {
    public GameObject m_NoticeButton;
    public GameObject m_CommentButton;
    private FamBoardSorting m_BoardSort;
    private ulong m_DelUID;
    private FamInfo m_Info;
    private CustomSpringPanel m_Sp;

    void Awake() {
        // Init runs before the subscription, so AddMessage already has a column to forward
        // messages to.
        Init();
        EventHub.Inst.OnAddFamMessage += AddMessage;

        // Expects a child named "Panel" that carries a CustomSpringPanel, which ResetSpring uses.
        m_Sp = transform.FindChild("Panel").GetComponent<CustomSpringPanel>();
    }

    void Init() {
        m_BoardSort = GetComponentInChildren<FamBoardSorting>();
    }

    void Start() {
        m_BoardSort.Notice(FamManager.Inst.m_FamInfo.Notice);
    }

    void OnDestroy() {
        EventHub.Inst.OnAddFamMessage -= AddMessage;
    }

    public void ResetSpring() {
        m_Sp.End();
    }

    public void SetInfo(FamInfo _info) {
        m_Info = _info;
        m_BoardSort.Init();
        m_BoardSort.Notice(m_Info.Notice);

        // Administrators get both buttons without any family UID check. Members viewing their own
        // family's board can only comment. Everyone else gets neither button.
        if (PlayerInfo.Inst.FamAdministrator) {
            NGUITools.SetActive(m_NoticeButton, true);
            NGUITools.SetActive(m_CommentButton, true);
        }
        else if (PlayerInfo.Inst.IsFam && _info.FamUID == PlayerInfo.Inst.FamUID) {
            NGUITools.SetActive(m_NoticeButton, false);
            NGUITools.SetActive(m_CommentButton, true);
        }
        else {
            NGUITools.SetActive(m_NoticeButton, false);
            NGUITools.SetActive(m_CommentButton, false);
        }
    }

    public void AddMessage(FamMessage _info) {
        m_BoardSort.AddInfo(_info);
    }

    public void RemoveAll() {
        m_BoardSort.RemoveAll();
    }

    public void Delete(ulong _talkUID) {
        // Only one pending delete UID is held. DeleteSuccess reads it back when the result
        // arrives.
        m_DelUID = _talkUID;
        EventHub.Inst.OnSuccessSquence_Popup += DeleteSuccess;
        NetLoading.Inst.StartLoading();
        FamManager.Inst.BoardDelete(_talkUID);
    }

    private void DeleteSuccess(bool _isSuccess) {
        // Unsubscribing first means each subscription made in Delete handles exactly one result.
        EventHub.Inst.OnSuccessSquence_Popup -= DeleteSuccess;
        NetLoading.Inst.EndLoadingImmediately(false);
        if (_isSuccess) {
            m_BoardSort.RemoveInfo(m_DelUID);
        }
        else {
            DEBUG.Log("삭제에 실패했습니다");
        }
    }
}
