/*
 * Loads stage and waiting-room prefabs from asset bundles through AssetBundleLoader, behind a
 * singleton created on first use. Awake copies stage IDs and the active waiting rooms from
 * TableManager, and stores the default room under key 0. LoadStage and LoadWaitingroom take a
 * loader ID and request a bundle. They finish in the LoadObj or LoadObjWaitingRoom callback, which
 * places the object as m_Obj and sets m_isDone. A waiting-room switch parks the current room in
 * the m_Old fields until the new one arrives. The callback then unloads the old room and gathers
 * VIP slot transforms by child name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;


public class StageLoader : MonoBehaviour
{
    private static StageLoader m_Inst;

    
    /// <summary>
    /// Set from the stage table in LoadStage; both unload methods replace it with a fresh empty
    /// instance.
    /// </summary>
    public STAGEINFO CurrentStageInfo = new STAGEINFO();
    /// <summary>
    /// Cleared when a load starts and set by the load callbacks once the object is placed.
    /// </summary>
    public bool m_isDone = false;

    public GameObject m_Obj;

    private int m_DefaultStage = -1;
    /// <summary>
    /// Nonzero from a load request until its callback resets it to 0, so the unload methods call
    /// SetUnload only for a request that has not reached its callback.
    /// </summary>
    private int m_LoadingID;
    private string m_LoadingPath;
    private ABInfo m_NowStage;//현재 스테이지의 ABInfo
    private uint m_DefaultPremium; //현재 기본 대기실의 ItemID
    private ABInfo m_NowWaitingRoom;//현재 대기실의 ABInfo
    /// <summary>
    /// -1 while no room object is shown; set in LoadObjWaitingRoom and reset to -1 whenever the
    /// object in m_Obj or m_OldObj is destroyed.
    /// </summary>
    private int currentWaitingRoomItemID = -1;
    private Animation[] m_VipSlotAnimations;
    private Dictionary<FIGURE, Transform[]> m_VipSlots;

    private List<int> m_IngameStageIDList = new List<int>();
    private Dictionary<int, STAGEINFO> m_StageTable;

    private List<uint> m_WaitingRoomIDList = new List<uint>();
    private Dictionary<uint, WR_INFO> m_ActiveWaitingroom = new Dictionary<uint, WR_INFO>();//무료,유료 상관없이 Exel에서 Active한 대기실들

    /// <summary>
    /// The m_Old fields hold the previous room's loader ID, path, object and bundle while the next
    /// room loads; UnloadingPreWaitingRoom releases and clears them.
    /// </summary>
    private int m_OldLoadingID;
    private string m_OldLoadingPath = string.Empty;
    private GameObject m_OldObj;
    private ABInfo m_OldWaitingRoom;
    /// <summary>
    /// Requested room ID, copied into currentWaitingRoomItemID only when its load callback runs.
    /// </summary>
    private uint m_nextWaitingRoomID;


    public int CurrentWaitingRoomItemID
    {
        get
        {
            return currentWaitingRoomItemID;
        }
    }

    public string VIPName()
    {

        return "VIP_Cookie";
    }


    public Transform[] GetVIPSlots(FIGURE figure)
    {
        return m_VipSlots[figure];
    }

    public Animation[] VIPSlotAnimation
    {
        get
        {
            // Lazily creates a six-slot array; each waiting-room load replaces it with a new one
            // filled from the room's Animation components.
            if (m_VipSlotAnimations == null)
            {
                m_VipSlotAnimations = new Animation[6];
            }

            return m_VipSlotAnimations;
        }
    }

    /// <summary>
    /// 싱글턴 인스턴스.
    /// </summary>
    public static StageLoader Inst
    {
        get
        {
            // Creating the component on a new GameObject runs Awake at once, so the tables are
            // read before Inst returns.
            if (m_Inst == null)
            {
                GameObject go = new GameObject("StageLoader");
                SceneManager.Inst.AddObject = go;
                m_Inst = go.AddComponent<StageLoader>();
            }

            return m_Inst;
        }
    }

	/// <summary>
    /// 인게임 스테이지 갯수
	/// </summary>
    public int IngameStageCount
	{
        get { return m_IngameStageIDList.Count; }
	}

    /// <summary>
    /// 대기실 갯수
    /// </summary>
    public int WaitingRoomCount
    {
        get { return m_ActiveWaitingroom.Count; }
    }

    void Awake()
    {
        m_StageTable = TableManager.Inst.m_StageTable;

        var enumerator = m_StageTable.Keys.GetEnumerator();
        // Stage order follows the dictionary's key enumeration; GetStageID(int) and GetStageIndex
        // index into this list.
        while (enumerator.MoveNext())
			m_IngameStageIDList.Add(enumerator.Current);
        
        var table = TableManager.Inst.m_WaittingRoomTable;
        var _enum = table.GetEnumerator();
        while (_enum.MoveNext())
        {
            // Active, non-default rooms with a nonzero ItemID are listed under their ItemID. The
            // default room is listed under key 0 whether active or not, and its real ItemID is
            // kept in m_DefaultPremium.
            if (_enum.Current.Value.IsActive && !_enum.Current.Value.IsDefault && _enum.Current.Value.ItemID != 0)
            {
                m_WaitingRoomIDList.Add(_enum.Current.Value.ItemID);
                m_ActiveWaitingroom[_enum.Current.Value.ItemID] = _enum.Current.Value;
            }

            if(_enum.Current.Value.IsDefault == true)
            {
                m_DefaultPremium = _enum.Current.Value.ItemID;
                m_ActiveWaitingroom[0] = _enum.Current.Value;
                m_WaitingRoomIDList.Add(0);
            }
        }
    }

    public WR_INFO GetWRInfo()
    {
        return GetWRInfo(m_DefaultPremium);
    }

    public WR_INFO GetWRInfo(uint _id)
    {
        // When the ID is missing, logs every entry and the ID; the indexer below still throws
        // KeyNotFoundException.
        if(m_ActiveWaitingroom.ContainsKey(_id) == false)
        {
            StringBuilder _sb = new StringBuilder();
            var table = m_ActiveWaitingroom;
            var _enum = table.GetEnumerator();
            while (_enum.MoveNext())
            {
                _sb.AppendFormat("{0},", _enum.Current.Value);
            }
            _sb.AppendFormat("None Value:{0}", _id);
            Debug.LogError(_sb.ToString());
        }

        return m_ActiveWaitingroom[_id];
    }

    public int GetRandomStage()
    {
        int index = 0;
        while (true)
        {
            // The int overload of Random.Range excludes its maximum, so with 5 stages the index is
            // drawn from 1 to 4. The draw repeats until the stage type is INGAME.
            index = UnityEngine.Random.Range(1, IngameStageCount);

            if (m_StageTable[m_IngameStageIDList[index]].StageType == StageType.INGAME)
                break;
        }
        return m_IngameStageIDList[index];
    }
    /// <summary>
    /// _count : Stage Table에 들어있는 스테이지의 순서
    /// </summary>
    /// <param name="_count"></param>
    /// <returns></returns>
    public int GetStageID(int _count)
    {
        return m_IngameStageIDList[_count];
    }

    public int GetStageID(StageType type)
	{
        // Returns the key of the first stage of the given type in dictionary order, or 0 when none
        // matches.
        var enumerator = m_StageTable.GetEnumerator();

		while(enumerator.MoveNext())
		{
            if (type == enumerator.Current.Value.StageType)
                return enumerator.Current.Key;
		}
		return 0;
	}

    public int GetStageIndex(int _id)
    {
        // Linear search of the stage ID list; returns 1 when the ID is not present.
        for (int i = 0; i < IngameStageCount; ++i)
        {
            if (m_IngameStageIDList[i] == _id)
                return i;
        }
        //처음 플레이 한 유저는 stageid저장이 안되어있기 떄문에 ingameID가 0이나온다
        return 1;
    }

    public bool CheckInvenVIPItem(uint _id)
    {
        if (ItemManager.Inventory.CheckPurchase(TABLE_TYPE.GENERAL, (int)_id))
            return true;

        return false;
    }


    /// <summary>
    /// _count : Waitting Room Table에 들어있는 Waitting Room 의 순서
    /// </summary>
    /// <param name="_count"></param>
    /// <returns></returns>
    public uint GetWaitingRoomID(int _count)
    {
        return m_WaitingRoomIDList[_count];
    }

    public int GetWaitingRoomIndex(int _id)
    {
        // Linear search of the room ID list; as with stages, a missing ID yields 1.
        for (int i = 0; i < WaitingRoomCount; ++i)
        {
            if (m_WaitingRoomIDList[i] == _id)
                return i;
        }
        return 1;
    }

    public Dictionary<int, STAGEINFO> GetStageInfo()
    {
        return m_StageTable;
    }

    public void LoadWaitingroom(uint _ID)
    {
        // The int is compared to the uint as long, so the initial -1 never matches and the first
        // request always loads.
        if(currentWaitingRoomItemID == _ID)
        {
            return;
        }
        UserInfo_Room room = FindObjectOfType<UserInfo_Room>();
        if(room != null)
        {
            room.ClearVIPSlot();
        }
       
        if (UIRestore.inst != null)
            UIRestore.inst.LockJoystick(false);

        if (Joystick.inst != null)
            Joystick.inst.Lock = false;

        m_isDone = false;

        // The current room state is saved before it is overwritten, so the callback can unload the
        // previous room only after the new one exists.
        m_OldLoadingID = m_LoadingID;
        m_OldLoadingPath = m_LoadingPath;
        m_OldObj = m_Obj;
        m_OldWaitingRoom = m_NowWaitingRoom;

        m_nextWaitingRoomID = _ID;

        m_LoadingID = AssetBundleLoader.Inst.ID;
        // Throws if _ID is not an active room, before any table rebuild happens.
        m_NowWaitingRoom = m_ActiveWaitingroom[_ID].ABInfo;
        m_LoadingPath = m_ActiveWaitingroom[_ID].ABInfo.Path;
        AssetBundleLoader.Inst.LoadAsset(m_NowWaitingRoom, m_LoadingID, LoadObjWaitingRoom);
        
        // The ID lists are rebuilt from the table with the same rules as Awake.
        m_WaitingRoomIDList.Clear();
        m_ActiveWaitingroom.Clear();

        var table = TableManager.Inst.m_WaittingRoomTable;
        var _enum = table.GetEnumerator();
        while (_enum.MoveNext())
        {
            if (_enum.Current.Value.IsActive && !_enum.Current.Value.IsDefault && _enum.Current.Value.ItemID != 0)
            {
                m_WaitingRoomIDList.Add(_enum.Current.Value.ItemID);
                m_ActiveWaitingroom[_enum.Current.Value.ItemID] = _enum.Current.Value;
            }

            if (_enum.Current.Value.IsDefault == true)
            {
                m_DefaultPremium = _enum.Current.Value.ItemID;
                m_ActiveWaitingroom[0] = _enum.Current.Value;
                m_WaitingRoomIDList.Add(0);
            }
        }
        // The ascending sort puts the default key 0 first. Awake does not sort, so indices from
        // GetWaitingRoomID can change after the first room load.
        m_WaitingRoomIDList.Sort();
    }


    /// <summary>
    /// 이전 대기실 관련정보 모두 Unload.
    /// </summary>
    void UnloadingPreWaitingRoom()
    {
        // A nonzero old loader ID means the previous request never reached its callback. SetUnload
        // is used for it, and clearing m_OldWaitingRoom skips the UnloadAsset step below.
        if (m_OldLoadingID != 0)
        {
            AssetBundleLoader.Inst.SetUnload(m_OldLoadingID, m_OldLoadingPath);
            m_OldWaitingRoom = null;
        }

        if (m_OldObj != null)
        {
            GameObject.Destroy(m_OldObj);
            m_OldObj = null;
            currentWaitingRoomItemID = -1;
        }

        if (m_OldWaitingRoom != null)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_OldWaitingRoom);
            m_OldWaitingRoom = null;
        }

        CurrentStageInfo = new STAGEINFO();
    }

    /// <summary>
    /// 이전 스테이지의 정보 모두 Unload. { AB, Prefab }.
    /// </summary>
    void UnloadingPreStage()
    {
        // Same order as for the waiting room, applied to the current stage fields. Setting
        // m_NowStage to null here skips the later UnloadAsset when the request was still pending.
        if (m_LoadingID != 0)
        {
            AssetBundleLoader.Inst.SetUnload(m_LoadingID, m_LoadingPath);
            m_NowStage = null;
        }

        if (m_Obj != null)
        {
            GameObject.Destroy(m_Obj);
            m_Obj = null;
            // m_Obj may be a waiting room, so the shown-room ID is reset too.
            currentWaitingRoomItemID = -1;
        }

        if (m_NowStage != null)
        {
            AssetBundleLoader.Inst.UnloadAsset(m_NowStage);
            m_NowStage = null;
        }

        CurrentStageInfo = new STAGEINFO();
    }

    public bool isSelectStage(int _id)
    {
        if (m_StageTable.ContainsKey(_id) && m_StageTable[_id].StageType == StageType.INGAME)
            return true;
        else
            return false;
    }

    public ABInfo LargeWaitingRoomIconABInfo(uint _ID)
    {
        return m_ActiveWaitingroom[_ID].Icon_ABInfo;
    }

    public ABInfo LargeIconABInfo(int _ID)
    {
        return m_StageTable[_ID].Icon_Large;
    }

    public ABInfo SmallIconABInfo(int _ID)
    {
        return m_StageTable[_ID].Icon_Small;
    }
   
    public void LoadStage(int _ID)
    {
        // ID 0 selects a random INGAME stage.
        if (_ID == 0)
        {
            DEBUG.Log("0번 아이디는 랜덤스테이지입니다.");
            _ID = GetRandomStage();
        }
        m_isDone = false;

        // Runs before a new loader ID is taken, because UnloadingPreStage reads the current
        // m_LoadingID.
        UnloadingPreStage();
        m_LoadingID = AssetBundleLoader.Inst.ID;
        CurrentStageInfo = m_StageTable[_ID];
        m_NowStage = CurrentStageInfo.ABInfo;
        AssetBundleLoader.Inst.LoadAsset(CurrentStageInfo.ABInfo, m_LoadingID, LoadObj);
    }
    public void DestroyStage()
    {
        UnloadingPreStage();
    }

    void LoadObjWaitingRoom(GameObject _obj, int _id)
    {
        // The old room is released only now that the new object exists, so a room stays on screen
        // during the load.
        UnloadingPreWaitingRoom();

        UserInfo_Room oldRoom = FindObjectOfType<UserInfo_Room>();
        if(oldRoom != null)
        {
            oldRoom.ClearVIPSlot();
        }
        currentWaitingRoomItemID = (int)m_nextWaitingRoomID; 
        // Zeroing the loader ID marks the request as finished, so later unloads destroy the object
        // instead of calling SetUnload.
        m_LoadingID = 0;
        m_LoadingPath = string.Empty;
        m_Obj = _obj;
        m_Obj.name = "GameStage";
        m_Obj.transform.position = Vector3.zero;
        m_Obj.transform.localScale = Vector3.one;
        RefreshShader(m_Obj);
        m_isDone = true;

        if (UIRestore.inst != null)
            UIRestore.inst.LockJoystick(false);

        if (Joystick.inst != null)
            Joystick.inst.Lock = false;

        m_VipSlots = new Dictionary<FIGURE, Transform[]>();
        m_VipSlotAnimations = new Animation[6];

        // For each of six figures and slots 1 to 6, finds children named "P" + slot + suffix. For
        // example, slot 1 of F2 is "P1_F2", stored at ts[0].
        Transform[] childs = m_Obj.GetComponentsInChildren<Transform>();
        FIGURE[] fs = new FIGURE[]{FIGURE.F2, FIGURE.F3, FIGURE.F4, FIGURE.M1, FIGURE.M3, FIGURE.M4};
        foreach(FIGURE f in fs)
        {
            Transform[] ts = new Transform[6];
            string suffix = string.Empty;
            switch(f)
            {
                case FIGURE.F2: suffix = "_F2"; break;
                case FIGURE.F3: suffix = "_F3"; break;
                case FIGURE.F4: suffix = "_F4"; break;
                case FIGURE.M1: suffix = "_M1"; break;
                case FIGURE.M3: suffix = "_M3"; break;
                case FIGURE.M4: suffix = "_M4"; break;
            }

            for(int i = 0; i < ts.Length; ++i)
            {
                foreach(Transform child in childs)
                {
                    if(transform.root == child)
                    {
                        continue;
                    }

                    if(child.name == "P" + (i + 1) + suffix)
                    {
                        ts[i] = child;
                        // Uses the nearest Animation on the slot or a parent and stops it. It is
                        // skipped when none exists or it sits on the root. Animations are indexed
                        // by slot only, so a later figure overwrites an earlier one for the same
                        // slot.
                        Animation anim = child.GetComponentInParent<Animation>();
                        if(anim == null || anim.transform == child.root)
                        {
                            continue;
                        }
                        m_VipSlotAnimations[i] = anim;

                        if (m_VipSlotAnimations[i] != null)
                            m_VipSlotAnimations[i].Stop();
                                                
                    }
                }
            }

            m_VipSlots[f] = ts;
        }
    }

    void LoadObj(GameObject _obj, int _id)
    {
        // Places a stage like a waiting room but without unloading an old room or scanning VIP
        // slots.
        m_LoadingID = 0;
        m_LoadingPath = string.Empty;
        m_Obj = _obj;
        m_Obj.name = "GameStage";
        m_Obj.transform.position = Vector3.zero;
        m_Obj.transform.localScale = Vector3.one;
        RefreshShader(m_Obj);
        m_isDone = true;

        if (Joystick.inst != null)
            Joystick.inst.Lock = false;

        if (UIRestore.inst != null)
            UIRestore.inst.LockJoystick(false);
    }

    /// <summary>
    /// 스테이지 프리팹의 모든 오브젝트들을 layer 설정.
    /// </summary>
    /// <param name="layer"></param>
    public void SetLayer(int layer)
    {
        if (m_Obj == null)
        {
            return;
        }

        // Passing true includes inactive children, so hidden objects also get the layer.
        Transform[] ts = m_Obj.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in ts)
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// 투명 모자쓰면 쉐이더 바꿔야됨
    /// </summary>
    /// <param name="go"></param>
    private void RefreshShader(GameObject go)
    {
        // For each non-null material, looks its shader up again by name with Shader.Find and
        // assigns the result when found. The sharedMaterials array is a copy, but its elements are
        // the shared materials themselves, so the change sticks.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int k = 0; k < renderers.Length; ++k)
        {
            Material[] mtrls = renderers[k].sharedMaterials;
            for (int i = 0; i < mtrls.Length; ++i)
            {
                if (mtrls[i] != null && mtrls[i].shader != null)
                {
                    string shaderName = mtrls[i].shader.name;
                    Shader shader = Shader.Find(shaderName);
                    if (shader != null)
                    {
                        renderers[k].sharedMaterials[i].shader = shader;
                    }
                }
            }
        }
    }
}
