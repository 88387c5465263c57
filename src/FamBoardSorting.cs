/*
 * Lays out guestbook speech balloons in one vertical column under a scroll panel, with a notice at
 * the top and a read button below the last balloon. AddInfo makes a balloon from the m_Obj
 * template and stores it with its height in m_Message, keyed by message UID. It then calls
 * Reposition, which sorts the map by the Day string, largest first, and stacks every object
 * downward from y 620. When the spring panel finishes with the scroll transform above y 10, Finish
 * asks FamManager for older messages and hides the button until the next Reposition finds ten or
 * more items. RemoveInfo destroys one balloon and schedules RepositionReadButton, which restacks
 * the column without sorting it again.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class FamBoardSorting : MonoBehaviour {
    /// <summary>
    /// Per-message record. height is the balloon height returned by FamBoardSpeechBalloon.SetText,
    /// so the column can be restacked without measuring widgets again.
    /// </summary>
    private class MessageSortingItem {
        public ulong UID;
        public string Day;
        public GameObject gameObject;
        public Transform transform;
        public int height;

        public MessageSortingItem(ulong _uid, string _day, GameObject _obj, int _height) {
            UID = _uid;
            Day = _day;
            gameObject = _obj;
            transform = gameObject.transform;
            height = _height;
        }
    }

    /// <summary>
    /// Chooses the comparer that GetChildList applies. Custom falls through to the same name sort
    /// as Alphabetic.
    /// </summary>
    public enum Sorting {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom
    }

    public Sorting sorting;
    public GameObject m_Obj;
    public GameObject m_ReadButton;
    public GameObject m_Notice;
    public UISprite m_NoticeSprite;
    private FamNotice m_NoticeScript;

    private UIPanel m_ScrollPanel;
    private Transform m_ScrollTR;
    private Transform m_TR;

    /// <summary>
    /// Optional. Start hooks Finish only when the scroll panel object carries this component, and
    /// every later use checks it for null.
    /// </summary>
    private CustomSpringPanel Sp;

    //key = MessageUID, value = MessageSortingItem
    private Dictionary<ulong, MessageSortingItem> m_Message = new Dictionary<ulong, MessageSortingItem>();
    private int Count;
    public bool hideInactive = true;

    /// <summary>
    /// Resolves the references that Start, Reposition and MoveTop rely on. m_Notice must carry a
    /// FamNotice, and this object must sit under a UIPanel.
    /// </summary>
    void Awake() {
        m_NoticeScript = m_Notice.GetComponent<FamNotice>();
        m_ScrollPanel = GetComponentInParent<UIPanel>();
        m_ScrollTR = m_ScrollPanel.transform;
        m_TR = transform;
    }

    /// <summary>
    /// Runs after every Awake, so the panel transform already exists. Calling Reposition here
    /// places the notice even when there are no messages yet.
    /// </summary>
    void Start() {
        EventHub.Inst.OnFamNoticeUpdate += Notice;
        Sp = m_ScrollTR.gameObject.GetComponent<CustomSpringPanel>();
        if (Sp != null) {
            Sp.onCustomFinished += Finish;
        }
        Reposition();
    }

    void OnDestroy() {
        EventHub.Inst.OnFamNoticeUpdate -= Notice;
        if (Sp != null) {
            Sp.onCustomFinished -= Finish;
        }
    }

    /// <summary>
    /// MoveTop puts the scroll transform at y 0. A resting y above 10 means the panel has been
    /// moved away from that top position, and only then is an older page requested.
    /// </summary>
    void Finish() {
        if (m_ScrollTR.localPosition.y > 10f) {
            ReadOldTalk();
        }
    }

    public void ReadOldTalk() {
        // The button's active state doubles as a guard: while a request is pending the button is
        // hidden, so repeated Finish callbacks cannot send a second request before Reposition
        // shows the button again.
        if (!m_ReadButton.activeSelf) {
            return;
        }
        Count = 0;
        m_ReadButton.SetActive(false);
        FamManager.Inst.ReadOldTalk();
    }

    /// <summary>
    /// Destroys every balloon, empties the map, hides the notice and the button, and scrolls to the
    /// top. The notice stays hidden until Notice is called again.
    /// </summary>
    public void RemoveAll() {
        m_ReadButton.SetActive(false);
        m_Notice.SetActive(false);
        foreach (MessageSortingItem _obj in m_Message.Values) {
            Destroy(_obj.gameObject);
        }
        m_Message.Clear();
        Count = 0;
        if (Sp != null) {
            Sp.Reset();
        }
        MoveTop();
    }

    public void Init() {
        if (Sp != null) {
            Sp.Reset();
        }
        MoveTop();
    }

    /// <summary>
    /// The notice must be laid out again because the notice sprite's height decides where the first
    /// balloon begins.
    /// </summary>
    public void Notice(string _notice) {
        m_Notice.SetActive(true);
        m_NoticeScript.SetText(_notice);
        Reposition();
    }

    //한번에 10개씩 읽는다
    public void AddInfo(FamMessage _info) {
        // A UID that is already present is ignored, so a message delivered twice never gets a
        // second balloon. Each accepted message triggers a full sort and layout, so a page of N
        // messages costs N layouts.
        if (m_Message.ContainsKey(_info.MessageUID)) {
            return;
        }

        GameObject _obj = Instantiate(m_Obj);
        _obj.SetActive(true);
        // SetText fills the balloon and resizes it before its height is stored. The returned value
        // is the sprite height, which is the label height plus 70.
        int _height = _obj.GetComponent<FamBoardSpeechBalloon>().SetText(_info);

        Transform tr = _obj.transform;
        // The balloon is parented under this column so that the localPosition values set by
        // Reposition are relative to it.
        tr.parent = m_TR;
        tr.localScale = Vector3.one;

        MessageSortingItem mi = new MessageSortingItem(_info.MessageUID, _info.Day, _obj, _height);

        m_Message.Add(_info.MessageUID, mi);
        Count++;

        Reposition();
    }
    public void RemoveInfo(ulong _UID) {
        if (!m_Message.ContainsKey(_UID)) {
            DEBUG.Log("없는 방명록입니다");
            return;
        }

        DestroyImmediate(m_Message[_UID].gameObject);
        m_Message.Remove(_UID);
        // Layout is deferred by 0.1 seconds. Because Invoke names the method by string, renaming
        // RepositionReadButton would silently stop it from running.
        Invoke("RepositionReadButton", 0.1f);
    }

    /// <summary>
    /// Same stacking as Reposition, but it neither re-sorts nor changes the button's visibility,
    /// and it leaves a 20-unit gap below the notice instead of 15. The button is moved even when it
    /// is inactive.
    /// </summary>
    private void RepositionReadButton() {
        float _y_pos = 620f;
        int _count = 0;

        int _h = m_NoticeSprite.height;
        _y_pos -= (_h / 2) + 5;
        if (_y_pos != m_Notice.transform.localPosition.y) {
            m_Notice.transform.localPosition = new Vector3(0, _y_pos);
        }
        _y_pos -= (_h / 2) + 20;

        foreach (MessageSortingItem _obj in m_Message.Values) {
            _h = _obj.height;
            _y_pos -= ((_h / 2) + 5);
            if (_y_pos != _obj.transform.localPosition.y) {
                _obj.transform.localPosition = new Vector3(0, _y_pos);
            }

            _y_pos -= (_h / 2);
            _count++;

            if (_count == m_Message.Count) {
                FamManager.Inst.LastMessageUID = _obj.UID;
            }
        }

        Bounds _b = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform, false);
        _y_pos -= ((_b.max.y - _b.min.y) / 2) + 5f;
        m_ReadButton.transform.localPosition = new Vector3(0, _y_pos);
    }
    public void Reposition() {
        // Worked example: a notice 40 high is centred at 620 − 25 = 595, then y becomes 560. A
        // balloon 100 high is centred at 505 and leaves y at 455. The next balloon, 80 high, is
        // centred at 410. Integer halves round down.
        float y_pos = 620f;

        // The map is rebuilt in Day-descending order, and the loop below relies on the new
        // dictionary enumerating in that insertion order.
        m_Message = m_Message.OrderByDescending(x => x.Value.Day).ToDictionary(x => x.Key, x => x.Value);

        int _count = 0;

        int _h = m_NoticeSprite.height;
        y_pos -= (_h / 2) + 5;
        if (y_pos != m_Notice.transform.localPosition.y) {
            m_Notice.transform.localPosition = new Vector3(0, y_pos);
        }
        y_pos -= (_h / 2) + 15;

        foreach (MessageSortingItem _obj in m_Message.Values) {
            _h = _obj.height;
            y_pos -= ((_h / 2) + 5);
            if (y_pos != _obj.transform.localPosition.y) {
                _obj.transform.localPosition = new Vector3(0, y_pos);
            }

            y_pos -= (_h / 2);
            _count++;

            // The last item enumerated, the one with the smallest Day, is stored as FamManager's
            // LastMessageUID.
            if (_count == m_Message.Count) {
                FamManager.Inst.LastMessageUID = _obj.UID;
            }
        }

        // The threshold compares the whole board's item count, not the size of the last page, so
        // once ten items exist the button keeps being shown.
        if (_count >= 10) { /* 다음 읽을 목록이 존재한다 */
            m_ReadButton.SetActive(true);
            // Half the button's widget bounds plus 5 is subtracted so that its top sits 5 units
            // below the last balloon.
            Bounds _b = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform, false);
            y_pos -= ((_b.max.y - _b.min.y) / 2) + 5f;
            m_ReadButton.transform.localPosition = new Vector3(0, y_pos);
        }
        else { /* 다음 테이블이 존재하지 않는다 */
            // A button hidden while a request is pending stays hidden here. A visible one is still
            // moved below the new last balloon.
            if (m_ReadButton.activeSelf) { /* 껏다 켜졌다면 */
                Bounds _b = NGUIMath.CalculateRelativeWidgetBounds(m_ReadButton.transform, false);
                y_pos -= ((_b.max.y - _b.min.y) / 2) + 5f;
                m_ReadButton.transform.localPosition = new Vector3(0, y_pos);
            }
        }
    }

    /// <summary>
    /// Collects the direct children, skipping inactive ones when hideInactive is set, then sorts
    /// them with NGUI's UIGrid comparers according to sorting.
    /// </summary>
    public List<Transform> GetChildList() {
        Transform _tr = transform;

        List<Transform> _list = new List<Transform>();

        for (int i = 0; i < _tr.childCount; ++i) {
            Transform trs = _tr.GetChild(i);
            if (!hideInactive || (trs && NGUITools.GetActive(trs.gameObject))) {
                _list.Add(trs);
            }
        }

        if (sorting != Sorting.None) {
            if (sorting == Sorting.Alphabetic) {
                _list.Sort(UIGrid.SortByName);
            }
            else if (sorting == Sorting.Horizontal) {
                _list.Sort(UIGrid.SortHorizontal);
            }
            else if (sorting == Sorting.Vertical) {
                _list.Sort(UIGrid.SortVertical);
            }
            else {
                _list.Sort(UIGrid.SortByName);
            }
        }
        return _list;
    }

    /// <summary>
    /// The clip offset and the transform position are reset together. Resetting only one of them
    /// would leave the visible area out of step with the content.
    /// </summary>
    public void MoveTop() {  
        m_ScrollPanel.clipOffset = Vector2.zero;
        m_ScrollTR.localPosition = Vector3.zero;
    }
}
