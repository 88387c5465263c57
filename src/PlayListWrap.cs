/// <summary>
/// Drives a recycled, scrolling list of MusicInfo rows for the play list window. SetItemInfo stores
/// the full list, and each filter or data change runs Filter, which rebuilds m_FilterInfo from
/// m_ItemInfo, then Sorting, then a row refresh. InitItem fills each recycled row from m_FilterInfo
/// by index. Column buttons call Sorting(type), which sets the direction and moves SortingArrow.
/// MoveUp and MoveDown reorder the focused song by swapping PlayListID values with a neighbour,
/// scrolling the panel when it leaves the visible range; selection, focus and the running
/// PlayListIndex counter live on the shared PlayListWindow.
/// </summary>
public class PlayListWrap : CustomWrap
{
    /// <summary>
    /// MoveDown treats the rows from the top visible row through that row plus this value as on
    /// screen.
    /// </summary>
    private const int MOVABLE_ITEM_COUNT = 4;
    /// <summary>
    /// Lists with this many rows or fewer never scroll in MoveUp and MoveDown; ResetMovePostion
    /// also divides the scroll distance by it to count wrap passes.
    /// </summary>
    private const int FIXED_ITEM_COUNT = 5;
    /// <summary>
    /// Hidden in Start and shown by the first Sorting(type) call; its sprite shows the current
    /// direction.
    /// </summary>
    public UISprite SortingArrow;

    /// <summary>
    /// Upper-cased text filter; when it is not empty it overrides m_Filter inside Filter.
    /// </summary>
    private string m_FilterStr = string.Empty;
    private MusicFilter m_Filter = MusicFilter.ALL;
    private MusicSortType m_SortingType = MusicSortType.NONE;
    private bool m_isDescending;
    /// <summary>
    /// Full list passed to SetItemInfo, held by reference, so sorting and selection changes act on
    /// the caller's list. It is null until SetItemInfo runs, and Filter dereferences it without a
    /// check.
    /// </summary>
    private System.Collections.Generic.List<MusicInfo> m_ItemInfo;
    /// <summary>
    /// Rows actually shown, in display order; InitItem and the move and delete methods all index
    /// into this list.
    /// </summary>
    private System.Collections.Generic.List<MusicInfo> m_FilterInfo = new System.Collections.Generic.List<MusicInfo>();
    private PlayListWindow m_PlayList;
    private CustomSpringPanel m_Spring;

