/*
 * Builds, filters and sorts the song list behind a scrolling wrap of item rows. Start, or OnEnable
 * on later activations, reads the level and BPM sections held by ModeSetting, and MusicListUpdate
 * filters the mode's song table by them before handing the result to SetItemInfo. SetItemInfo
 * keeps the first entry pinned and orders the rest by descending ID. Filter then builds
 * m_FilterInfo from search text or a label filter, Sorting reorders it, and InitItem binds rows to
 * it by index. Every step lifts the entry at index 0 out and puts it back, so it stays first in
 * both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 음악 리스트, 껍데기만 들어 있는 리스트
/// </summary>
public class MusicListWrap : CustomWrap
{
	/// <summary>
	/// The whole list for the current mode and sections. It is null until the first SetItemInfo,
	/// and InitItem does nothing with a row while it is null.
	/// </summary>
	protected List<MusicInfo>		m_ItemInfo;
	/// <summary>
	/// The rows actually shown. Filter rebuilds it from m_ItemInfo and Sorting reorders it, with
	/// the pinned head entry always kept at index 0.
	/// </summary>
	protected List<MusicInfo>		m_FilterInfo = new List<MusicInfo>();
	/// <summary>
	/// NONE makes Sorting() leave the order alone. SetItemInfo resets it, so a freshly loaded list
	/// shows in ID order until a sort header is chosen.
	/// </summary>
	protected MusicSortType			m_SortingType = MusicSortType.NONE;
	/// <summary>
	/// Held upper-cased. When it is non-empty, Filter uses it and ignores m_Filter.
	/// </summary>
	private string					m_FilterStr = string.Empty;
	private MusicFilter				m_Filter = MusicFilter.ALL;
	
	/// <summary>
	/// Clicking the same sort type again flips this flag. What "descending" means depends on the
	/// sort key: see the comparators in Sorting.
	/// </summary>
	private bool					m_isDescending;
	private ModeSetting				m_Setting;

	public UISprite					SortingArrow;
	private CustomSpringPanel		m_Spring;

	private LevelSection			m_level;
	private MusicBPMSection			m_bpm;

	protected override void Awake()
	{
		base.Awake();
		// This may find nothing, so every use of m_Spring checks for null.
		m_Spring = FindObjectOfType<CustomSpringPanel>();
	}

	protected override void Start()
	{
		base.Start ();
		// MusicListUpdate reads the selected mode through m_Setting, so the list cannot be built
		// before this lookup.
		m_Setting = FindObjectOfType( typeof( ModeSetting ) ) as ModeSetting;

		m_level = m_Setting.m_TempLevelSection;
		m_bpm = m_Setting.m_TempBPMSection;
		MusicListUpdate( m_level, m_bpm );

		SortingArrow.alpha = 0f;
	}

	/// <summary>
	/// Unity runs OnEnable before Start on the first activation, so m_Setting is still null then
	/// and Start builds the list. Later re-enables reload the current sections from ModeSetting.
	/// </summary>
	protected virtual void OnEnable()
	{
		SortingArrow.alpha = 0f;
		if( m_Setting != null )
		{
			m_level = m_Setting.m_TempLevelSection;
			m_bpm = m_Setting.m_TempBPMSection;
			MusicListUpdate( m_level, m_bpm );
		}
	}

	/// <summary>
	/// Rebuilds the list with the last stored sections. It does nothing until Start has found
	/// ModeSetting.
	/// </summary>
	public void UpdateList()
	{
		if( m_Setting != null )
			MusicListUpdate( m_level, m_bpm );
	}

	/// <summary>
	/// Passes every song of the mode through with no level or BPM filtering, and leaves m_level and
	/// m_bpm unchanged.
	/// </summary>
	public virtual void MusicListUpdate()
	{
		if( m_Spring != null )
			m_Spring.Reset();

		MusicInfo[] tempArray = SoundManager.MusicInfoTable.GetMusicInfo( m_Setting.TempSelectMode );
		List<MusicInfo> tempList = new List<MusicInfo>();

		for( int i = 0; i < tempArray.Length; i++ )
		{
			tempList.Add( tempArray[i] );
		}

		SetItemInfo( tempList );
	}

	/// <summary>
	/// Stores the sections so UpdateList can repeat them, then keeps each entry that passes both
	/// the level switch and the BPM switch. A continue in either switch drops the entry.
	/// </summary>
	public virtual void MusicListUpdate( LevelSection _level, MusicBPMSection _bpm )
	{
		m_level = _level;
		m_bpm = _bpm;

		if( m_Spring != null )
			m_Spring.Reset();

		MusicInfo[] tempArray = SoundManager.MusicInfoTable.GetMusicInfo( m_Setting.TempSelectMode );
		List<MusicInfo> tempList = new List<MusicInfo>();

		for( int i = 0; i < tempArray.Length; i++ )
		{
			// An entry whose Level and BPM are both 0 is kept whatever sections are chosen.
			if( tempArray[i].Level == 0 && tempArray[i].BPM == 0 )
			{
				tempList.Add( tempArray[i] );
				continue;
			}

			// NONE and RANDOM keep every level.
			switch( _level )
			{
			case LevelSection.NONE:
			case LevelSection.RANDOM:
				break;
			case LevelSection.Level1:
			case LevelSection.Level2:
			case LevelSection.Level3:
			case LevelSection.Level4:
			case LevelSection.Level5:
			case LevelSection.Level6:
			case LevelSection.Level7:
			case LevelSection.Level8:
			case LevelSection.Level9:
			case LevelSection.Level10:
				// Compares the song's Level with the numeric value of the enum member, so this
				// case depends on Level1 to Level10 having the values 1 to 10.
				if( tempArray[i].Level != (int)_level )
					continue;
				break;
				// 묶음 단위 필터 추가
			case LevelSection.Level3_4:
				if( tempArray[i].Level != 3 && tempArray[i].Level != 4)
					continue;
				break;
			case LevelSection.Level5_6:
				if( tempArray[i].Level != 5 && tempArray[i].Level != 6)
					continue;
				break;
			case LevelSection.Level7_8:
				if( tempArray[i].Level != 7 && tempArray[i].Level != 8)
					continue;
				break;
			case LevelSection.Level9_10:
				if( tempArray[i].Level != 9 && tempArray[i].Level != 10)
					continue;
				break;
			}

			// Each BPM range includes its lower bound and excludes its upper bound. A song at BPM
			// 110 fails BPM90_110 and passes BPM110_130. BPM200_ has no upper bound.
			switch( _bpm )
			{
			case MusicBPMSection.NONE:
			case MusicBPMSection.RANDOM:
				break;
			case MusicBPMSection.BPM60_90:
				if( tempArray[i].BPM < 60 || tempArray[i].BPM >= 90)
					continue;
				break;
			case MusicBPMSection.BPM90_110:
				if( tempArray[i].BPM < 90 || tempArray[i].BPM >= 110 )
					continue;
				break;
			case MusicBPMSection.BPM110_130:
				if( tempArray[i].BPM < 110 || tempArray[i].BPM >= 130 )
					continue;
				break;
			case MusicBPMSection.BPM130_150:
				if( tempArray[i].BPM < 130 || tempArray[i].BPM >= 150 )
					continue;
				break;
			case MusicBPMSection.BPM150_170:
				if( tempArray[i].BPM < 150 || tempArray[i].BPM >= 170 )
					continue;
				break;
			case MusicBPMSection.BPM170_200:
				if( tempArray[i].BPM < 170 || tempArray[i].BPM >= 200 )
					continue;
				break;
			case MusicBPMSection.BPM200_:
				if( tempArray[i].BPM < 200 )
					continue;
				break;
			}

			tempList.Add( tempArray[i] );
		}

		SetItemInfo( tempList );
	}

	protected override void InitItem( GameObject go, int wrapIndex, int realIndex )
	{
		// Because minIndex is negative, realIndex runs from 0 down as the list scrolls, and Abs
		// turns it into a list index. For example, realIndex -3 shows m_FilterInfo[3]. Rows past
		// the end of the list are switched off.
		int tempIndex = Mathf.Abs( realIndex );

		go.name = tempIndex.ToString();
		if( m_ItemInfo == null )
			return;
		if( m_FilterInfo.Count > tempIndex )
			go.GetComponent<MusicItemContainer>().SetInfo( m_FilterInfo[tempIndex] );
		else
			go.GetComponent<MusicItemContainer>().SetOff();
	}

	/// <summary>
	/// Stores the caller's list itself and reorders it in place. The list needs at least one entry,
	/// because index 0 is read at once. Filter and Reset then redraw the rows.
	/// </summary>
	public void SetItemInfo( List<MusicInfo> _infoArray )
	{
		m_SortingType = MusicSortType.NONE;

		m_ItemInfo = _infoArray;
		MusicInfo tempInfo = new MusicInfo();

		// 시리얼 라벨의 정렬을 해제하는 곳
		tempInfo = m_ItemInfo[0];
		// Remove takes out the first equal element, which is this head entry, so the ID sort below
		// never moves it.
		m_ItemInfo.Remove(tempInfo);
		// Orders by descending ID: IDs 3, 9, 5 become 9, 5, 3.
		m_ItemInfo.Sort( (x, y) => y.ID.CompareTo(x.ID));
		m_ItemInfo.Insert(0, tempInfo);




		Filter();
		Reset();
	}

	public void SetFilter( string _filterStr )
	{
		// The search ignores case, because both the text and the titles and singers are
		// upper-cased. Sorting must follow Filter, since Filter rebuilds the rows in m_ItemInfo
		// order and loses the current sort.
		m_FilterStr = _filterStr.ToUpper();
		m_Filter = MusicFilter.NONE;
		Filter();
		Sorting();

		Reset();
	}

	public void SetFilter( MusicFilter _filter )
	{
		// A label filter clears any search text, so Filter takes the label branch.
		m_FilterStr = string.Empty;
		m_Filter = _filter;
		Filter();
		Sorting();

		Reset();
	}

	private void Filter()
	{
		// Taking the head out keeps it from being matched against the search or label, and
		// reinserting it at index 0 of both lists keeps it always shown.
		MusicInfo tempInfo = m_ItemInfo[0];
		m_ItemInfo.Remove( tempInfo );

		m_FilterInfo.Clear();
		if( m_FilterStr != string.Empty )
		{
			for( int i = 0; i < m_ItemInfo.Count; i++ )
			{
				// A title match is checked before a singer match, so a song matching both is added
				// only once.
				if( m_ItemInfo[i].BaseInfo.Title.ToUpper().Contains( m_FilterStr ) )
					m_FilterInfo.Add( m_ItemInfo[i] );
				else if( m_ItemInfo[i].BaseInfo.Singer.ToUpper().Contains( m_FilterStr ) )
					m_FilterInfo.Add( m_ItemInfo[i] );
			}
		}
		else
		{
			switch( m_Filter )
			{
			case     MusicFilter.NEW:
				for( int i = 0; i < m_ItemInfo.Count; i++ )
				{
					if( m_ItemInfo[i].Label == "NEW" )
						m_FilterInfo.Add( m_ItemInfo[i] );
				}
				break;

			case	 MusicFilter.HOT:
				for( int i = 0; i < m_ItemInfo.Count; i++ )
				{
					if( m_ItemInfo[i].Label == "HOT" )
						m_FilterInfo.Add( m_ItemInfo[i] );
				}
				break;

			case     MusicFilter.NONE:
			case     MusicFilter.ALL:
				for( int i = 0; i < m_ItemInfo.Count; i++ )
				{
					m_FilterInfo.Add( m_ItemInfo[i] );
				}
				break;

			// Any other filter value leaves only the head entry.
			default:
				break;
			}
		}

		m_ItemInfo.Insert( 0, tempInfo );
		m_FilterInfo.Insert( 0, tempInfo );

		// With 8 rows, minIndex is -7, so realIndex spans 0 to -7. Scrolling is enabled only from
		// 6 rows upward.
		minIndex = -m_FilterInfo.Count + 1;
		if( m_FilterInfo.Count >= 6 )
		{
			if( mScroll != null )
				mScroll.enabled = true;
		}
		else
		{
			if( mScroll != null )
				mScroll.enabled = false;
		}
	}

	/// <summary>
	/// Choosing the current type again flips the direction. A new type starts at descending and
	/// moves the arrow over its column. The head entry is lifted out around the sort, and
	/// DataUpdate refreshes the visible rows.
	/// </summary>
	public void Sorting( MusicSortType _type )
	{
		if( m_SortingType == _type )
		{
			SortingArrow.alpha = 1f;
			m_isDescending = !m_isDescending;
			if( m_isDescending )
			{
				SortingArrow.spriteName = "wsetting_music_category_down";
			}
			else
			{
				SortingArrow.spriteName = "wsetting_music_category_up";
			}
		}
		else
		{
			SortingArrow.alpha = 1f;
			m_SortingType = _type;
			m_isDescending = true;
			SortingArrow.spriteName = "wsetting_music_category_down";
			SetSortingArrowPosition();
		}

		MusicInfo tempInfo = m_FilterInfo[0];
		m_FilterInfo.Remove( tempInfo );

		switch( m_SortingType )
		{
		case MusicSortType.LABEL:
		{
			// Descending puts larger labels and records first. For TITLE and SINGER, descending
			// uses x before y, which is A to Z order. For TIME, BPM and LEVEL, descending puts
			// larger values first, so BPM 120 and 180 become 180, 120. List.Sort is not stable, so
			// equal keys may change places.
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == false ? x.Label.CompareTo(y.Label) : y.Label.CompareTo(x.Label) );   });
			break;
		}
		case MusicSortType.TITLE:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? x.Title.CompareTo(y.Title) : y.Title.CompareTo(x.Title) );   });
			break;
		}
		case MusicSortType.SINGER:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? x.Singer.CompareTo(y.Singer) : y.Singer.CompareTo(x.Singer) );   });
			break;
		}
		case MusicSortType.TIME:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.Time.CompareTo(x.Time) : x.Time.CompareTo(y.Time) );   });
			break;
		}
		case MusicSortType.BPM:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.BPM.CompareTo(x.BPM) : x.BPM.CompareTo(y.BPM) );   });
			break;
		}
		case MusicSortType.LEVEL:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.Level.CompareTo(x.Level) : x.Level.CompareTo(y.Level) );   });
			break;
		}
		case MusicSortType.RECORD:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == false ? x.Record.CompareTo(y.Record) : y.Record.CompareTo(x.Record) );   });
			break;
		}
		}

		m_FilterInfo.Insert( 0, tempInfo );

		DataUpdate();
	}

	protected virtual void SetSortingArrowPosition()
	{
		// Moves the arrow to a fixed spot for the current type's column. NONE leaves it where it
		// is.
		switch( m_SortingType )
		{
		case MusicSortType.LABEL:
			SortingArrow.transform.localPosition = new Vector3(-446f, 216f, 0f);
			break;
		case MusicSortType.TITLE:
			SortingArrow.transform.localPosition = new Vector3(-235f, 216f, 0f);
			break;
		case MusicSortType.SINGER:
			SortingArrow.transform.localPosition = new Vector3(32f, 216f, 0f);
			break;
		case MusicSortType.TIME:
			SortingArrow.transform.localPosition = new Vector3(233f, 216f, 0f);
			break;
		case MusicSortType.BPM:
			SortingArrow.transform.localPosition = new Vector3(354f, 216f, 0f);
			break;
		case MusicSortType.LEVEL:
			SortingArrow.transform.localPosition = new Vector3(470f, 216f, 0f);
			break;
		case MusicSortType.RECORD:
			SortingArrow.transform.localPosition = new Vector3(280f, 216f, 0f);
			break;
		}
	}

	/// <summary>
	/// 현재 리스트를 다시 정렬합니다.
	/// </summary>
	public void Sorting()
	{
		// Unlike the overload, this guards against an empty list, leaves the direction and arrow
		// alone, and does not call DataUpdate; both SetFilter methods call Reset afterwards.
		MusicInfo tempInfo = new MusicInfo();
		bool hasValue = false;

		if( m_FilterInfo.Count != 0 )
		{
			tempInfo = m_FilterInfo[0];
			m_FilterInfo.Remove( tempInfo );
			hasValue = true;
		}
		

		switch( m_SortingType )
		{
		case MusicSortType.LABEL:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == false ? x.Label.CompareTo(y.Label) : y.Label.CompareTo(x.Label) );   });
			break;
		}
		case MusicSortType.TITLE:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? x.Title.CompareTo(y.Title) : y.Title.CompareTo(x.Title) );   });
			break;
		}
		case MusicSortType.SINGER:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? x.Singer.CompareTo(y.Singer) : y.Singer.CompareTo(x.Singer) );   });
			break;
		}
		case MusicSortType.TIME:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.Time.CompareTo(x.Time) : x.Time.CompareTo(y.Time) );   });
			break;
		}
		case MusicSortType.BPM:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.BPM.CompareTo(x.BPM) : x.BPM.CompareTo(y.BPM) );   });
			break;
		}
		case MusicSortType.LEVEL:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == true ? y.Level.CompareTo(x.Level) : x.Level.CompareTo(y.Level) );   });
			break;
		}
		case MusicSortType.RECORD:
		{
			m_FilterInfo.Sort( (x,y) =>				{   return ( m_isDescending == false ? x.Record.CompareTo(y.Record) : y.Record.CompareTo(x.Record) );   });
			break;
		}
		}


		if( hasValue )
		{
			m_FilterInfo.Insert( 0, tempInfo );
		}
	}

	/// <summary>
	/// Turning the state on hides the arrow for TIME and BPM sorts. Turning it off shows it for
	/// TIME and BPM and hides it for RECORD. Other sort types keep their alpha. Both branches
	/// redraw with Reset.
	/// </summary>
	public void SetEnableRecordLabel( bool enable )
	{
		if( enable == true ) // On
		{
			switch( m_SortingType )
			{
			case MusicSortType.TIME:
			case MusicSortType.BPM:
				SortingArrow.alpha = 0f;
				break;
			}
			Reset();
		}
		else // Off
		{
			switch( m_SortingType )
			{
			case MusicSortType.TIME:
			case MusicSortType.BPM:
				SortingArrow.alpha = 1f;
				break;
			case MusicSortType.RECORD:
				SortingArrow.alpha = 0f;
				break;
			}

			Reset();
		}
	}
}
