/*
 * Lays out the scrollable guest-book list. AddInfo instantiates the prefab once per talk UID and
 * records it in m_Talk, then Reposition sorts by Day descending and stacks items from y 620
 * downward with 5-unit gaps. The last item's UID goes to CharacterInfo_UI.LastTalkUID. With 10 or
 * more items, the read-more button is shown below them. When the spring panel stops with the
 * scroll transform above 10, ReadOldTalk hides the button and asks CharacterInfo_UI for older
 * talks. Removal events destroy one item and restack after 0.1 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class TalkSorting : MonoBehaviour
{
    /// <summary>
    /// Only GetChildList reads this; Custom falls back to sorting by name.
    /// </summary>
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    };


    protected UIPanel m_ScrollPanel = null;
    protected Transform m_ScrollTR = null;

    protected Transform m_TR = null;
    protected CustomSpringPanel Sp = null;
    protected int Count = 0;

    protected class TalkSortingItem
    {
        public ulong UID;
        public string Day;

        public GameObject gameObject;
        public Transform transform;

        public TalkSortingItem( ulong _uid, string _day, GameObject _obj )
        {
            UID = _uid;
            Day = _day;

            gameObject = _obj;
            transform = gameObject.transform;
        }
    }

    /// <summary>
    /// Keyed by talk UID. Reposition replaces it with a ToDictionary built from the Day-sorted
    /// sequence, then walks its Values to place items.
    /// </summary>
    protected Dictionary<ulong, TalkSortingItem> m_Talk = new Dictionary<ulong, TalkSortingItem>();

    public bool hideInactive = true;
    public Sorting sorting = Sorting.None;

    public GameObject m_Obj = null;
    public GameObject m_ReadButton = null;

    private void Awake()
    {
        // The object must sit under a UIPanel, or the next line throws.
        m_ScrollPanel = GetComponentInParent<UIPanel>();
        m_ScrollTR = m_ScrollPanel.transform;
        m_TR = transform;
    }

    private void OnEnable()
    {
        Reposition();
    }

    protected virtual void Start()
    {
        EventHub.Inst.OnRemoveGuestBookTalk += RemoveInfo;

        Sp = m_ScrollTR.gameObject.GetComponent<CustomSpringPanel>();

        if ( Sp != null )
            Sp.onCustomFinished += Finish;

        Reposition();
    }

    protected virtual void OnDestroy()
    {
        EventHub.Inst.OnRemoveGuestBookTalk -= RemoveInfo;

        if ( Sp != null )
            Sp.onCustomFinished -= Finish;
    }

    protected void Finish()
    {
        // Loading older talks is triggered only when the spring settles with the panel moved more
        // than 10 units up.
        if ( m_ScrollTR.localPosition.y > 10f )
        {
            ReadOldTalk();
        }
    }

    public virtual void ReadOldTalk()
    {
        // The inactive button acts as a guard, so only one request is made until Reposition shows
        // the button again.
        if ( !m_ReadButton.activeSelf )
            return;

        Count = 0;
        m_ReadButton.SetActive( false );

        CharacterInfo_UI.Inst.ReadOldTalk();
    }

    public void Init()
    {
        if ( Sp != null )
            Sp.Reset();

        MoveTop();
    }

    public void RemoveAll()
    {
        m_ReadButton.SetActive( false );

        // With hideInactive set, inactive children are not returned and so are not destroyed.
        List<Transform> childList = GetChildList();

        // 전부삭제
        for ( int i = 0; i < childList.Count; i++ )
            Destroy( childList[ i ].gameObject );

        m_Talk.Clear();
        Count = 0;

        if ( Sp != null )
            Sp.Reset();

        MoveTop();
    }

    public void AddInfo( TalkInfo _info )
    {
        if ( _info == null )
            return;

        // A UID already shown is ignored, so repeated adds create no second copy.
        if ( m_Talk.ContainsKey( _info.TalkUID ) )
            return;

        var go = Instantiate( m_Obj );
        var guestBook_Talk = go.GetComponent<GuestBook_Talk>();

        if ( guestBook_Talk == null )
            return;

        guestBook_Talk.SetText( _info );

        var tr = go.transform;
        tr.parent = m_TR;
        // Scale is reset after parenting so it is relative to this transform.
        tr.localScale = Vector3.one;

        var talkItem = new TalkSortingItem( _info.TalkUID, _info.Day, go );
        m_Talk.Add( _info.TalkUID, talkItem );

        Count++;

        // Layout runs after every add, so n adds cause n full sorts.
        Reposition();
    }

    private void RemoveInfo( ulong _UID )
    {
        if ( !m_Talk.ContainsKey( _UID ) )
        {
            DEBUG.Log( "없는 방명록입니다" );
            return;
        }

        DestroyImmediate( m_Talk[ _UID ].gameObject );
        m_Talk.Remove( _UID );

        // The restack is called by name 0.1 s later, so this string must match the method name.
        Invoke( "RepositionReadButton", 0.1f );
    }

    /// <summary>
    /// Same stacking as Reposition, but without re-sorting and without changing whether the button
    /// is visible.
    /// </summary>
    protected virtual void RepositionReadButton()
    {
        float lastposY = 620;
        int index = 0;

        foreach ( TalkSortingItem t in m_Talk.Values )
        {
            var Bounds = NGUIMath.CalculateRelativeWidgetBounds( t.transform );
            // Each item's centre sits half its height plus 5 below the last bottom. From 620,
            // heights 80 and 60 give centres 575 and 500 and a final bottom of 470.
            lastposY -= ( Bounds.max.y - Bounds.min.y ) / 2 + 5;

            if ( lastposY != t.transform.localPosition.y )
            {
                t.transform.localPosition = new Vector3( 0f, lastposY );
            }

            lastposY -= ( Bounds.max.y - Bounds.min.y ) / 2;

            index++;

            if ( index == m_Talk.Count )
            {
                // After sorting, this is the item with the smallest Day.
                CharacterInfo_UI.Inst.LastTalkUID = t.UID;
            }
        }

        // 대화하기버튼
        var ReadBounds = NGUIMath.CalculateRelativeWidgetBounds( m_ReadButton.transform );
        lastposY -= ( ReadBounds.max.y - ReadBounds.min.y ) / 2 + 5;
        m_ReadButton.transform.localPosition = new Vector3( 0f, lastposY );
    }

    public virtual void Reposition()
    {
        float lastposY = 620;

        // 날짜 기준으로 Sorting
        m_Talk = m_Talk.OrderByDescending( x => x.Value.Day ).ToDictionary( x=> x.Key, x=>x.Value );

        int index = 0;

        foreach ( TalkSortingItem t in m_Talk.Values )
        {
            var Bounds = NGUIMath.CalculateRelativeWidgetBounds( t.transform );
            lastposY -= ( Bounds.max.y - Bounds.min.y ) / 2 + 5;

            if ( lastposY != t.transform.localPosition.y )
            {
                t.transform.localPosition = new Vector3( 0f, lastposY );
            }

            lastposY -= ( Bounds.max.y - Bounds.min.y ) / 2;

            index++;

            if ( index == m_Talk.Count )
            {
                CharacterInfo_UI.Inst.LastTalkUID = t.UID;
            }
        }

        // index equals the item count here. Below 10, the button keeps its current visibility and
        // is only moved if already shown.
        if ( index >= 10 )
        {
            m_ReadButton.SetActive( true );

            // 대화하기버튼
            var ReadBounds = NGUIMath.CalculateRelativeWidgetBounds( m_ReadButton.transform );
            lastposY -= ( ReadBounds.max.y - ReadBounds.min.y ) / 2 + 5;
            m_ReadButton.transform.localPosition = new Vector3( 0f, lastposY );
        }
        else if ( m_ReadButton.activeSelf )
        {
            // 대화하기버튼
            var ReadBounds = NGUIMath.CalculateRelativeWidgetBounds( m_ReadButton.transform );
            lastposY -= ( ReadBounds.max.y - ReadBounds.min.y ) / 2 + 5;
            m_ReadButton.transform.localPosition = new Vector3( 0f, lastposY );
        }
    }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();

        for ( int i = 0; i < myTrans.childCount; ++i )
        {
            Transform t = myTrans.GetChild( i );
            // When hideInactive is false, every child is listed. The t check skips destroyed
            // transforms.
            if ( !hideInactive || ( t && NGUITools.GetActive( t.gameObject ) ) ) list.Add( t );
        }
        if ( sorting != Sorting.None )
        {
            if ( sorting == Sorting.Alphabetic ) list.Sort( UIGrid.SortByName );
            else if ( sorting == Sorting.Horizontal ) list.Sort( UIGrid.SortHorizontal );
            else if ( sorting == Sorting.Vertical ) list.Sort( UIGrid.SortVertical );
            else list.Sort( UIGrid.SortByName );
        }
        return list;
    }

    public void MoveTop()
    {
        // Both the clip offset and the panel position return to zero, showing the top.
        m_ScrollPanel.clipOffset = Vector2.zero;
        m_ScrollTR.localPosition = Vector3.zero;
    }
}