    public System.Collections.Generic.List<MusicInfo> MusicInfoList
    {
        get { return m_ItemInfo; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Both lookups search the whole scene once; m_PlayList is used without null checks in
        // Filter, SelectAll and the move methods, while m_Spring is optional.
        m_PlayList = UnityEngine.Object.FindObjectOfType<PlayListWindow>();
        m_Spring = UnityEngine.Object.FindObjectOfType<CustomSpringPanel>();
    }

    protected override void Start()
    {
        base.Start();
        // Keeps the arrow invisible until a column is chosen.
        SortingArrow.alpha = 0;
    }

    protected override void InitItem(UnityEngine.GameObject go, int wrapIndex, int realIndex)
    {
        // Filter sets minIndex to -(Count - 1), so the absolute value is the row in m_FilterInfo;
        // for example, realIndex -3 shows m_FilterInfo[3].
        int _index = UnityEngine.Mathf.Abs(realIndex);
        go.name = _index.ToString();

        // Before SetItemInfo, rows get only their name and keep whatever they showed.
        if (m_ItemInfo == null)
            return;

        // Rows past the end of the filtered list are switched off; with 3 matches, the fourth row
        // and beyond call SetOff.
        if (m_FilterInfo.Count >
            _index)
        {
            go.GetComponent<MusicItemContainer>().SetInfo(m_FilterInfo[_index]);
        }
        else
        {
            go.GetComponent<MusicItemContainer>().SetOff();
        }
    }

    public void SelectAll(bool isSelect)
    {
        // Numbering restarts at 1, so selecting all of 4 visible songs gives them PlayListID 1 to
        // 4 in display order and leaves PlayListIndex at 4. Only rows in m_FilterInfo change;
        // songs hidden by the filter keep their state.
        m_PlayList.PlayListIndex = 0;
        if (isSelect)
        {
            for (int i = 0; i < m_FilterInfo.Count; i++)
            {
                m_FilterInfo[i].IsSelectedMusic = true;
                m_FilterInfo[i].PlayListID = ++m_PlayList.PlayListIndex;
            }
        }
        else
        {
            for (int i = 0; i < m_FilterInfo.Count; i++)
            {
                m_FilterInfo[i].IsSelectedMusic = false;
                m_FilterInfo[i].PlayListID = 0;
            }
        }
        Reset();
    }

    public void SetItemInfo(System.Collections.Generic.List<MusicInfo> _infoArray)
    {
        // Drops any column sort, so Sorting() later falls back to ID, highest first.
        m_SortingType = MusicSortType.NONE;
        //정렬
        m_ItemInfo = _infoArray;
        // Sorts the caller's list in place by PlayListID, lowest first, so songs with ID 0 come
        // before numbered ones. m_FilterInfo is not rebuilt here, so UpdateItemList or SetFilter
        // must follow.
        m_ItemInfo.Sort(
            (MusicInfo x, MusicInfo y) =>
            {
                return x.PlayListID.CompareTo(y.PlayListID);
            }
        );
    }

    public void SetFilter(string _filterStr)
    {
        // Titles and singers are upper-cased too, which makes the match case-insensitive; "abc"
        // finds the title "ABC Song".
        m_FilterStr = _filterStr.ToUpper();
        m_Filter = MusicFilter.NONE;
        // The order matters: Filter rebuilds m_FilterInfo, Sorting orders it, and only then are
        // rows refreshed.
        Filter();
        Sorting();
        Reset();
    }

    public void SetFilter(MusicFilter _filter)
    {
        if (m_Spring != null)
        {
            // Only the label filter resets the spring panel before the list changes.
            m_Spring.Reset();
        }

        // Clearing the text is what lets the label filter apply, since any text wins in Filter.
        m_FilterStr = string.Empty;
        m_Filter = _filter;
        Filter();
        Sorting();
        Reset();
    }

    public void UpdateItemList()
    {
        // Reapplies the current filter and sort to m_ItemInfo, for example after selections
        // change.
        Filter();
        Sorting();
        Reset();
    }

    private void Filter()
    {
        m_FilterInfo.Clear();
        //텍스트로 필터링
        if (m_FilterStr != string.Empty)
        {
            for (int i = 0; i < m_ItemInfo.Count; i++)
            {
                // The else-if adds a song once even when both its title and its singer match.
                if (m_ItemInfo[i].BaseInfo.Title.ToUpper().Contains(m_FilterStr))
                {
                    m_FilterInfo.Add(m_ItemInfo[i]);
                }
                else if (m_ItemInfo[i].BaseInfo.Singer.ToUpper().Contains(m_FilterStr))
                {
                    m_FilterInfo.Add(m_ItemInfo[i]);
                }
            }
        }
        else
        {
            //라벨로 필터링
            switch (m_Filter)
            {
                case MusicFilter.NEW:
                    for (int i = 0; i < m_ItemInfo.Count; i++)
                    {
                        // An exact, case-sensitive comparison with the label string.
                        if (m_ItemInfo[i].Label == "NEW")
                        {
                            m_FilterInfo.Add(m_ItemInfo[i]);
                        }
                    }
                    break;
                case MusicFilter.ALL:
                case MusicFilter.NONE:
                    for (int i = 0; i < m_ItemInfo.Count; i++)
                    {
                        m_FilterInfo.Add(m_ItemInfo[i]);
                    }
                    break;
                case MusicFilter.SELECT:
                    {
                        for (int i = 0; i < m_ItemInfo.Count; i++)
                        {
                            // Keeps only checked songs, whatever their PlayListID.
                            if (m_ItemInfo[i].IsSelectedMusic)
                            {
                                m_FilterInfo.Add(m_ItemInfo[i]);
                            }
                        }
                    }
                    break;
            }
        }

        // Stays true only if every filtered song is selected; an empty result also passes true to
        // the window's check-all toggle.
        bool _ischecked = true;

        for (int i = 0; i < m_FilterInfo.Count; i++)
        {
            if (!m_FilterInfo[i].IsSelectedMusic)
            {
                _ischecked = false;
            }
        }

        m_PlayList.AllCheckMusicList(_ischecked);

        // This is the lowest real index the wrap may reach; for 10 rows it is -9, which matches
        // InitItem's absolute-value lookup.
        minIndex = -m_FilterInfo.Count + 1;

        // Dragging is enabled only from 6 rows up; with 5 or fewer rows the list stays still.
        if (m_FilterInfo.Count >= 6)
        {
            if (mScroll != null)
                mScroll.enabled = true;
        }
        else
        {
            if (mScroll != null)
                mScroll.enabled = false;
        }
    }

    /// <summary>
    /// Reapplies the stored column and direction without toggling them or touching the arrow.
    /// List.Sort is not stable, so rows with equal keys may change places between calls.
    /// </summary>
    public void Sorting()
    {
        switch (m_SortingType)
        {
            case MusicSortType.LABEL:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (!m_isDescending)
                                return x.Label.CompareTo(y.Label);
                            else
                                return y.Label.CompareTo(x.Label);
                        }
                    );
                }
                break;

