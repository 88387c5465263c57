/*
 * Gathers static helpers used across scenes: UI depth and layer moves, outfit repair, comparison
 * and download planning, costume string encoding, game-mode sorting, shop checks and small
 * conversions. Most methods read global singletons such as PlayerInfo.Inst, ItemManager.Item and
 * SceneManager instead of keeping state; the only field of its own is the frame-to-seconds factor.
 * Equipping a character runs InputCharInfo, then CheckErrorFigure to swap out pieces that do not
 * fit the figure, then CheckEqual, then InputChar. InputChar asks CheckDownloadedAsset for missing
 * bundles and either equips directly or shows a placeholder and queues loads. Strings written by
 * CostumeConverter(FigureChar) are read back by CostumeConverter(string) and GetFigure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CustomFunction : MonoBehaviour
{
    /// <summary>
    /// Seconds per frame for FrameToSeconds: a count of "60" becomes 60 × 0.033333335, about 2.0
    /// seconds.
    /// </summary>
    private static float FrameToSec = 0.033333335f;

    /// <summary>
    /// Returns true for any info whose LimitedItemType is nonzero, and for the GENERAL table item
    /// with ID 61; everything else gives false. info is read first, so it must be non-null even
    /// when item alone would decide.
    /// </summary>
    public static bool CouponDisable(ItemTableClass item, ItemInfo info)
    {
        if (info.LimitedItemType != 0)
            return true;

        if (item.TableType == TABLE_TYPE.GENERAL && item.ID == 61)
            return true;

        return false;
    }

    /// <summary>
    /// Turns placeholder tokens back into symbols with case-sensitive replacements: "(And)",
    /// "(and)" and "(AND)" become "&amp;", "(SOI_L)" becomes "&lt;" and "(SOI_R)" becomes "&gt;".
    /// Other casings such as "(aNd)" stay as they are. Example: "A(and)B(SOI_L)C(SOI_R)" becomes
    /// "A&amp;B&lt;C&gt;". A null _str throws on the first Replace.
    /// </summary>
    public static string ChangeSpecial(string _str)
    {
        string ret;
        ret = _str.Replace("(And)", "&");
        ret = ret.Replace("(and)", "&");
        ret = ret.Replace("(AND)", "&");
        ret = ret.Replace("(SOI_L)", "<");
        ret = ret.Replace("(SOI_R)", ">");
        return ret;
    }

    /// <summary>
    /// UI의 Depth를 바꿔줌. _uiObj 아래의 모든 Widget, Panel에 대하여 _depth 만큼 값을 더해줌.
    /// </summary>
    /// <param name="_uiObj"> 하위의 Panel, Widget을 검색할 게임오브젝트 </param>
    /// <param name="_depth"> Depth에 더할 값 </param>
    /// <returns>_uiObj 하위의 Panel 중에 가장 큰 Depth값.</returns>
    public static int ChangeUIDepth(GameObject _uiObj, int _depth)
    {
        // GetComponentsInChildren without an argument includes _uiObj itself but skips inactive
        // objects, so panels and widgets under a disabled branch keep their old depth.
        UIPanel[] panels = _uiObj.GetComponentsInChildren<UIPanel>();
        UIWidget[] widgets = _uiObj.GetComponentsInChildren<UIWidget>();

        // The result starts at 0 and only panels feed it, so with no active panels, or with every
        // shifted panel depth at or below 0, the method returns 0. Example: panels at 3 and 7
        // shifted by 10 become 13 and 17, and 17 is returned; widget depths are shifted too but
        // never compared.
        int resultDepth = 0;

        for (int i = 0; i < panels.Length; ++i)
        {
            panels[i].depth += _depth;
            if (panels[i].depth > resultDepth)
                resultDepth = panels[i].depth;
        }

        for (int i = 0; i < widgets.Length; ++i)
            widgets[i].depth += _depth;


        return resultDepth;
    }

    /// <summary>
    /// Shader RenderQueue 바꿔줌
    /// </summary>
    /// <param name="_uiObj"> 하위의 ParticleSystem 검색할 게임오브젝트 </param>
    /// <param name="_depth"> Depth에 더할 값 </param>
    public static void ChangeRenderQueue(GameObject _uiObj, int _depth)
    {
        // Shifts the render queue of each active ParticleSystem under _uiObj, _uiObj included.
        // Renderer.material hands back a per-renderer material instance, so the shared material
        // asset is untouched and repeated calls add up: a queue of 3000 shifted by 5 twice ends at
        // 3010. Each particle object needs a Renderer, or GetComponent returns null and the line
        // throws.
        ParticleSystem[] particle = _uiObj.GetComponentsInChildren<ParticleSystem>();

        for(int i = 0; i < particle.Length; ++i)
        {
            particle[i].GetComponent<Renderer>().material.renderQueue += _depth;
        }
    }


    /// <summary>
    /// Builds a new icon bundle descriptor with no lookup: AssetName is _fileName, Version is fixed
    /// at 1 and Path is the constant prefix with _fileName appended directly.
    /// </summary>
    public static ABInfo GetIconABInfo(string _fileName)
    {
        ABInfo info = new ABInfo();
        info.AssetName = _fileName;
        info.Version = 1;

        info.Path = "/LoveBeatM/(os)/itemicon/" + _fileName;

        return info;
    }

    /// <summary>
    /// Reparents _taget under the root found by name, then resets local scale to one and sets local
    /// position to _pos. The reset has to come after the reparent, because assigning
    /// Transform.parent keeps the world transform and would leave the object scaled and placed as
    /// under its old parent. The matching layer is then pushed through the hierarchy.
    /// GameObject.Find only sees active objects, so the chosen root must be active or reading
    /// .transform throws.
    /// </summary>
    public static void MoveUpperUIRoot(Transform _taget, bool _isUpperUIRoot, Vector3 _pos)
    {
        if (_isUpperUIRoot)
        {
            _taget.parent = GameObject.Find("UpperUI Root").transform;
            _taget.localScale = Vector3.one;
            _taget.localPosition = _pos;
            ChangeLayer(_taget.gameObject, "UpperUI");
        }
        else
        {
            _taget.parent = GameObject.Find("UI Root").transform;
            _taget.localScale = Vector3.one;
            _taget.localPosition = _pos;
            ChangeLayer(_taget.gameObject, "NGUI");
        }
    }

    /// <summary>
    /// Same move, with the object placed at the new root's local origin.
    /// </summary>
    public static void MoveUpperUIRoot(Transform _taget, bool _isUpperUIRoot)
    {
        MoveUpperUIRoot(_taget, _isUpperUIRoot, Vector3.zero);
    }

    /// <summary>
    /// Maps the flag to a layer name, true to "UpperUI" and false to "NGUI", and defers to the
    /// string overload, so that overload's same-layer early exit applies.
    /// </summary>
    public static void ChangeLayer(GameObject go, bool _isUpperUIRoot)
    {
        ChangeLayer(go, _isUpperUIRoot == false ? "NGUI" : "UpperUI");
    }

    /// <summary>
    /// Picks a random song for the mode and sections, avoiding the song saved for the mode group
    /// when there is a choice. A single candidate is returned at once, even if it matches the saved
    /// ID. Classic and bubble groups read separate PlayerPrefs keys, and a missing key reads as 0.
    /// For any other group saveID stays -1, so the first draw is kept unless a candidate has ID -1.
    /// </summary>
    public static MusicInfo RandomMusic(GAMEMODE _mode, MusicBPMSection _BpmSection, LevelSection _LevelSection)
    {
        MusicInfo[] infoArray = SoundManager.MusicInfoTable.GetRandomInfo(_mode, _BpmSection, _LevelSection);

        if (infoArray.Length == 1)
            return infoArray[0];

        int saveID = -1;
        switch (CustomFunction.GetModeType(_mode))
        {
            case GAMEMODE_TYPE.CLASSIC:
                saveID = PlayerPrefs.GetInt("MusicID");
                break;

            case GAMEMODE_TYPE.BUBBLE:
                saveID = PlayerPrefs.GetInt("MusicID_Bubble");
                break;
        }

        MusicInfo musicInfo;

        // Redraws until the pick differs from saveID. UnityEngine.Random.Range with int arguments
        // excludes the upper bound, so each index 0..Length-1 can come up. Example: candidates
        // with IDs 5 and 9 and saveID 5 keep drawing until 9 appears; the loop ends only once a
        // candidate with another ID is drawn.
        while (true)
        {
            musicInfo = infoArray[UnityEngine.Random.Range(0, infoArray.Length)];

            if (musicInfo.ID != saveID)
                break;
        }

        return musicInfo;
    }

    /// <summary>
    /// True only when _uid equals the local player's UID.
    /// </summary>
    public static bool IsPlayer(uint _uid)
    {
        if (PlayerInfo.Inst.m_UID == _uid)
            return true;

        return false;
    }

    /// <summary>
    /// Five menu states count as upper-UI states: CHACRATER_INFO, RANKING_LIST, FAM, FREEBOARD and
    /// COUPLE_UI; every other state gives false.
    /// </summary>
    public static bool IsActiveUpperUI()
    {
        if (UIManager.Inst.m_State == MenuState.CHACRATER_INFO || UIManager.Inst.m_State == MenuState.RANKING_LIST || UIManager.Inst.m_State == MenuState.FAM || UIManager.Inst.m_State == MenuState.FREEBOARD || UIManager.Inst.m_State == MenuState.COUPLE_UI)
            return true;

        return false;
    }

    /// <summary>
    /// 현재 올려야 할 최상위 레이어를 얻을 때 사용됨 예) NGUI vs UpperUI
    /// </summary>
    public static int GetTopLayer()
    {

        // In the waiting room, a menu bar whose GetHideUI reports true forces the UpperUI layer.
        // When no active menu bar exists, or it is not hidden, the menu-state test decides, as it
        // does in every other scene. NameToLayer returns -1 if the layer name is not defined in
        // the project.
        if(SceneManager.NowScene == SCENE.WAITINGROOM)
        {
            MenuBar_Waitingroom menuBar = GameObject.FindObjectOfType<MenuBar_Waitingroom>();

            if (menuBar != null && menuBar.GetHideUI())
                return LayerMask.NameToLayer("UpperUI");
            else
            {
                if (IsActiveUpperUI())
                    return LayerMask.NameToLayer("UpperUI");
                else
                    return LayerMask.NameToLayer("NGUI");
            }

        }

        if (IsActiveUpperUI())
            return LayerMask.NameToLayer("UpperUI");
        else
            return LayerMask.NameToLayer("NGUI");

    }


    /// <summary>
    /// Maps an item kind to its table. Both Item_Beat and Item_Cash land on TABLE_TYPE.CASH, and
    /// any kind not listed returns TABLE_TYPE.NONE.
    /// </summary>
    public static TABLE_TYPE ConvertTableType(eItemType _type)
    {
        switch (_type)
        {
            case eItemType.Item_Parts: return TABLE_TYPE.PARTS;
            case eItemType.Item_Acce: return TABLE_TYPE.ACCESSORY;
            case eItemType.Item_Set: return TABLE_TYPE.SET;
            case eItemType.Item_Gene: return TABLE_TYPE.GENERAL;
            case eItemType.Item_Material: return TABLE_TYPE.MATERIAL;
            case eItemType.Item_Blueprint: return TABLE_TYPE.BLUEPRINT;
            case eItemType.Item_Beat:
            case eItemType.Item_Cash: return TABLE_TYPE.CASH;
            case eItemType.Item_Exp: return TABLE_TYPE.EXP;
            default: return TABLE_TYPE.NONE;

        }
    }

    /// <summary>
    /// 레이어를 한꺼번에 바꿔줌, 자식까지 해당
    /// </summary>
    public static void ChangeLayer(GameObject _gameObject, string _layerString)
    {
        Transform trans;

        // NameToLayer gives -1 for an unknown name.
        int layer = LayerMask.NameToLayer(_layerString);

        // The whole walk is skipped when the root already sits on the target layer, so in that
        // case descendants on other layers keep them. ChangeTopLayer, by contrast, checks every
        // descendant on each call.
        if (_gameObject.layer != layer)
        {
            _gameObject.layer = layer;

            // Passing true includes inactive descendants. The array also contains the root, which
            // gets the layer a second time.
            Transform[] transformArray = _gameObject.GetComponentsInChildren<Transform>(true);

            for (int i = 0; i < transformArray.Length; i++)
            {
                trans = transformArray[i];

                trans.gameObject.layer = layer;
            }
        }
    }

    /// <summary>
    /// UIViewport set을 해줌.
    /// </summary>
    public static void SetViewport(UIViewport _viewportScript)
    {
        // Wires the viewport script to objects found by name: the active "Viewport" object with
        // its "TopLeft" and "BottomRight" children, and the Camera on the active "UICamera"
        // object. If any of these is missing, the lookup returns null and the following member
        // access throws.
        Transform transViewport = GameObject.Find("Viewport").transform;

        _viewportScript.topLeft = transViewport.FindChild("TopLeft").transform;
        _viewportScript.bottomRight = transViewport.FindChild("BottomRight").transform;

        _viewportScript.sourceCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    public static void ChangeTopLayer(GameObject _gameObject)
    {
        Transform trans;
        // The layer is chosen by GetTopLayer at call time. PingRendering calls this from Update
        // every frame while its warning is shown, so the object follows changes of menu state or
        // waiting-room UI.
        int layer = CustomFunction.GetTopLayer();

        if (_gameObject.layer != layer)
        {
            _gameObject.layer = layer;
        }

        // Unlike ChangeLayer, this walk runs even when the root already matches, and each
        // descendant is written only when its layer differs. Nested objects that moved to another
        // layer are therefore pulled back.
        Transform[] transformArray = _gameObject.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < transformArray.Length; i++)
        {
            trans = transformArray[i];

            if (trans.gameObject.layer != layer)
                trans.gameObject.layer = layer;
        }
    }


    /// <summary>
    /// Integer form of ChangeLayer with the same rule: nothing happens, not even for children, when
    /// the root already has _layer.
    /// </summary>
    public static void ChangeLayer(GameObject _gameObject, int _layer)
    {
        if (_gameObject.layer != _layer)
        {
            _gameObject.layer = _layer;

            Transform[] transformArray = _gameObject.GetComponentsInChildren<Transform>(true);

            for (int i = 0; i < transformArray.Length; i++)
            {
                Transform trans = transformArray[i];
                trans.gameObject.layer = _layer;
            }
        }
    }


    public static void ChangeIconABInfo(ABInfo _itemABInfo)
    {
    }

    /// <summary>
    /// "#,##0" groups thousands with the current culture's separator and keeps at least one digit.
    /// Under a culture using commas, 1234567 gives "1,234,567", 0 gives "0" and -1500 gives
    /// "-1,500".
    /// </summary>
    public static string ConvertToStringWithComma(int _int)
    {
        return _int.ToString("#,##0");
    }

    /// <summary>
    /// Unsigned version with the same format; uint.MaxValue prints as "4,294,967,295" under a comma
    /// culture.
    /// </summary>
    public static string ConvertToStringWithComma(uint _uint)
    {
        return _uint.ToString("#,##0");
    }

    /// <summary>
    /// Masks bit _index, shifts it back to position 0 and compares with 1. Example: _flag 10
    /// (binary 1010) with _index 1 gives (10 &amp; 2) &gt;&gt; 1 = 1, so true; with _index 2 it
    /// gives (10 &amp; 4) &gt;&gt; 2 = 0, so false.
    /// </summary>
    public static bool ReadBit(uint _flag, int _index)
    {
        if (((_flag & (1 << _index)) >> _index) == 1)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Copies a user's data onto a character view and re-equips only when the outfit changed.
    /// Nickname, level, FAM fields, IQ and titles are copied only for name-tag characters; ladder
    /// grade, UID and the NameTag flag are set on every call. The outfit is repaired first, then
    /// compared, then equipped. The balloon is applied when its ID is nonzero, and the name tag is
    /// refreshed last so it sees all the values set above.
    /// </summary>
    public static void InputCharInfo(CharInfo _CharInfo, UserInfo _UserInfo, bool _isNametag, bool _isRare)
    {
        if (_isNametag == true)
        {
            _CharInfo.NickName = _UserInfo.OriginalNickName;
            _CharInfo.Level = _UserInfo.Level;
            _CharInfo.FamName = _UserInfo.FamName;
            _CharInfo.FamUID = _UserInfo.FamUID;
            _CharInfo.IQ = _UserInfo.IQ;
            _CharInfo.SetTitleID(_UserInfo.TitleID1, _UserInfo.TitleID2, _UserInfo.TitleID3);
        }

        _CharInfo.LadderGrade = _UserInfo.LadderGrade;

        _CharInfo.m_UID = _UserInfo.m_UID;
        _CharInfo.NameTag = _isNametag;

        // CheckErrorFigure edits the FigureChar it is given in place, replacing parts that are
        // missing from the tables or belong to another figure.
        CheckErrorFigure(_UserInfo.GetFigureChar());

        // Skipping InputChar when nothing differs avoids re-requesting downloads and re-equipping
        // an identical outfit.
        if (CheckEqual(_CharInfo, _UserInfo.GetFigureChar()) == true)
        {
            DEBUG.Log("동일한 캐릭터라서 갱신하지 않음");
        }
        else
        {
            InputChar(_CharInfo, _UserInfo.GetFigureChar(), _isRare);
        }

        if (_UserInfo.EventBalloonID != 0)
        {
            _CharInfo.EventBalloon(_UserInfo.EventBalloonID);
        }

        if (_isNametag == true)
        {
            _CharInfo.RefreshNametag();
        }
    }

    /// <summary>
    /// Matches a character view against an outfit field by field. Figure, the five parts and the
    /// set must be equal; then the accessories must agree in number and, for each accessory type in
    /// the outfit, in ID. Example: an outfit with a type-A accessory of ID 10 matches a view
    /// holding type A with ID 10; ID 11, a missing type A, or an extra accessory on the view each
    /// give false.
    /// </summary>
    public static bool CheckEqual(CharInfo _CharInfo, FigureChar _FigureChar)
    {
        if (_CharInfo.Figure != _FigureChar.m_Figure)
            return false;

        if (_CharInfo.Face != _FigureChar.m_Face)
            return false;

        if (_CharInfo.Tunic != _FigureChar.m_Tunic)
            return false;

        if (_CharInfo.Pants != _FigureChar.m_Pants)
            return false;

        if (_CharInfo.Shoes != _FigureChar.m_Shoes)
            return false;

        if (_CharInfo.Hair != _FigureChar.m_Hair)
            return false;

        if(_CharInfo.Set != _FigureChar.m_Set)
            return false;

        AccessoryInfo[] acces = _FigureChar.GetAcc();
        Dictionary<ACCESSORY_TYPE, AccessoryInfo> charAcc = _CharInfo.GetAcc();

        // The count test catches accessories the view has but the outfit lacks, which the per-type
        // loop below cannot see.
        if (acces.Length != charAcc.Count)
            return false;

        for (int i = 0; i < acces.Length; ++i)
        {
            if (charAcc.ContainsKey(acces[i].Type) == true)
            {
                if (charAcc[acces[i].Type].ID != acces[i].ID)
                    return false;
            }
            else
                return false;
        }

        return true;
    }



    /// <summary>
    /// Equips an outfit with the name tag off. There is no equality check here, so the outfit is
    /// repaired and applied on every call.
    /// </summary>
    public static void InputCharInfo(CharInfo _CharInfo, FigureChar _FigureChar, bool _isRare = false)
    {
        _CharInfo.NameTag = false;

        CheckErrorFigure(_FigureChar);
        InputChar(_CharInfo, _FigureChar, _isRare);
    }

    /// <summary>
    /// Equips the outfit directly, with Delivery false, when no bundle is missing. Otherwise the
    /// character shows the figure's default outfit with the loading set, keeping only dual-riding
    /// accessories. Delivery is set true and each missing bundle is handed to AssetBundleLoader.
    /// </summary>
    private static void InputChar(CharInfo _CharInfo, FigureChar _FigureChar, bool _isRare)
    {
        List<ABInfo> infoArray = CheckDownloadedAsset(_FigureChar);
        CheckErrorFigure(_FigureChar);

        if (infoArray.Count == 0)
        {
            _CharInfo.Delivery = false;
            _CharInfo.SetEquip(_FigureChar, _isRare);
        }
        else
        {
            // The placeholder starts from the figure's default outfit and takes the loading set
            // returned for that figure.
            FigureChar newFigureChar = ItemManager.Item.GetDefaultFigureInfo(_FigureChar.m_Figure);

            newFigureChar.m_Set = ItemManager.Item.GetLoadingClothes(_FigureChar.m_Figure);

            AccessoryInfo[] accArray = _FigureChar.GetAcc();
            for (int i = 0; i < accArray.Length; ++i)
            {
                // Only DUALRIDING accessories carry over to the placeholder, each through
                // AddAccInfo; every other accessory is left off while bundles load.
                if(accArray[i].Type == ACCESSORY_TYPE.DUALRIDING)
                {
                    newFigureChar.AddAccInfo = accArray[i];
                }
            }

            _CharInfo.Delivery = true;
            _CharInfo.SetEquip(newFigureChar, _isRare);

            // Loads are requested in the order CheckDownloadedAsset listed them: accessories
            // first, then the set, then the face and parts.
            for (int i = 0; i < infoArray.Count; ++i)
            {
                AssetBundleLoader.Inst.LoadPartsItem(infoArray[i]);
            }
        }
    }

    /// <summary>
    /// Repairs an outfit in place so every piece fits its figure. Face, hair, pants, shoes and
    /// tunic are each replaced by the figure's default when the part is missing from the table or
    /// belongs to another figure. Accessories whose figure is neither the outfit's nor COMMON are
    /// removed, and a missing or foreign set becomes -1. Example: an F2 outfit with hair belonging
    /// to M1 gets the F2 default hair.
    /// </summary>
    public static void CheckErrorFigure(FigureChar _FigureChar)
    {
        FIGURE figure = _FigureChar.m_Figure;
        FigureChar defaultFC = ItemManager.Item.GetDefaultFigureInfo(figure);

        if (ItemManager.Item.GetPartsItem(_FigureChar.m_Face) == null || ItemManager.Item.GetPartsItem(_FigureChar.m_Face).Figure != figure)
        {
            _FigureChar.m_Face = defaultFC.m_Face;
        }

        if (ItemManager.Item.GetPartsItem(_FigureChar.m_Hair) == null || ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).Figure != figure)
        {
            _FigureChar.m_Hair = defaultFC.m_Hair;
        }

        if (ItemManager.Item.GetPartsItem(_FigureChar.m_Pants) == null || ItemManager.Item.GetPartsItem(_FigureChar.m_Pants).Figure != figure)
        {
            _FigureChar.m_Pants = defaultFC.m_Pants;
        }

        if (ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes) == null || ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).Figure != figure)
        {
            _FigureChar.m_Shoes = defaultFC.m_Shoes;
        }

        if (ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic) == null || ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic).Figure != figure)
        {
            _FigureChar.m_Tunic = defaultFC.m_Tunic;
        }

        // The loop walks the array from GetAcc and removes entries from m_Acc by accessory type.
        AccessoryInfo[] accArray = _FigureChar.GetAcc();
        for (int i = 0; i < accArray.Length; ++i)
        {
            if (accArray[i].Figure != figure && accArray[i].Figure != FIGURE.COMMON)
            {
                _FigureChar.m_Acc.Remove(accArray[i].Type);
            }
        }

        // -1 is the no-set value. CheckDownloadedAsset treats any set at or below 0 as no set, and
        // CostumeConverter(string) accepts -1 explicitly.
        if (ItemManager.Item.GetSetItem(_FigureChar.m_Set) == null || ItemManager.Item.GetSetItem(_FigureChar.m_Set).Figure != figure)
        {
            _FigureChar.m_Set = -1;
        }
    }

    /// <summary>
    /// Lists the asset bundles an outfit still needs. Accessories count unless they are balloons,
    /// brooches or event items, the same three types that IsNeedDownloadItem excludes. With a set,
    /// the set bundle plus the face and whichever parts the set type leaves visible are checked.
    /// Without one, the face and each part found in the table are checked. Bundles already
    /// downloaded are skipped, and nothing is loaded here.
    /// </summary>
    public static List<ABInfo> CheckDownloadedAsset(FigureChar _FigureChar)
    {

        List<ABInfo> resultArray = new List<ABInfo>();
        AccessoryInfo[] accArray = _FigureChar.GetAcc();

        for (int i = 0; i < accArray.Length; ++i)
        {
            if (accArray[i].Type == ACCESSORY_TYPE.BALLOON || accArray[i].Type == ACCESSORY_TYPE.BROOCH || accArray[i].Type == ACCESSORY_TYPE.EVENT)
                continue;

            if (MyAssetBundleManager.Inst.CheckDownloaded(accArray[i].ABInfo) == false)
            {
                resultArray.Add(accArray[i].ABInfo);
            }
        }

        // Both 0 and the -1 no-set value take the else branch.
        if (_FigureChar.m_Set > 0)
        {
            // The set is used without a null check, so m_Set must exist in the table. Both
            // InputCharInfo overloads run CheckErrorFigure before reaching this, and
            // CheckErrorFigure turns unknown sets into -1.
            SetInfo setInfo = ItemManager.Item.GetSetItem(_FigureChar.m_Set);

            if (MyAssetBundleManager.Inst.CheckDownloaded(setInfo.ABInfo) == false)
            {
                resultArray.Add(setInfo.ABInfo);
            }

            // Each case checks the face and the parts the set type leaves uncovered; for example,
            // HAIR_TOP adds pants and shoes, and BOTTOM_SHOES adds tunic and hair. Set types
            // without a case, such as ALL, add nothing beyond the set bundle and accessories.
            switch(setInfo.Type)
            {
                case SET_TYPE.NONE_FACE:
                    // The face has its own download check. It can contribute several bundles from
                    // GetFaceABInfoArray, and all of them are added when the face is not ready.
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);
                    }

                    break;

                case SET_TYPE.HAIR_TOP:
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);
                    }
                    // In the set branch, parts are read without a null guard, so these part IDs
                    // must resolve to table entries.
                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Pants).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Pants).ABInfo);
                    }
                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo);
                    }
                    break;

                case SET_TYPE.HAIR_TOP_BOTTOM:
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);
                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo);
                    }
                    break;

                case SET_TYPE.TOP_BOTTOM:
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);

                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo);
                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo);
                    }
                    break;

                case SET_TYPE.TOP_BOTTOM_SHOES:
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);

                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo);
                    }
                    break;

                case SET_TYPE.BOTTOM_SHOES:
                    if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
                    {
                        ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                        for (int i = 0; i < abArray.Length; ++i)
                            resultArray.Add(abArray[i]);

                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic).ABInfo);
                    }

                    if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo) == false)
                    {
                        resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo);
                    }
                    break;
            }
        }
        else
        {

            // With no set, the face is checked without a null guard, while tunic, pants, shoes and
            // hair are skipped when the table has no entry for them.
            if (MyAssetBundleManager.Inst.CheckDownloaded_Face(ItemManager.Item.GetPartsItem(_FigureChar.m_Face)) == false)
            {
                ABInfo[] abArray = ItemManager.Item.GetFaceABInfoArray(_FigureChar.m_Face);
                for (int i = 0; i < abArray.Length; ++i)
                    resultArray.Add(abArray[i]);

            }

            if (ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic) != null)
            {
                if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic).ABInfo) == false)
                {
                    resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Tunic).ABInfo);
                }
            }
            

            if (ItemManager.Item.GetPartsItem(_FigureChar.m_Pants) != null)
            {
                if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Pants).ABInfo) == false)
                {
                    resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Pants).ABInfo);
                }
            }

            if (ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes) != null)
            {
                if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo) == false)
                {
                    resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Shoes).ABInfo);
                }
            }

            
            if (ItemManager.Item.GetPartsItem(_FigureChar.m_Hair) != null)
            {
                if (MyAssetBundleManager.Inst.CheckDownloaded(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo) == false)
                {
                    resultArray.Add(ItemManager.Item.GetPartsItem(_FigureChar.m_Hair).ABInfo);
                }
            }
        }

        return resultArray;
    }
    /// <param name="_obj">파티클 오브젝트</param>
    /// <param name="_scaleFactor">배율</param>
    public static void ChangeParticleScale(GameObject _obj, float _scaleFactor)
    {
    }

    /// <summary>
    /// Parses a frame count and converts it with FrameToSec: "90" gives about 3.0. float.Parse uses
    /// the current culture and throws on text that is not a number; fractional counts are accepted
    /// in the culture's own decimal format.
    /// </summary>
    public static float FrameToSeconds(string _frameCount)
    {
        return float.Parse(_frameCount) * FrameToSec;
    }

    /// <summary>
    /// Yaw in degrees, measured from +Z toward +X via Atan2(x, z) and folded into 0..360. Examples:
    /// (1,0,0) gives 90, (0,0,-1) gives 180, and (-1,0,0) gives -90, which becomes 270. The y
    /// component is ignored, and a zero vector gives 0.
    /// </summary>
    public static float LookAtAngles_Y(Vector3 _pos)
    {
        float retVal = 180 / Mathf.PI * Mathf.Atan2(_pos.x, _pos.z);

        if (retVal < 0)
            retVal = 360f + (retVal);

        return retVal;
    }
    
    /// <summary>
    /// F1 to F4 are female and M1 to M4 male; anything else, such as COMMON, returns GENDER.NONE.
    /// </summary>
    public static GENDER GetGender(FIGURE _figure)
    {
        switch (_figure)
        {
            case FIGURE.F1:
            case FIGURE.F2:
            case FIGURE.F3:
            case FIGURE.F4:
                return GENDER.FEMALE;

            case FIGURE.M1:
            case FIGURE.M2:
            case FIGURE.M3:
            case FIGURE.M4:
                return GENDER.MALE;
        }

        return GENDER.NONE;
    }

    /// <summary>
    /// Builds a minimal UserInfo from a play record. Level is fixed at 0; figure, parts and set
    /// come from the costume; EnterType is PLAYER; gender is derived from the figure.
    /// </summary>
    public static UserInfo PlayDataToUserInfo(PlayData _playData)
    {
        UserInfo info = new UserInfo();

        info.NickName = _playData.UserName;
        info.Level = 0;
        info.Face = _playData.Costume.m_Face;
        info.Hair = _playData.Costume.m_Hair;
        info.Tunic = _playData.Costume.m_Tunic;
        info.Pants = _playData.Costume.m_Pants;
        info.Shoes = _playData.Costume.m_Shoes;
        info.Set = _playData.Costume.m_Set;

        // Each accessory writes the same single field, so it ends up holding the ID of the last
        // accessory the dictionary yields. With no accessories, the field keeps its default.
        foreach(AccessoryInfo temp in _playData.Costume.m_Acc.Values)
        info.AccesoryID = temp.ID;

        info.Figure = _playData.Costume.m_Figure;
        info.m_EnterType = ENTER_TYPE.PLAYER;
        info.m_UID = _playData.UserUID;            //초대시 필수
        info.Gender = GetGender(_playData.Costume.m_Figure);

        return info;
    }

    /// <summary>
    /// Walks every renderer under go, inactive ones included. For each shared material it rebinds
    /// textures by naming rule and re-resolves the shader by name. Because sharedMaterials are
    /// edited, the changes reach every renderer that uses the same material asset. Null slots in
    /// the materials array are skipped.
    /// </summary>
    public static void RefreshShader(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer r in renderers)
        {
            Material[] materials = r.sharedMaterials;
            for(int i=0;i< materials.Length; i++)
            {
               
                if (materials[i] != null)
                {
                    // Materials whose lowercase name contains "sht" get a texture chosen by item
                    // index. The index comes from the last '_' token, or from the one before it
                    // when the last is "a" or "n"; a token that is not a number, or is 0, becomes
                    // 1. Example: "Sht_07_top_2_a" gives index 2 and the texture name "Sht_07_2",
                    // built from the first two tokens of the original-case name. The name needs at
                    // least one underscore.
                    if (materials[i].name.ToLower().Contains("sht"))
                    {
                        string[] tmp = materials[i].name.ToLower().Split('_');
                        string lastToken = tmp[tmp.Length - 1];
                        int ItemIndex = 0;
                        if (lastToken == "a" || lastToken == "n")
                            int.TryParse(tmp[tmp.Length - 2], out ItemIndex);
                        else
                            int.TryParse(tmp[tmp.Length - 1], out ItemIndex);

                        if (ItemIndex == 0)
                            ItemIndex = 1;

                        string[] readTexName;
                        string RenameIndex;
                        string IconSrcTex;
                        Texture icontex;
                        readTexName = materials[i].name.Split('_');
                        RenameIndex = readTexName[1];
                        IconSrcTex = string.Format("{0}_{1}_{2}", readTexName[0], RenameIndex, ItemIndex);

                        // The texture is loaded from Resources/SharedTexture. When it is absent,
                        // the material keeps its current texture and a debug line is logged.
                        icontex = Resources.Load<Texture>(string.Format("SharedTexture/{0}", IconSrcTex));
                        if (icontex != null)
                        {
                            materials[i].SetTexture("_MainTex", icontex);
                        }
                        else
                        {
                            DEBUG.Log(IconSrcTex + " 텍스쳐가 존재하지 않음.");
                        }


                    }

                    else if (materials[i].name.ToLower().Contains("nude"))
                    {
                        // Names containing "nude" pick a texture by their first two lowercase
                        // characters. Prefixes without a case, including "f1" and "m2", fall back
                        // to the default entry.
                        string IconSrcTex_Pert = materials[i].name.ToLower().Substring(0, 2);

                        switch (IconSrcTex_Pert)
                        {
                            case "f2":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/PT_nude_female2_0001"));
                                break;

                            case "f3":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/PT_nude_female3_0001"));
                                break;

                            case "f4":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/F4_Nude_1"));
                                break;

                            case "m1":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/PT_Nude_male_0001"));
                                break;

                            case "m3":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/PT_Nude_male3_0001"));
                                break;

                            case "m4":
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/M4Nude_1"));
                                break;

                            default:
                                materials[i].SetTexture("_MainTex", Resources.Load<Texture>("SharedTexture/PT_Nude_male_0001"));
                                break;
                        }
                    }


                    // Replaces the material's shader with the Shader.Find result for the same
                    // name; when Find returns null, the existing reference is kept. This runs for
                    // every non-null material, not only the renamed ones.
                    if(materials[i].shader != null)
                    {
                        string shadername = materials[i].shader.name;
                        Shader shader = Shader.Find(shadername);
                        if (shader != null)
                        {
                            materials[i].shader = shader;

                            // Only this shader gets a _MatCap texture, loaded from the Resources
                            // root. The as-cast yields null if that asset is not a Texture.
                            if ("MatCap/Vertex/Textured Add" == shadername)
                            {
                                materials[i].SetTexture("_MatCap", Resources.Load("MatCap") as Texture);
                            }
                        }

                    }
                }
            }


        }
    }
    /// <summary>
    /// Display label for a login type; any other type returns an empty string.
    /// </summary>
    public static string GetAccountCompany(LOGIN_TYPE loginType)
    {
        switch (loginType)
        {
            case LOGIN_TYPE.FACEBOOK: return "Facebook";
            case LOGIN_TYPE.GOOGLE: return "Google";
            case LOGIN_TYPE.GAMECENTER: return "GameCenter";
            case LOGIN_TYPE.GUEST: return "Guest";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Decides whether one item can be bought, checking in order. The item must exist. A sold-out
    /// item without a FAM link is refused, while a FAM-linked sold-out item passes this step. BASIC
    /// items are refused. TotalCount reaching TotalLimit refuses, e.g. 100 of 100. FAM-linked items
    /// also need the player's FAM level to be at least the item's.
    /// </summary>
    static bool CheckBuyable(ItemTableClass item)
    {
        ItemInfo itemInfo = ItemManager.Item.GetItemInfo(item.TableType, item.ID);

        if (itemInfo == null)
            return false;

        if (itemInfo.FameInfoID == -1 && itemInfo.Condition == ITEM_CONDITION.SOLDOUT)
            return false;

        if (itemInfo.Condition == ITEM_CONDITION.BASIC)
            return false;

        if (itemInfo.TotalCount >= itemInfo.TotalLimit)
            return false;

        if (itemInfo.FameInfoID != -1)
        {
            // GetFamInfo's result is used without a null check, so every FameInfoID other than -1
            // must have a FAM entry. Example: a required level of 3 with a player level of 2 gives
            // false.
            FamItemInfo info = ItemManager.Item.GetFamInfo(itemInfo.FameInfoID);

            if (info.FamLevel > PlayerInfo.Inst.FamLevel)
                return false;

            return true;
        }

        return true;
    }

    /// <summary>
    /// True only when the item exists in the table and its CartCount is above 0.
    /// </summary>
    static bool CheckCart(ItemTableClass item)
    {
        ItemInfo itemInfo = ItemManager.Item.GetItemInfo(item.TableType, item.ID);

        if (itemInfo != null)
        {
            if (itemInfo.CartCount > 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true as soon as any piece of the outfit has a cart count. The order is the figure
    /// item from the general table, the set, the five parts, then each accessory. Missing table
    /// entries, such as a set of -1, count as not in the cart.
    /// </summary>
    public static bool CheckCartItem(FigureChar fc)
    {
        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.GENERAL, ItemManager.Item.GetFigureID(fc.m_Figure))))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.SET, fc.m_Set)))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Hair)))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Face)))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Tunic)))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Pants)))
            return true;

        if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Shoes)))
            return true;

        foreach (AccessoryInfo temp in fc.m_Acc.Values)
        {
            if (CustomFunction.CheckCart(new ItemTableClass(TABLE_TYPE.ACCESSORY, temp.ID)))
                return true;
        }

        return false;
    }

    //2-04. lvup 이벤트 2, 모델복장 회수
    public static bool CheckBuyLevel(TABLE_TYPE _type, int _id)
    {
        // The level limit is read from a text entry and parsed with int.Parse, which throws if the
        // text is not a number. From that level on, GENERAL items 81 and 82 are refused; any other
        // type, ID or lower level returns true.
        int levelCheck = int.Parse(TextManager.Inst.GetText(TextEnum.AriExpBonus_LevelLimit));
        if (_type == TABLE_TYPE.GENERAL && PlayerInfo.Inst.Level >= levelCheck)
        {
            if (_id == 81 || _id == 82)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same walk as CheckCartItem but with CheckBuyable: true if any piece of the outfit can be
    /// bought.
    /// </summary>
    public static bool CheckBuyableItem(FigureChar fc)
    {
        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.GENERAL, ItemManager.Item.GetFigureID(fc.m_Figure))))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.SET, fc.m_Set)))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Hair)))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Face)))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Tunic)))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Pants)))
            return true;

        if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.PARTS, fc.m_Shoes)))
            return true;

        foreach (AccessoryInfo temp in fc.m_Acc.Values)
        {
            if (CustomFunction.CheckBuyable(new ItemTableClass(TABLE_TYPE.ACCESSORY, temp.ID)))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Parses "figureID,hair,face,tunic,pants,shoes,set,accCount,acc..." without validating IDs;
    /// for example, "3,10,11,12,13,14,-1,2,7,9" yields accessories 7 and 9. Any parse or index
    /// error is caught and logged. Fields read before the failure stay set and the rest keep
    /// FigureChar defaults, so a FigureChar is returned in every case.
    /// </summary>
    public static FigureChar GetFigure(string _str)
    {

        string[] strArray = _str.Split(',');

        FigureChar fc = new FigureChar();

        try
        {
            fc.m_Figure = ItemManager.Item.GetFigureInfo(System.Convert.ToInt32(strArray[0]));
            fc.m_Hair = System.Convert.ToInt32(strArray[1]);
            fc.m_Face = System.Convert.ToInt32(strArray[2]);
            fc.m_Tunic = System.Convert.ToInt32(strArray[3]);
            fc.m_Pants = System.Convert.ToInt32(strArray[4]);
            fc.m_Shoes = System.Convert.ToInt32(strArray[5]);
            fc.m_Set = System.Convert.ToInt32(strArray[6]);

            // Accessory IDs are read from index 8 onward. A count larger than the fields present
            // raises an index error, which the catch logs, leaving the accessories added so far.
            int accAmount = System.Convert.ToInt32(strArray[7]);

            if (accAmount != 0)
            {
                for (int i = 0; i < accAmount; ++i)
                {
                    fc.AddAcc = System.Convert.ToInt32(strArray[8 + i]);
                }
            }
        }
        catch
        {
            Debug.LogError("CustomFunction.GetFigure(string _str), _str : " + _str);
        }

        return fc;
    }

    /// <summary>
    /// Builds a new FigureChar with the same figure, parts, set and set type, and adds each
    /// accessory again by ID through AddAcc.
    /// </summary>
    public static FigureChar CopyFigureChar(FigureChar _fc)
    {
        FigureChar temp = new FigureChar();
        temp.m_Figure = _fc.m_Figure;

        temp.m_Face = _fc.m_Face;
        temp.m_Tunic = _fc.m_Tunic;
        temp.m_Shoes = _fc.m_Shoes;
        temp.m_Pants = _fc.m_Pants;
        temp.m_Hair = _fc.m_Hair;
        temp.m_Set = _fc.m_Set;

        temp.m_SetType = _fc.m_SetType;

        AccessoryInfo[] accArray = _fc.GetAcc();
        for (int i = 0; i < accArray.Length; ++i)
        {
            temp.AddAcc = accArray[i].ID;
        }

        return temp;
    }

    /// <summary>
    /// Writes the current player's outfit as figure, hair, face, tunic, pants, shoes and set, then
    /// each accessory ID. A comma follows every value, and there is no accessory count. Example:
    /// accessories 7 and 9 end the string with ",7,9,". Without a PlayerInfo instance, it returns
    /// an empty string.
    /// </summary>
    public static string GetCurrentCostume()
    {
        if (PlayerInfo.Inst == null)
            return string.Empty;

        StringBuilder tempSB = new StringBuilder();

        tempSB.Append(PlayerInfo.Inst.Figure);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Hair);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Face);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Tunic);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Pants);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Shoes);
        tempSB.Append(",");
        tempSB.Append(PlayerInfo.Inst.ID_Set);
        tempSB.Append(",");

        int[] accArray = PlayerInfo.Inst.ID_Accesory_Array;
        for (int i = 0; i < accArray.Length; ++i)
        {
            tempSB.Append(accArray[i]);
            tempSB.Append(",");
        }

        return tempSB.ToString();
    }

    /// <summary>
    /// Groups a mode into classic, bubble or quiz. NONE maps to NONE without logging. Any mode not
    /// listed, for example QUIZ_SURVIVAL, logs a debug line and also returns NONE. TALKROOM and
    /// ROOM_PUNCHING count as classic here.
    /// </summary>
    public static GAMEMODE_TYPE GetModeType(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.NONE:
                return GAMEMODE_TYPE.NONE;

            case GAMEMODE.INDIVIDUAL_CLASSIC:
            case GAMEMODE.TEAM_CLASSIC:
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.TALKROOM:
            case GAMEMODE.TITLE_CLASSIC:
            case GAMEMODE.RANK_CLASSIC:
            case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
            case GAMEMODE.BOMB_CLASSIC:
            case GAMEMODE.FAMBOMB_CLASSIC:
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.ROOM_PUNCHING:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return GAMEMODE_TYPE.CLASSIC;

            case GAMEMODE.INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.TEAM_BUBBLE:
            case GAMEMODE.TITLE_BUBBLE:
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.BOMB_BUBBLE:
            case GAMEMODE.FAMBOMB_BUBBLE:
            case GAMEMODE.MEETING_BUBBLE:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
                return GAMEMODE_TYPE.BUBBLE;

            case GAMEMODE.QUIZ_KING:
            case GAMEMODE.QUIZ_TEAM:
                return GAMEMODE_TYPE.QUIZ;

            default:
                DEBUG.Log("모드 확인 필요(GetModeType)");
                return GAMEMODE_TYPE.NONE;
        }
    }
    /// <summary>
    /// Only the listed classic modes return false; every other value, including NONE and the quiz
    /// modes, returns true.
    /// </summary>
    public static bool IsBubbleMode(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.INDIVIDUAL_CLASSIC:
            case GAMEMODE.TEAM_CLASSIC:
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.TALKROOM:
            case GAMEMODE.TITLE_CLASSIC:
            case GAMEMODE.RANK_CLASSIC:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROOM_PUNCHING:
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
            case GAMEMODE.BOMB_CLASSIC:
            case GAMEMODE.FAMBOMB_CLASSIC:
                return false;

            default:
                return true;
        }
    }

    /// <summary>
    /// Meeting, zombie and the four rotation families, in both classic and bubble form, count as
    /// rotation; all others return false.
    /// </summary>
    public static bool IsRotationMode(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Individual-style modes return true; team, show-me-the-beat and bomb modes return false.
    /// Unlisted modes such as TALKROOM, MEETING_CLASSIC or ZOMBIE_CLASSIC log a debug line and
    /// return true.
    /// </summary>
    public static bool GetModeSendType(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.INDIVIDUAL_CLASSIC:
            case GAMEMODE.INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_CLASSIC:
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.TITLE_CLASSIC:
            case GAMEMODE.TITLE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return true;

            case GAMEMODE.TEAM_CLASSIC:
            case GAMEMODE.TEAM_BUBBLE:
            case GAMEMODE.SHOWMETHEBEAT_CLASSIC:
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:
            case GAMEMODE.BOMB_BUBBLE:
            case GAMEMODE.BOMB_CLASSIC:
            case GAMEMODE.FAMBOMB_BUBBLE:
            case GAMEMODE.FAMBOMB_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                return false;

            default:
                DEBUG.Log("모드 확인 필요(GetModeSendType)");
                return true;
        }
    }

    /// <summary>
    /// Sorts modes into INDIVIDUAL, TEAM or TRIPLE, the last covering the show-me-the-beat modes
    /// and QUIZ_TEAM. NONE and TALKROOM return NONE silently. Unlisted modes such as QUIZ_KING or
    /// ROOM_PUNCHING log and return NONE.
    /// </summary>
    public static GAMEMODE_TEAM GetModeTeam(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.NONE:
            case GAMEMODE.TALKROOM:
                return GAMEMODE_TEAM.NONE;

            case GAMEMODE.INDIVIDUAL_CLASSIC:                      
            case GAMEMODE.INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_BUBBLE:
            case GAMEMODE.CHALLENGE_CLASSIC:                          
            case GAMEMODE.CHALLENGE_BUBBLE:
            case GAMEMODE.TITLE_CLASSIC:                         
            case GAMEMODE.TITLE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:                             
            case GAMEMODE.ZOMBIE_CLASSIC:                     
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return GAMEMODE_TEAM.INDIVIDUAL;

            case GAMEMODE.TEAM_CLASSIC:                            
            case GAMEMODE.TEAM_BUBBLE:                                
            case GAMEMODE.BOMB_BUBBLE:                             
            case GAMEMODE.BOMB_CLASSIC:                             
            case GAMEMODE.FAMBOMB_BUBBLE:                              
            case GAMEMODE.FAMBOMB_CLASSIC:                                
            case GAMEMODE.MEETING_CLASSIC:                          
            case GAMEMODE.MEETING_BUBBLE:                          
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:       
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                return GAMEMODE_TEAM.TEAM;

            case GAMEMODE.SHOWMETHEBEAT_CLASSIC:               
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE:       
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.QUIZ_TEAM:
                return GAMEMODE_TEAM.TRIPLE;

            default:
                DEBUG.Log("모드 확인 필요(GetModeTeam)");
                return GAMEMODE_TEAM.NONE;
        }
    }

    /// <summary>
    /// True only for the two FAM bomb modes.
    /// </summary>
    public static bool CheckFamMode(GAMEMODE _mode)
    {
        switch (_mode)
        {
            case GAMEMODE.FAMBOMB_BUBBLE:
            case GAMEMODE.FAMBOMB_CLASSIC:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Form name for six figures; F1, M2 and any other value give an empty string.
    /// </summary>
    public static string GetFigureFormString(FIGURE figure)
    {
        switch (figure)
        {
            case FIGURE.F2:
                return "FORM_01_FEMALE";
            case FIGURE.F3:
                return "FORM_02_FEMALE";
            case FIGURE.F4:
                return "FORM_03_FEMALE";
            case FIGURE.M1:
                return "FORM_00_MALE";
            case FIGURE.M3:
                return "FORM_02_MALE";
            case FIGURE.M4:
                return "FORM_03_MALE";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only F3 and M3 return true.
    /// </summary>
    public static bool IsKid(FIGURE figure)
    {
        switch (figure)
        {
            case FIGURE.F3:
            case FIGURE.M3:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Appends msg on a new line to the UILabel on the active object named "Debug Label", only
    /// while in game. Outside the game, or when the object or label is missing, it returns without
    /// doing anything.
    /// </summary>
    public static void PrintDebug_InGame(string msg)
    {
        if (SceneManager.IsIngame == false) return;

        GameObject debugLabelObject = GameObject.Find("Debug Label");
        if (debugLabelObject == null) return;

        UILabel debugLabel = debugLabelObject.GetComponent<UILabel>();
        if (debugLabel == null) return;

        debugLabel.text = debugLabel.text + "\n" + msg;
    }

    /// <summary>
    /// Turns the spotlight off at once if one exists. Then, only when both camera and background
    /// are enabled for the player, it tints every active mesh and skinned mesh under the loaded
    /// stage object. Materials with a _Color property get dark grey (0.2, 0.2, 0.2) or white, each
    /// keeping its own alpha. Renderer.material returns the first material as a per-renderer
    /// instance, so only that slot changes and the shared asset is untouched.
    /// </summary>
    public static void DarkChangeStage(bool isDark)
    {
        //화면 어둡게 변경

        SpotlightManager spotlight = GameObject.FindObjectOfType<SpotlightManager>();
        if (spotlight != null)
        {
            spotlight.OffSpotlightImmediate_WhileShowTime();
        }

        // The spotlight step above runs even when this check stops the tint.
        if (!PlayerInfo.Inst.m_OnCamera || !PlayerInfo.Inst.m_OnBackground) return;

        MeshRenderer[] meshRenderers = StageLoader.Inst.m_Obj.GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] skinnedMeshRenderers = StageLoader.Inst.m_Obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        int meshLength = meshRenderers.Length;
        int skinnedMeshLength = skinnedMeshRenderers.Length;

        Color changeColor;

        if (isDark)
        {
            changeColor = new Color(0.2f, 0.2f, 0.2f, 1);
        }
        else
        {
            changeColor = Color.white;
        }

        int i, j;

        for (i = 0; i < meshLength; ++i)
        {
            if (meshRenderers[i].material.HasProperty("_Color"))
            {
                Color saveColor = meshRenderers[i].material.color;
                // changeColor is reused across renderers, so its alpha is overwritten per
                // material: an alpha of 0.5 in dark mode yields (0.2, 0.2, 0.2, 0.5).
                changeColor.a = saveColor.a;

                meshRenderers[i].material.color = changeColor;
            }
        }

        for (j = 0; j < skinnedMeshLength; ++j)
        {
            if (skinnedMeshRenderers[j].material.HasProperty("_Color"))
            {
                changeColor.a = skinnedMeshRenderers[j].material.color.a;
                skinnedMeshRenderers[j].material.color = changeColor;
            }
        }
    }

    /// <summary>
    /// True only for MATERIAL items; null or any other table gives false.
    /// </summary>
    public static bool IsMultiSelectItem(ItemInfo info)
    {
        if (info != null)
        {
            switch (info.TableType)
            {
                case TABLE_TYPE.MATERIAL:
                    return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Finds the highest world-space Y over the mesh vertices, applying the object's rotation and
    /// position but not its scale. For a SkinnedMeshRenderer, the shared mesh is used, which is the
    /// unskinned mesh rather than the current pose. A MeshRenderer needs a MeshFilter. Because
    /// topValue starts at 0, a mesh lying wholly below 0, an empty mesh or an unsupported renderer
    /// all return 0.
    /// </summary>
    public static float GetTopPointFromRenderer(Renderer renderer)
    {
        float topValue = 0f;
        Mesh mesh = null;
        if (renderer is SkinnedMeshRenderer)
        {
            mesh = ((SkinnedMeshRenderer)renderer).sharedMesh;
        }
        else if (renderer is MeshRenderer)
        {
            mesh = renderer.gameObject.GetComponent<MeshFilter>().sharedMesh;
        }

        if (mesh != null)
        {
            for (int i = 0; i < mesh.vertices.Length; ++i)
            {
                Vector3 vTemp = renderer.gameObject.transform.rotation * mesh.vertices[i] + renderer.gameObject.transform.position;
                if (vTemp.y > topValue)
                {
                    topValue = vTemp.y;
                }
            }
        }
        return topValue;
    }

    /// <summary>
    /// Strips commas, parses as ulong and clamps to int.MaxValue. Text that does not parse,
    /// including negatives and empty strings, gives 0. Examples: "1,234" gives 1234,
    /// "3,000,000,000" gives 2147483647 and "-5" gives 0.
    /// </summary>
    public static int StringNumberToInteger(string strInt)
    {
        strInt = strInt.Replace(",", string.Empty);

        int result = 0;
        ulong declare;
        if (ulong.TryParse(strInt, out declare) == true)
        {
            result = declare > int.MaxValue ? int.MaxValue : (int)declare;
        }

        return result;
    }

    /// <summary>
    /// Creates a new scene object named "GotoLogo" carrying the GotoLogo component; the transition
    /// itself is that component's work.
    /// </summary>
    public static void GotoLogo()
    {
        new GameObject("GotoLogo").AddComponent<GotoLogo>();
    }

    public static void GotoLobby()
    {
        new GameObject("GotoLobby").AddComponent<GotoLobby>();
    }

    /// <summary>
    /// Same as GotoLobby() but hands the callback to the new component right after AddComponent,
    /// before its Start runs.
    /// </summary>
    public static void GotoLobby(System.Action callback)
    {
        GotoLobby gotoLobby = new GameObject("GotoLobby").AddComponent<GotoLobby>();
        gotoLobby.SetCallBack(callback);
    }

    /// <summary>
    /// Picks the price for the rental period (fixed, day, week, month or unlimited), then compares
    /// it with the player's cash or game money. A price equal to the balance counts as enough; for
    /// example, a week price of 500 against 500 cash returns true. Unknown periods and currencies,
    /// GOLD included, log an error and return false.
    /// </summary>
    public static bool EnoughMoney(ItemInfo info, DAY day = DAY.NONE)
    {
        int price = 0;

        switch (day)
        {
            case DAY.NONE:
                {
                    price = info.PriceFixed;
                }
                break;

            case DAY.Day1:
                {
                    price = info.PriceDay;
                }
                break;

            case DAY.Day7:
                {
                    price = info.PriceWeek;
                }
                break;

            case DAY.Day30:
                {
                    price = info.PriceMonth;
                }
                break;

            case DAY.UNLIMITED:
                {
                    price = info.PriceIndefinite;
                }
                break;

            default:
                {
                    Debug.LogError("존재하지 않는 날짜 타입");
                    return false;
                }
        }

        switch (info.PriceType)
        {
            case PRICE_TYPE.CASH:
                {
                    if (price > PlayerInfo.Inst.Cash)
                        return false;

                    return true;
                }

            case PRICE_TYPE.GAMEMONEY:
                {
                    if (price > PlayerInfo.Inst.GameMoney)
                        return false;

                    return true;
                }
            default:
                {
                    Debug.LogError("존재하지 않는 재화 타입");
                    return false;
                }
        }

    }

    /// <summary>
    /// Parses the same layout as GetFigure but validates each ID against the item tables and
    /// returns null on the first unknown value. At least 9 comma-separated fields are required. A
    /// string from CostumeConverter(FigureChar) with no accessories reaches 9 through its trailing
    /// comma, which leaves an empty last element. Convert.ToInt32 errors are not caught here.
    /// </summary>
    public static FigureChar CostumeConverter(string _str)
    {
        string[] strArray = _str.Split(',');

        if (strArray.Length < 9) return null;

        int checkNumber = 0;

        FigureChar figureChar = new FigureChar();

        checkNumber = System.Convert.ToInt32(strArray[0]);
        if (ItemManager.Item.ContainFigure(checkNumber))
            figureChar.m_Figure = ItemManager.Item.GetFigureInfo(checkNumber);
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[1]);
        if (ItemManager.Item.ContainParts(checkNumber))
            figureChar.m_Hair = checkNumber;
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[2]);
        if (ItemManager.Item.ContainParts(checkNumber))
            figureChar.m_Face = checkNumber;
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[3]);
        if (ItemManager.Item.ContainParts(checkNumber))
            figureChar.m_Tunic = checkNumber;
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[4]);
        if (ItemManager.Item.ContainParts(checkNumber))
            figureChar.m_Pants = checkNumber;
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[5]);
        if (ItemManager.Item.ContainParts(checkNumber))
            figureChar.m_Shoes = checkNumber;
        else return null;

        checkNumber = System.Convert.ToInt32(strArray[6]);
        // -1 is accepted as no set without a table lookup. The value goes through the SetSet
        // setter rather than m_Set directly.
        if (checkNumber == -1 || ItemManager.Item.ContainSet(checkNumber))
            figureChar.SetSet = checkNumber;
        else return null;

        // Only accCount IDs after index 7 are read; extra fields are ignored, and fewer fields
        // raise an index error.
        int accAmount = System.Convert.ToInt32(strArray[7]);

        if (accAmount != 0)
        {
            for (int i = 0; i < accAmount; ++i)
            {
                checkNumber = System.Convert.ToInt32(strArray[8 + i]);

                if (ItemManager.Item.ContainAcc(checkNumber))
                    figureChar.AddAcc = checkNumber;
                else return null;
            }
        }

        return figureChar;
    }

    /// <summary>
    /// Writes an outfit as figure ID, hair, face, tunic, pants, shoes, set, accessory count and
    /// each accessory ID, in the order CostumeConverter(string) reads them. Every value is followed
    /// by a comma. Example: figure ID 3, hair 10, face 11, tunic 12, pants 13, shoes 14, no set and
    /// one accessory 7 give "3,10,11,12,13,14,-1,1,7,".
    /// </summary>
    public static string CostumeConverter(FigureChar _fc)
    {
        StringBuilder strBuilder = new StringBuilder();

        strBuilder.Append(ItemManager.Item.GetFigureID(_fc.m_Figure));
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Hair);
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Face);
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Tunic);
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Pants);
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Shoes);
        strBuilder.Append(",");
        strBuilder.Append(_fc.m_Set);
        strBuilder.Append(",");

        int accCount = _fc.AccCount;
        strBuilder.Append(accCount);
        strBuilder.Append(",");
        if (accCount != 0)
        {
            int[] temp = _fc.GetAll_AccID();

            for (int i = 0; i < temp.Length; ++i)
            {
                strBuilder.Append(temp[i]);
                strBuilder.Append(",");
            }
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// DAY.NONE is always covered. Day1 matches A, Day7 matches B and Day30 matches C, while ABC or
    /// All match all three. Other periods, such as UNLIMITED, return false.
    /// </summary>
    public static bool IncludeCoupon(DAY _day, BUY_DATE _date)
    {
        if (_day == DAY.NONE)
            return true;

        switch(_day)
        {
            case DAY.Day1:
                if(_date == BUY_DATE.A || _date == BUY_DATE.ABC || _date == BUY_DATE.All)
                return true;
                break;
            case DAY.Day7:
               if (_date == BUY_DATE.B || _date == BUY_DATE.ABC || _date == BUY_DATE.All)
                return true;
                break;
            case DAY.Day30:
                if (_date == BUY_DATE.C || _date == BUY_DATE.ABC || _date == BUY_DATE.All)
                return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Squares the texture to smallSize or bigSize depending on IsSmallSizeIcon.
    /// </summary>
    public static void SetDimension(ItemInfo info, UITexture texture, int bigSize, int smallSize)
    {
        if (info.IsSmallSizeIcon)
        {
            texture.SetDimensions(smallSize, smallSize);
        }
        else
        {
            texture.SetDimensions(bigSize, bigSize);
        }
    }

    /// <summary>
    /// Reads date as a YYYYMMDD number: year = date / 10000, month = (date % 10000) / 100 and day =
    /// date % 100. The deadline is 23:59:59 local time on that day, and the method returns true
    /// only once the current local time is later. A value with an invalid month or day makes the
    /// DateTime constructor throw.
    /// </summary>
    public static bool IsPastTime(uint date)
    {
        DateTime now = DateTime.Now;

        int year = (int)(date / 10000);
        int month = (int)((date % 10000) / 100);
        int day = (int)((date % 10000) % 100);
        
        DateTime compareTarget = new DateTime(year, month, day, 23, 59, 59);

        int result = compareTarget.CompareTo(now);
        if (result >= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the name to show for userName. In game it needs an active CharManager_Ingame and
    /// returns an empty string without one, even when anonymous mode is off. Outside the game, only
    /// anonymous mode consults the waiting-room state, returning empty if it is absent. With
    /// anonymous mode off, the input is returned unchanged.
    /// </summary>
    public static string GetAnonymousNickName(string userName)
    {
        string tempNickName = userName;

        if (SceneManager.IsIngame)
        {
            CharManager_Ingame charManager = GameObject.FindObjectOfType<CharManager_Ingame>();
            if (charManager == null)
                return string.Empty;

            if (PlayerInfo.Inst.IsAnonymousMode)
            {
                tempNickName = charManager.GetAnonymousNickName(userName);
            }
        }
        else
        {
            //게임내 접근이지만 플레이어는 게임내에 없으므로 예외처리
            if (PlayerInfo.Inst.IsAnonymousMode)
            {
                if (Waitingroom_State.Inst == null)
                    return string.Empty;

                tempNickName = Waitingroom_State.Inst.GetAnonymousNickName(userName);
            }
        }

        return tempNickName;
    }

    /// <summary>
    /// Maps the meeting gender code to a tag sprite: 1 gives the male tag, 2 the female tag, and
    /// anything else, including players outside a meeting room, an empty string. The lookup goes to
    /// the in-game character manager or the waiting-room state, with the same empty result when the
    /// needed one is missing.
    /// </summary>
    public static string GetMeetingGenderSpriteName(string userName)
    {
        int gender = 0;

        if (SceneManager.IsIngame)
        {
            CharManager_Ingame charManager = GameObject.FindObjectOfType<CharManager_Ingame>();
            if (charManager == null)
                return string.Empty;

            if (PlayerInfo.Inst.InMeetingRoom)
            {
                gender = charManager.GetMeetingGender(userName);
            }
        }
        else
        {
            if (PlayerInfo.Inst.InMeetingRoom)
            {
                if (Waitingroom_State.Inst == null)
                    return string.Empty;

                gender = Waitingroom_State.Inst.GetMeetingGender(userName);
            }
        }

        switch(gender)
        {
            case 1:     return "wait_meeting_tag_male";
            case 2:     return "wait_meeting_tag_female";
        }

        return string.Empty;
    }

    /// <summary>
    /// Same lookup as GetMeetingGenderSpriteName, returning MALE for code 1, FEMALE for 2, and NONE
    /// otherwise or when the needed manager is missing.
    /// </summary>
    public static GENDER GetMeetingGender(string userName)
    {
        int gender = 0;

        if (SceneManager.IsIngame)
        {
            CharManager_Ingame charManager = GameObject.FindObjectOfType<CharManager_Ingame>();
            if (charManager == null)
                return GENDER.NONE;

            if (PlayerInfo.Inst.InMeetingRoom)
            {
                gender = charManager.GetMeetingGender(userName);
            }
        }
        else
        {
            if (PlayerInfo.Inst.InMeetingRoom)
            {
                if (Waitingroom_State.Inst == null)
                    return GENDER.NONE;

                gender = Waitingroom_State.Inst.GetMeetingGender(userName);
            }
        }

        switch (gender)
        {
            case 1: return GENDER.MALE;
            case 2: return GENDER.FEMALE;
        }

        return GENDER.NONE;
    }

    /// <summary>
    /// True when the current waiting-room mode is a normal room and no active object named
    /// "TalkCheck" exists. Waitingroom_State.Inst must be set, as it is read without a check.
    /// </summary>
    public static bool CheckTalkRoom()
    {
        if (IsNormalRoom(Waitingroom_State.Inst.m_RoomOption.m_Mode) == true && GameObject.Find("TalkCheck") == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Talk, meeting, punching, zombie, rotation and individual rank modes are not normal rooms;
    /// every other mode, NONE included, is.
    /// </summary>
    public static bool IsNormalRoom(GAMEMODE mode)
    {
        switch(mode)
        {
            case GAMEMODE.TALKROOM:
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            case GAMEMODE.ROOM_PUNCHING:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Brooch, event and balloon accessories return false, the same types CheckDownloadedAsset
    /// skips; every other type returns true.
    /// </summary>
    public static bool IsNeedDownloadItem(ACCESSORY_TYPE _type)
    {
        switch(_type)
        {
            case ACCESSORY_TYPE.BROOCH:
            case ACCESSORY_TYPE.EVENT:
            case ACCESSORY_TYPE.BALLOON:
                return false;
        }

        return true;
    }

    //리스트에 보이지 않는 아이템들 목록
    public static bool IsAccItemTap(ACCESSORY_TYPE _type)
    {
        // Rare, dual-riding, brooch, both table kinds and balloon return false; every other
        // accessory type returns true.
        switch(_type)
        {
            case ACCESSORY_TYPE.RARE_1:
            case ACCESSORY_TYPE.RARE_2:
            case ACCESSORY_TYPE.DUALRIDING:
            case ACCESSORY_TYPE.BROOCH:
            case ACCESSORY_TYPE.Table:
            case ACCESSORY_TYPE.TeamTable:
            case ACCESSORY_TYPE.BALLOON:
                return false;
        }

        return true;
    }

    //프리미엄 아이템 타입 처리
    public static bool IsPremiumItemTap(ACCESSORY_TYPE _type)
    {
        // Only DUALRIDING returns true.
        switch(_type)
        {
            case ACCESSORY_TYPE.DUALRIDING:
                return true;
        }

        return false;
    }

    //레어 아이템 타입 처리
    public static bool IsRareItemTap(ACCESSORY_TYPE _type)
    {
        // Only RARE_1 and RARE_2 return true.
        switch(_type)
        {
            case ACCESSORY_TYPE.RARE_1:
            case ACCESSORY_TYPE.RARE_2:
                return true;
        }

        return false;
    }

    //가격을 표시할 스프라이트 이름을 반환
    public static string GetItemPriceSpriteName(PRICE_TYPE type)
    {
        // Sprite name for the price currency; an unlisted type returns an empty string.
        switch(type)
        {
            case PRICE_TYPE.CASH:      return "shop_icon_cash";
            case PRICE_TYPE.GAMEMONEY: return "shop_icon_beat";
            case PRICE_TYPE.GOLD:      return "shop_icon_gold";
        }

        return string.Empty;
    }

    /// <summary>
    /// Chooses a slot background by table and rating. MATERIAL and BLUEPRINT infos are cast to
    /// their subclasses, so an info from those tables must be that subclass or the cast throws.
    /// Secret blueprints are chosen by the info's own Figure. Other tables go by figure, with NONE
    /// and COMMON using the unisex slot. Any combination without a case, F1 for instance, returns
    /// an empty string.
    /// </summary>
    public static string GetItemSlotSpriteName(ItemInfo info)
    {
        switch(info.TableType)
        {
            case TABLE_TYPE.MATERIAL:
                MaterialInfo materialInfo = (MaterialInfo)info;
                switch(materialInfo.RatingType)
                {
                    case RATING_TYPE.NORMAL:    return "item_slot_material";
                    case RATING_TYPE.MAGIC:     return "item_slot_magic_material";
                }
                break;

            case TABLE_TYPE.BLUEPRINT:
                BlueprintInfo blueprintInfo = (BlueprintInfo)info;
                switch(blueprintInfo.RatingType)
                {
                    case RATING_TYPE.NORMAL:    return "item_slot_blueprint";
                    case RATING_TYPE.MAGIC:     return "item_slot_magic_blueprint";
                    case RATING_TYPE.EVENT:     return "item_slot_event_blueprint";
                    case RATING_TYPE.SECRET:
                        switch(info.Figure)
                        {
                            case FIGURE.M1:     return "item_slot_print_m";
                            case FIGURE.M3:     return "item_slot_print_m3";
                            case FIGURE.M4:     return "item_slot_print_m4";
                            case FIGURE.F2:     return "item_slot_print_f2";
                            case FIGURE.F3:     return "item_slot_print_f3";
                            case FIGURE.F4:     return "item_slot_print_f4";
                        }
                        break;
                }
                break;

            default:
                switch(info.Figure)
                {
                    case FIGURE.NONE:
                    case FIGURE.COMMON:         return "item_slot_unisex";
                    case FIGURE.M1:             return "item_slot_m1";
                    case FIGURE.M3:             return "item_slot_m3";
                    case FIGURE.M4:             return "item_slot_m4";
                    case FIGURE.F2:             return "item_slot_f2";
                    case FIGURE.F3:             return "item_slot_f3";
                    case FIGURE.F4:             return "item_slot_f4";
                }
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// DEV1, DEV2 and RC count as test servers; IsDevServer below accepts only DEV1 and DEV2.
    /// </summary>
    public static bool IsTestServer()
    {
        switch (UpdateInfoDefine.TYPE)
        {
            case UpdateInfoDefine.ServerType.DEV1:
            case UpdateInfoDefine.ServerType.DEV2:
            case UpdateInfoDefine.ServerType.RC:
                return true;
        }

        return false;
    }

    public static bool IsDevServer()
    {
        switch (UpdateInfoDefine.TYPE)
        {
            case UpdateInfoDefine.ServerType.DEV1:
            case UpdateInfoDefine.ServerType.DEV2:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Meeting, zombie and rotation modes return false; every other mode returns true.
    /// IsGotoLobbyGameMode returns true for this same list plus the two individual rank modes.
    /// </summary>
    public static bool IsEnterableMode(GAMEMODE mode)
    {
        switch(mode)
        {
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                return false;
            default:
                return true;
        }
    }

    public static bool IsGotoLobbyGameMode(GAMEMODE mode)
    {
        switch(mode)
        {
            case GAMEMODE.MEETING_CLASSIC:
            case GAMEMODE.MEETING_BUBBLE:
            case GAMEMODE.ZOMBIE_CLASSIC:
            case GAMEMODE.ZOMBIE_BUBBLE:
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scales a rectangle laid out for a uiWidth x uiHeight reference screen to the real screen
    /// with one uniform factor, the smaller of the two ratios, and centres the result on the other
    /// axis. Example: a 1920x1200 screen gives ratios 1.5 and 1.667, so 1.5 is used and the offset
    /// is (1200 - 1080) / 2 = 60; the rect (100, 100, 200, 50) becomes (150, 210, 300, 75). As a
    /// side effect it sets the GUI button font size, 15 becoming 22 after truncation, so it belongs
    /// in OnGUI code.
    /// </summary>
    public static Rect GetOnGUIRect(float x, float y, float width, float height, float fontSize = 15f, float uiWidth = 1280f, float uiHeight = 720f)
    {
        Rect rect = new Rect();

        float ratioX = Screen.width / uiWidth;
        float ratioY = Screen.height / uiHeight;

        if(ratioX <= ratioY)
        {
            GUI.skin.button.fontSize = (int)(fontSize * ratioX);

            float additionalY = (uiHeight * ratioY - uiHeight * ratioX) / 2f;

            rect.x = x * ratioX;
            rect.y = y * ratioX + additionalY;
            rect.width = width * ratioX;
            rect.height = height * ratioX;
        }
        else
        {
            GUI.skin.button.fontSize = (int)(fontSize * ratioY);

            float additionalX = (uiWidth * ratioX - uiWidth * ratioY) / 2f;

            rect.x = x * ratioY + additionalX;
            rect.y = y * ratioY;
            rect.width = width * ratioY;
            rect.height = height * ratioY;
        }

        return rect;
    }

    /// <summary>
    /// Counts the loads an outfit needs: one per accessory, and one each for hair, tunic, pants and
    /// shoes that exist in the table. The face counts as its bundle count plus one, or as one when
    /// no bundle list is found. Parts covered by the set are skipped, and the set itself is not
    /// counted. Example: two accessories, a TOP_BOTTOM set, hair and shoes present and a face with
    /// 3 bundles give 2 + 1 + 4 + 1 = 8.
    /// </summary>
    public static int GetLoadingItemCount(UserInfo info)
    {
        int count = 0;
        count += info.m_Acc.Count;

        bool checkTunic = false, checkPants = false, checkShoes = false, checkFace = false, checkHair = false;
        SetInfo setInfo = ItemManager.Item.GetSetItem(info.Set);
        // The set types cover the same parts here as in CheckDownloadedAsset; an unknown set
        // covers nothing.
        if (setInfo != null)
        {
            switch (setInfo.Type)
            {
                case SET_TYPE.ALL:
                    checkHair = checkFace = checkTunic = checkPants = checkShoes = true;
                    break;
                case SET_TYPE.NONE_FACE:
                    checkHair = checkTunic = checkPants = checkShoes = true;
                    break;
                case SET_TYPE.HAIR_TOP:
                    checkHair = checkTunic = true;
                    break;
                case SET_TYPE.HAIR_TOP_BOTTOM:
                    checkPants = checkTunic = checkHair = true;
                    break;
                case SET_TYPE.TOP_BOTTOM:
                    checkTunic = checkPants = true;
                    break;
                case SET_TYPE.TOP_BOTTOM_SHOES:
                    checkTunic = checkPants = checkShoes = true;
                    break;
                case SET_TYPE.BOTTOM_SHOES:
                    checkPants = checkShoes = true;
                    break;
            }
        }

        if (!checkHair)
        {
            PartsInfo hair = ItemManager.Item.GetPartsItem(info.Hair);
            if (hair != null)
                ++count;
        }
        if (!checkFace)
        {
            PartsInfo face = ItemManager.Item.GetPartsItem(info.Face);
            if (face != null)
            {
                ABInfo_Face[] faceBundles = ItemManager.Item.GetFaceABInfoArray(face.AssetName);
                if (faceBundles != null)
                    count += faceBundles.Length + 1;
                else
                    ++count;
            }
        }

        if (!checkTunic)
        {
            PartsInfo tunic = ItemManager.Item.GetPartsItem(info.Tunic);
            if (tunic != null)
                ++count;
        }
        if (!checkPants)
        {
            PartsInfo pants = ItemManager.Item.GetPartsItem(info.Pants);
            if (pants != null)
                ++count;
        }
        if (!checkShoes)
        {
            PartsInfo shoes = ItemManager.Item.GetPartsItem(info.Shoes);
            if (shoes != null)
                ++count;
        }

        return count;
    }
    /// <summary>
    /// Parses "key:value,key:value" into a dictionary by splitting on both separators, dropping
    /// empty pieces and pairing items in sequence. So "1:10,2:20" gives {1:10, 2:20}, and
    /// "1,10:2,20" parses the same. An empty string gives an empty dictionary; an odd number of
    /// items, non-numeric text or a repeated key throws.
    /// </summary>
    public static Dictionary<int, int> StringToDictionary(string data)
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        string[] arr = data.Split(new char[2] { ':', ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, max = arr.Length; i < max; i += 2)
        {
            dict.Add(int.Parse(arr[i]), int.Parse(arr[i + 1]));
        }
        return dict;
    }
    /// <summary>
    /// Grades a score from 0 to 3 against the music's cutlines, which must hold at least three
    /// ascending percentages. Example: 150000 of a 200000 maximum is 75 percent; with cutlines 50,
    /// 70 and 90 that is grade 2, below 50 gives 0 and 90 or more gives 3. The multiplication by
    /// 100f is done in float, so large scores do not overflow int.
    /// </summary>
    public static int GetRecordByScore(bool isBubble, int score, MusicInfo musicInfo)
    {
        int result = 0;
        float rate = score * 100f / musicInfo.MaxScore;

        int[] cutline = SoundManager.MusicInfoTable.GetCutline(isBubble, musicInfo.Level);

        if (rate >= cutline[0] && rate < cutline[1])
            result = 1;
        else if (rate >= cutline[1] && rate < cutline[2])
            result = 2;
        else if (rate >= cutline[2])
            result = 3;

        return result;
    }

    /// <summary>
    /// Same grading with the maximum and cutlines passed in. A maxScore of 0 makes the rate
    /// infinite, giving 3 for positive scores; for a score of 0 it gives NaN, which fails every
    /// test and yields 0.
    /// </summary>
    public static int GetRecordByScore(int score, int maxScore, int[] cutline)
    {
        int result = 0;
        float rate = score * 100f / maxScore;

        if (rate >= cutline[0] && rate < cutline[1])
            result = 1;
        else if (rate >= cutline[1] && rate < cutline[2])
            result = 2;
        else if (rate >= cutline[2])
            result = 3;

        return result;
    }

    /// <summary>
    /// True for the listed solo-style modes; every other mode returns false.
    /// </summary>
    public static bool IsRegistableRecord(GAMEMODE mode)
    {
        switch (mode)
        {
            case GAMEMODE.INDIVIDUAL_CLASSIC:           //solo classic
            case GAMEMODE.INDIVIDUAL_BUBBLE:            //solo bubble
            case GAMEMODE.RANK_BUBBLE:                  //solo bubble
            case GAMEMODE.ZOMBIE_CLASSIC:               //undead classic
            case GAMEMODE.ZOMBIE_BUBBLE:                //undead bubble
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:  //rotation classic
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:   //rotation bubble

            //칭호 모드 추가
            case GAMEMODE.TITLE_CLASSIC:
            case GAMEMODE.TITLE_BUBBLE:
            case GAMEMODE.RANK_CLASSIC:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a fixed value per figure; F1, M2 and any other figure return 0.
    /// </summary>
    public static float GetDefaultHeadHeight(FIGURE _figure)
    {
        switch (_figure)
        {
            case FIGURE.M1:
                return 1.52f;

            case FIGURE.M3:
                return 0.556f;

            case FIGURE.M4:
                return 1.63f;

            case FIGURE.F2:
                return 1.284f;

            case FIGURE.F3:
                return 0.556f;

            case FIGURE.F4:
                return 1.4f;

            default:
                return 0f;
        }
    }
    /// <summary>
    /// Depends on the Android Java bridge. It gets the current activity from UnityPlayer and passes
    /// it to the static getHashKey method of the Java class given by name, returning its string.
    /// </summary>
    public static string GetHashKey()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass customCal = new AndroidJavaClass("com.solmelor.hashkeyfinder.MainActivity");
        string hashKey = customCal.CallStatic<string>("getHashKey", activity);
        
        return hashKey;
    }
    /// <summary>
    /// Same bridge call as GetHashKey, invoking getDexCrc and returning its string.
    /// </summary>
    public static string GetDexCrc()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass customCal = new AndroidJavaClass("com.solmelor.hashkeyfinder.MainActivity");
        string result = customCal.CallStatic<string>("getDexCrc", activity);
        return result;
    }

    /// <summary>
    /// Background name for a blueprint slot by rating. Secret blueprints use the figure of their
    /// first Optional entry, so an empty Optional list or a figure without a case leaves the empty
    /// string, as does any other rating.
    /// </summary>
    public static string GetSlotBgName(BlueprintInfo blueprintInfo)
    {
        string result = string.Empty;
        if (blueprintInfo.RatingType == RATING_TYPE.NORMAL)
        {
            result = "item_slot_blueprint";
        }
        else if (blueprintInfo.RatingType == RATING_TYPE.MAGIC)
        {
            result = "item_slot_magic_blueprint";
        }
        else if (blueprintInfo.RatingType == RATING_TYPE.SECRET)
        {
            if (blueprintInfo.Optional.Count > 0)
            {
                CreateItemInfo info = blueprintInfo.Optional[0];
                switch (info.Figure)
                {
                    case FIGURE.M1: result = "item_slot_print_m"; break;
                    case FIGURE.M3: result = "item_slot_print_m3"; break;
                    case FIGURE.M4: result = "item_slot_print_m4"; break;
                    case FIGURE.F2: result = "item_slot_print_f2"; break;
                    case FIGURE.F3: result = "item_slot_print_f3"; break;
                    case FIGURE.F4: result = "item_slot_print_f4"; break;
                }
            }
        }
        else if (blueprintInfo.RatingType == RATING_TYPE.EVENT)
        {
            result = "item_slot_event_blueprint";
        }
        return result;
    }

    /// <summary>
    /// Sets the slot sprite in priority order: blueprints via GetSlotBgName, materials by rating,
    /// brooch and table accessories by type, then the item's figure. An unknown figure only logs
    /// and leaves the previous sprite name; a null info does nothing.
    /// </summary>
    public static void SetItemTypeSprite(ItemInfo info, UISprite sprite)
    {
        if (info == null)
        {
            return;
        }
        switch (info.TableType)
        {
            case TABLE_TYPE.BLUEPRINT:
                sprite.spriteName = GetSlotBgName((BlueprintInfo)info);
                return;
            case TABLE_TYPE.MATERIAL:
                MaterialInfo material = (MaterialInfo)info;
                if (material.RatingType == RATING_TYPE.MAGIC)
                {
                    sprite.spriteName = "item_slot_magic_material";
                }
                else
                {
                    sprite.spriteName = "item_slot_material";
                }
                return;
            case TABLE_TYPE.ACCESSORY:
                AccessoryInfo accInfo = (AccessoryInfo)info;
                if (accInfo.Type == ACCESSORY_TYPE.BROOCH)
                {
                    sprite.spriteName = "item_slot_brooch";
                    return;
                }
                else if (accInfo.Type == ACCESSORY_TYPE.Table)
                {
                    sprite.spriteName = "item_slot_table_solo";
                    return;
                }
                else if (accInfo.Type == ACCESSORY_TYPE.TeamTable)
                {
                    sprite.spriteName = "item_slot_table_team";
                    return;
                }
                break;
        }

        switch (info.Figure)
        {
            case FIGURE.F1: sprite.spriteName = "item_slot_f1"; break;
            case FIGURE.F2: sprite.spriteName = "item_slot_f2"; break;
            case FIGURE.F3: sprite.spriteName = "item_slot_f3"; break;
            case FIGURE.F4: sprite.spriteName = "item_slot_f4"; break;
            case FIGURE.M1: sprite.spriteName = "item_slot_m1"; break;
            case FIGURE.M2: sprite.spriteName = "item_slot_m2"; break;
            case FIGURE.M3: sprite.spriteName = "item_slot_m3"; break;
            case FIGURE.M4: sprite.spriteName = "item_slot_m4"; break;
            case FIGURE.NONE:
            case FIGURE.COMMON: sprite.spriteName = "item_slot_unisex"; break;
            default: DEBUG.Log("존재하지 않는 체형");
                break;
        }
    }
    /// <summary>
    /// Makes the same choice as the two-argument overload and writes it to both the sprite and the
    /// button's normal sprite. For Table and TeamTable accessories, only the button is updated.
    /// </summary>
    public static void SetItemTypeSprite(ItemInfo info, UISprite sprite, UIButton button)
    {
        if (info == null)
        {
            return;
        }
        switch (info.TableType)
        {
            case TABLE_TYPE.BLUEPRINT:
                string bgName = GetSlotBgName((BlueprintInfo)info);
                sprite.spriteName = bgName;
                button.normalSprite = bgName;
                return;
            case TABLE_TYPE.MATERIAL:
                MaterialInfo material = (MaterialInfo)info;
                if (material.RatingType == RATING_TYPE.MAGIC)
                {
                    sprite.spriteName = "item_slot_magic_material";
                    button.normalSprite = "item_slot_magic_material";
                }
                else
                {
                    sprite.spriteName = "item_slot_material";
                    button.normalSprite = "item_slot_material";
                }
                return;
            case TABLE_TYPE.ACCESSORY:
                AccessoryInfo accInfo = (AccessoryInfo)info;
                if (accInfo.Type == ACCESSORY_TYPE.BROOCH)
                {
                    sprite.spriteName = "item_slot_brooch";
                    button.normalSprite = "item_slot_brooch";
                    return;
                }
                else if (accInfo.Type == ACCESSORY_TYPE.Table)
                {
                    button.normalSprite = "item_slot_table_solo";
                    return;
                }
                else if (accInfo.Type == ACCESSORY_TYPE.TeamTable)
                {
                    button.normalSprite = "item_slot_table_team";
                    return;
                }
                break;
        }
        switch (info.Figure)
        {
            case FIGURE.F1:
                sprite.spriteName = "item_slot_f1";
                button.normalSprite = "item_slot_f1";
                break;
            case FIGURE.F2:
                sprite.spriteName = "item_slot_f2";
                button.normalSprite = "item_slot_f2";
                break;
            case FIGURE.F3:
                sprite.spriteName = "item_slot_f3";
                button.normalSprite = "item_slot_f3";
                break;
            case FIGURE.F4:
                sprite.spriteName = "item_slot_f4";
                button.normalSprite = "item_slot_f4";
                break;
            case FIGURE.M1:
                sprite.spriteName = "item_slot_m1";
                button.normalSprite = "item_slot_m1";
                break;
            case FIGURE.M2:
                sprite.spriteName = "item_slot_m2";
                button.normalSprite = "item_slot_m2";
                break;
            case FIGURE.M3:
                sprite.spriteName = "item_slot_m3";
                button.normalSprite = "item_slot_m3";
                break;
            case FIGURE.M4:
                sprite.spriteName = "item_slot_m4";
                button.normalSprite = "item_slot_m4";
                break;
            case FIGURE.NONE:
            case FIGURE.COMMON:
                sprite.spriteName = "item_slot_unisex";
                button.normalSprite = "item_slot_unisex";
                break;
            default:
                DEBUG.Log("존재하지 않는 체형");
                break;
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle in place, from the last index down: each position n swaps with a random
    /// k in 0..n. Both Random.Range and System.Random.Next exclude the upper bound, hence n + 1. A
    /// given System.Random makes the order repeatable for a fixed seed. Arrays of length 0 or 1 are
    /// left as they are.
    /// </summary>
    public static void ShuffleList<T>(T[] array, System.Random systemRandom = null) where T : IComparable
    {
        int n = array.Length;
        while (n > 1)
        {
            --n;
            int k = systemRandom == null ? UnityEngine.Random.Range(0, n + 1) : systemRandom.Next(0, n + 1);
            T value = array[k];
            array[k] = array[n];
            array[n] = value;
        }
    }

    /// <summary>
    /// 1 to 4 become circled digits; any other index is written as a plain number.
    /// </summary>
    public static string GetQuizIndexToString(int index)
    {
        switch(index)
        {
            case 1: return "①";
            case 2: return "②";
            case 3: return "③";
            case 4: return "④";
            default: return index.ToString();
        }
    }

    /// <summary>
    /// Korean display name per quiz category; unknown categories give "None".
    /// </summary>
    public static string GetQuizCategoryName(EQuizCategory category)
    {
        string sCategory = null;
        switch (category)
        {
            case EQuizCategory.CurrenEvent:
                sCategory = "시사/교양";
                break;
            case EQuizCategory.Country:
                sCategory = "나라/지리";
                break;
            case EQuizCategory.Culture:
                sCategory = "문화예술";
                break;
            case EQuizCategory.Sport:
                sCategory = "스포츠";
                break;
            case EQuizCategory.Entertainment:
                sCategory = "엔터테인먼트";
                break;
            case EQuizCategory.History:
                sCategory = "역사";
                break;
            case EQuizCategory.Nonsense:
                sCategory = "넌센스";
                break;

            case EQuizCategory.FourCharacterIdiom:
                sCategory = "사자성어/고사성어";
                break;
            case EQuizCategory.Adage:
                sCategory = "속담";
                break;
            case EQuizCategory.Mathematics:
                sCategory = "수학";
                break;
            case EQuizCategory.Organism:
                sCategory = "생물";
                break;
            case EQuizCategory.ScienceAndIT:
                sCategory = "과학/IT";
                break;
            default:
                sCategory = "None";
                break;
        }
        return sCategory;
    }

    /// <summary>
    /// Only "QS_Prize", matched case-sensitively, returns true; any other name returns false.
    /// </summary>
    public static bool isLoopPlayFacial(string _emotionName)
    {
        switch(_emotionName)
        {
            case "QS_Prize":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// In the listed menu scenes, every accessory type returns true. Elsewhere, RARE_2, RIDING,
    /// DUALRIDING and EFFECT return false and all other types return true.
    /// </summary>
    public static bool isSpecialAccRndering(ACCESSORY_TYPE _type)
    {
        switch (SceneManager.NowScene)
        {
            case SCENE.LOGO:
            case SCENE.LOGIN:
            case SCENE.SELECTGENDER:
            case SCENE.LOBBY:
            case SCENE.WAITINGROOM:
            case SCENE.SHOP:
            case SCENE.SERVER_SELECT:
                return true;
        }

        switch (_type)
        {
            case ACCESSORY_TYPE.RARE_2:
            case ACCESSORY_TYPE.RIDING:
            case ACCESSORY_TYPE.DUALRIDING:
            case ACCESSORY_TYPE.EFFECT:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Server type from UID ranges: 100 to 199 is Novice, 200 to 299 Normal, 1000 to 1099 Quiz, and
    /// anything else Normal. Examples: 150 is Novice, 1050 Quiz and 500 Normal.
    /// </summary>
    public static ServerType GetServerType(uint uid)
    {
        ServerType sType = ServerType.Normal;
        if (uid >= 100 && uid < 200) sType = ServerType.Novice;
        else if (uid >= 200 && uid < 300) sType = ServerType.Normal;
        else if (uid >= 1000 && uid < 1100) sType = ServerType.Quiz;
        return sType;
    }

    /// <summary>
    /// Depth-first search that checks the node itself before its children and returns the first
    /// Transform whose name matches exactly. Enumerating a Transform yields all direct children,
    /// inactive ones too. Returns null when nothing matches.
    /// </summary>
    public static Transform FindChildByName(string ThisName, Transform ThisGObj)
    {
        if (ThisGObj.name == ThisName)
        {
            return ThisGObj.transform;
        }
        foreach (Transform child in ThisGObj)
        {
            Transform _ChildGObj = FindChildByName(ThisName, child);
            if (_ChildGObj != null)
                return _ChildGObj;
        }
        return null;
    }

    /// <summary>
    /// True for the three quiz modes: team, survival and king.
    /// </summary>
    public static bool IsQuizMode(GAMEMODE mode)
    {
        if (mode == GAMEMODE.QUIZ_TEAM || mode == GAMEMODE.QUIZ_SURVIVAL || mode == GAMEMODE.QUIZ_KING)
            return true;

        return false;
    }
}
