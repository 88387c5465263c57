/*
 * Shows a fixed set of speech-balloon slots previewing the newest guest-book talks, stacked
 * downward. EventHub add and remove events trigger a rebuild, but only while the character-info UI
 * is active. Otherwise m_isRefresh is set and the rebuild runs on the next OnEnable. Refresh
 * clears the slots, sorts CharacterInfo_UI's talk list by Day descending, and fills slots through
 * SetText until they run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

public class TalkPreview : MonoBehaviour
{
    /// <summary>
    /// Talk UID to the slot showing it. It stops one UID filling two slots and is cleared by
    /// RemoveAll.
    /// </summary>
    private readonly Dictionary<ulong, TalkSpeechBalloon> m_SpeechBalloon = new Dictionary<ulong, TalkSpeechBalloon>();
    private GameObject m_Charaterinfo = null;

    public TalkSpeechBalloon[] m_Talk = null;
    private GameObject[] m_Obj = null;

    private int m_Count = 0;
    /// <summary>
    /// Running y offset below the top. It only decreases between RemoveAll calls.
    /// </summary>
    private float m_Height = 0;
    /// <summary>
    /// Index of the next free slot.
    /// </summary>
    private int m_RNDCount = 0;

    private CharacterInfo_UI m_CharInfoUI = null;

    private bool m_isRefresh = false;

    private Coroutine m_coroutine = null;

    private void Awake()
    {
        // m_Talk must be assigned in the inspector. Every slot starts hidden.
        m_Count = m_Talk.Length;
        m_Obj = new GameObject[ m_Count ];

        m_CharInfoUI = FindObjectOfType<CharacterInfo_UI>();

        for ( int i = 0; i < m_Count; i++ )
        {
            m_Obj[ i ] = m_Talk[ i ].gameObject;
            m_Obj[ i ].SetActive( false );
        }

        // Subscribed in Awake and removed in OnDestroy, so events arrive even while this object is
        // disabled.
        EventHub.Inst.OnAddGuestBookTalk += AddBook;
        EventHub.Inst.OnRemoveGuestBookTalk += Remove;
    }

    private void Start()
    {
        m_Charaterinfo = UIManager.Inst.UIObj( UITYPE.CHARACTERINFO ).gameObject;
    }

    private void OnEnable()
    {
        if ( m_isRefresh )
        {
            // Only one rebuild runs at a time. An event that arrives within the 0.1 s wait
            // restarts it, so a burst of events gives one rebuild.
            if ( m_coroutine != null )
                StopCoroutine( m_coroutine );

            m_coroutine = StartCoroutine( Refresh() );
            m_isRefresh = false;
        }
    }

    private void Remove( ulong _talkUID )
    {
        // m_Charaterinfo is set in Start, so events before Start only set the flag.
        if ( m_Charaterinfo != null && m_Charaterinfo.activeSelf )
        {
            if ( m_coroutine != null )
                StopCoroutine( m_coroutine );

            m_coroutine = StartCoroutine( Refresh() );
        }
        else
        {
            m_isRefresh = true;
        }
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnAddGuestBookTalk -= AddBook;
        EventHub.Inst.OnRemoveGuestBookTalk -= Remove;
    }

    private void AddBook( TalkInfo _info )
    {
        if ( m_Charaterinfo != null && m_Charaterinfo.activeSelf )
        {
            if ( m_coroutine != null )
                StopCoroutine( m_coroutine );

            m_coroutine = StartCoroutine( Refresh() );
        }
        else
        {
            m_isRefresh = true;
        }
    }

    // 방명록에 등록된 계정 컬렉션에 터치해도 방명록 작성 가능
    private void OnClick()
    {
        m_CharInfoUI.Guest();
    }

    private IEnumerator Refresh()
    {
        yield return new WaitForSeconds( 0.1f );

        var info = CharacterInfo_UI.Inst.TalkList;
        // Day is compared as a string, so newest-first holds only if Day strings sort
        // chronologically.
        info = info.OrderByDescending(x => x.Day).ToArray();

        RemoveAll();

        int count = 0;

        for ( int i = 0; i < info.Length; i++ )
        {
            SetText( info[ i ] );

            count++;

            // The counter also counts talks that SetText skips as duplicates. With 3 slots and a
            // repeated UID second in the list, only 2 slots fill.
            if ( count == m_Talk.Length )
                break;
        }
    }

    private void SetText( TalkInfo _info )
    {
        // 이미 표시되었거나, 표시칸수 초과시 생략
        if ( m_RNDCount >= m_Talk.Length || m_SpeechBalloon.ContainsKey( _info.TalkUID ) )
            return;

        m_Obj[ m_RNDCount ].SetActive( true );
        m_Talk[ m_RNDCount ].SetText( _info );

        // The balloon's centre sits half its height below the previous bottom. For heights 100 and
        // 60, the centres are -50 and -130 and m_Height ends at -160.
        m_Height -= m_Talk[ m_RNDCount ].Height / 2;
        m_Obj[ m_RNDCount ].transform.localPosition = new Vector3( 0f, m_Height, 0f );
        m_Height -= m_Talk[ m_RNDCount ].Height / 2;

        m_SpeechBalloon.Add( _info.TalkUID, m_Talk[ m_RNDCount ] );

        ++m_RNDCount;
    }

    public void RemoveAll()
    {
        for ( int i = 0; i < m_Count; i++ )
        {
            m_Obj[ i ] = m_Talk[ i ].gameObject;
            m_Obj[ i ].SetActive( false );
        }

        m_SpeechBalloon.Clear();

        m_RNDCount = 0;
        m_Height = 0;
    }
}