            case MusicSortType.TITLE:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            // With m_isDescending true this compares x to y, which orders titles
                            // from A toward Z; SINGER uses the same operand order.
                            if (m_isDescending)
                                return (x.Title.CompareTo(y.Title));
                            else
                                return (y.Title.CompareTo(x.Title));
                        }
                    );
                }
                break;

            case MusicSortType.SINGER:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (x.Singer.CompareTo(y.Singer));
                            else
                                return (y.Singer.CompareTo(x.Singer));
                        }
                    );
                }
                break;

            case MusicSortType.TIME:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.Time.CompareTo(x.Time));
                            else
                                return (x.Time.CompareTo(y.Time));
                        }
                    );
                }
                break;

            case MusicSortType.BPM:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.BPM.CompareTo(x.BPM));
                            else
                                return (x.BPM.CompareTo(y.BPM));
                        }
                    );
                }
                break;

            case MusicSortType.SELECT:
                {
                    // In this overload the SELECT column sorts by ID, while Sorting(type) sorts it
                    // by SortingID.
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.ID.CompareTo(x.ID));
                            else
                                return (x.ID.CompareTo(y.ID));
                        }
                    );
                }
                break;

            case MusicSortType.NONE:
                {
                    m_FilterInfo.Sort(
                         (MusicInfo x, MusicInfo y) =>
                         {
                             // With no column chosen, songs are ordered by ID, highest first.
                             return (y.ID.CompareTo(x.ID));
                         }
                     );
                }
                break;
        }

        // Under the selected-songs filter, play order wins: whatever column sort ran, rows end up
        // by PlayListID ascending, which is what makes MoveUp and MoveDown visibly move a row.
        if (m_Filter == MusicFilter.SELECT)
        {
            m_FilterInfo.Sort(
                (MusicInfo x, MusicInfo y) =>
                {
                    return x.PlayListID.CompareTo(y.PlayListID);
                }
            );
        }
    }

    public void Sorting(MusicSortType _type)
    {
        // A click on the active column flips the direction, and a new column starts descending and
        // moves the arrow. For example, clicking BPM, BPM, then TIME gives descending BPM,
        // ascending BPM, then descending TIME.
        SortingArrow.alpha = 1;

        if (m_SortingType == _type)
        {
            m_isDescending = !m_isDescending;

            if (m_isDescending)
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
            m_SortingType = _type;
            //처음 누른거면 내림
            m_isDescending = true;
            SortingArrow.spriteName = "wsetting_music_category_down";
            SetSortingArrowPosition();
        }

        // NONE has no case here, so passing it leaves the order unchanged. The selected-songs
        // PlayListID reorder from Sorting() is not applied, and rows refresh through DataUpdate
        // rather than Reset.
        switch (m_SortingType)
        {
            case MusicSortType.LABEL:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (!m_isDescending)
                                return x.Label.CompareTo(y.Label);
                            else
                                return y.Label.CompareTo(x.Label);
                        }
                    );
                }
                break;

            case MusicSortType.TITLE:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (x.Title.CompareTo(y.Title));
                            else
                                return (y.Title.CompareTo(x.Title));
                        }
                    );
                }
                break;

            case MusicSortType.SINGER:
                {
                    m_FilterInfo.Sort(
                         (MusicInfo x, MusicInfo y) =>
                         {
                             if (m_isDescending)
                                 return (x.Singer.CompareTo(y.Singer));
                             else
                                 return (y.Singer.CompareTo(x.Singer));
                         }
                     );
                }
                break;

            case MusicSortType.TIME:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.Time.CompareTo(x.Time));
                            else
                                return (x.Time.CompareTo(y.Time));
                        }
                    );
                }
                break;

            case MusicSortType.BPM:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.BPM.CompareTo(x.BPM));
                            else
                                return (x.BPM.CompareTo(y.BPM));
                        }
                    );
                }
                break;

            case MusicSortType.SELECT:
                {
                    m_FilterInfo.Sort(
                        (MusicInfo x, MusicInfo y) =>
                        {
                            if (m_isDescending)
                                return (y.SortingID.CompareTo(x.SortingID));
                            else
                                return (x.SortingID.CompareTo(y.SortingID));
                        }
                    );
                }
                break;
        }

        DataUpdate();
    }

    private void SetSortingArrowPosition()
    {
        // Each sort type has its own fixed local x, while y and z are shared; types without a case
        // leave the arrow where it was.
        switch (m_SortingType)
        {
            case MusicSortType.LABEL:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(-446, 216, 0);
                break;
            case MusicSortType.TITLE:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(-235, 216, 0);
                break;
            case MusicSortType.SINGER:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(32, 216, 0);
                break;
            case MusicSortType.TIME:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(233, 216, 0);
                break;
            case MusicSortType.BPM:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(354, 216, 0);
                break;
            case MusicSortType.SELECT:
                SortingArrow.transform.localPosition = new UnityEngine.Vector3(470, 216, 0);
                break;
        }
    }
    /// <summary>
    /// 리스트를 위로 올립니다.
    /// </summary>
    public void MoveUp()
    {
        // Nothing happens unless the focused song is among the visible rows.
        if (!m_FilterInfo.Contains(m_PlayList.m_TempSelectMusic))
        {
            return;
        }

        int _currentIndex = m_PlayList.m_TempSelectMusic.PlayListID;
        int _listCount = m_FilterInfo.Count;
        bool _isApply = false;

        int _index = 0;

        // This is the index of the top visible row, taken from how far the panel has scrolled; a
        // panel y of 3 * itemSize gives 3.
        int _movePosition = UnityEngine.Mathf.RoundToInt(m_Panel.transform.localPosition.y / itemSize);

        for (int i = 0; i < _listCount; i++)
        {
            // The loop finds the first row whose PlayListID equals the focused song's and swaps
            // IDs with the row above. The row itself moves only when the following Sorting()
            // orders by PlayListID, and row 0 cannot move up.
            if (m_FilterInfo[i].PlayListID == _currentIndex && i > 0)
            {
                m_FilterInfo[i].PlayListID = m_FilterInfo[i - 1].PlayListID;
                m_FilterInfo[i - 1].PlayListID = _currentIndex;

                _isApply = true;

                // When the list can scroll and the new row is above the top visible one, _index
                // counts the rows to scroll back. With top row 3 and a song moving from row 3 to
                // row 2, it is 1.
                if (FIXED_ITEM_COUNT < _listCount && i - 1 < _movePosition)
                {
                    _index = _movePosition - (i - 1);
                }

                break;
            }
        }

        if (_isApply == false)
        {
            return;
        }

        // The list is re-sorted first so that the scroll and the redraw use the new order.
        Sorting();
        ResetMovePostion(false, _index);
    }
    /// <summary>
    /// 리스트를 아래로 내립니다.
    /// </summary>
    public void MoveDown()
    {
        if (!m_FilterInfo.Contains(m_PlayList.m_TempSelectMusic))
        {
            return;
        }

        int _currentIndex = m_PlayList.m_TempSelectMusic.PlayListID;
        int _listCount = m_FilterInfo.Count;
        bool _isApply = false;

        int _index = 0;

        int _movePosition = UnityEngine.Mathf.RoundToInt(m_Panel.transform.localPosition.y / itemSize);

        for (int i = 0; i < _listCount; i++)
        {
            // This mirrors MoveUp: IDs are swapped with the row below, and the last row cannot
            // move down.
            if (m_FilterInfo[i].PlayListID == _currentIndex && i < _listCount - 1)
            {
                m_FilterInfo[i].PlayListID = m_FilterInfo[i + 1].PlayListID;
                m_FilterInfo[i + 1].PlayListID = _currentIndex;
                _isApply = true;

                // With top row 0, a song moving from row 4 to row 5 passes 0 + 4 and gives _index
                // 1.
                if (FIXED_ITEM_COUNT < _listCount && i + 1 > _movePosition + MOVABLE_ITEM_COUNT)
                {
                    _index = i + 1 - (_movePosition + MOVABLE_ITEM_COUNT);
                }
                break;
            }
        }

        if (_isApply == false)
        {
            return;
        }

        Sorting();
        ResetMovePostion(true, _index);
    }
    /// <summary>
    /// 현재 선택된 곡을 지웁니다.
    /// </summary>
    public void DeleteCurrentMusic()
    {
        if (!m_FilterInfo.Contains(m_PlayList.m_TempSelectMusic))
        {
            return;
        }

        // The song is removed only from m_FilterInfo. It stays in m_ItemInfo, so the next Filter
        // brings it back unless the selected-songs filter is active.
        m_FilterInfo.Remove(m_PlayList.m_TempSelectMusic);
        m_PlayList.m_TempSelectMusic.IsSelectedMusic = false;
        m_PlayList.m_TempSelectMusic.PlayListID = 0;

        // Focus is cleared, so move and delete calls return at once until another song is focused.
        m_PlayList.m_TempSelectMusic = null;
        Sorting();
        // An index of 0 means no scrolling, only a redraw.
        ResetMovePostion(true, 0);
    }

    private void ResetMovePostion(bool isDown, int index)
    {
        // The panel moves by index rows while clipOffset shifts the opposite way, so the clipped
        // area stays put on screen as the content slides; isDown raises the panel to show lower
        // rows.
        if (index != 0)
        {
            int _position = itemSize * index;
            m_Panel.clipOffset = new UnityEngine.Vector2(m_Panel.clipOffset.x, m_Panel.clipOffset.y + (isDown ? -_position : _position));
            m_Panel.transform.localPosition = new UnityEngine.Vector3(m_Panel.transform.localPosition.x
                , m_Panel.transform.localPosition.y + (isDown ? _position : -_position), m_Panel.transform.localPosition.z);
            int _count = 0;
            // The loop always runs at least once and then once per full five rows; index 1 gives
            // one pass, and index 12 gives two.
            int _limitCount = index / FIXED_ITEM_COUNT;

            do
            {
                WrapContent();
                DataUpdate();
                ++_count;
            } while (_count < _limitCount);
        }
        else
        {
            DataUpdate();
        }
    }
}
