using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's saved outfits (coordinations), kept on the device per player: five per slot page,
/// one more page for each slot level bought. Saving or deleting refreshes an open coordination
/// window.
/// </summary>
public class CoordinationManager : MonoBehaviour
{
    public static CoordinationManager Inst;

    private const string KEY = "Coordination_";
    private const char SEPARATOR = '|';

    private List<FigureChar> m_InfoList;

    private string Key
    {
        get { return KEY + PlayerInfo.Inst.m_UID; }
    }
    /// <summary> How many outfits may be kept. </summary>
    private int Capacity
    {
        get { return GameDefine.CoordinationSlot * (1 + (int)PlayerInfo.Inst.CoordiSlotLevel); }
    }

    void Awake()
    {
        Inst = this;
    }
    void OnDestroy()
    {
        if (Inst == this)
            Inst = null;
    }

    /// <summary> The saved outfits, oldest first. </summary>
    public List<FigureChar> GetInfoList()
    {
        if (m_InfoList == null)
        {
            m_InfoList = new List<FigureChar>();
            string saved = PlayerPrefs.GetString(Key, string.Empty);
            if (saved.Length > 0)
            {
                string[] entries = saved.Split(SEPARATOR);
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i].Length > 0)
                        m_InfoList.Add(CustomFunction.GetFigure(entries[i]));
                }
            }
        }
        return m_InfoList;
    }

    /// <summary> Keeps a copy of the outfit, unless every slot is taken. </summary>
    public void Save(FigureChar _figure)
    {
        List<FigureChar> list = GetInfoList();
        if (list.Count >= Capacity)
        {
            UIManager.Inst.Popup_Message(TextEnum.Coordination_Error01);
            return;
        }
        list.Add(CustomFunction.CopyFigureChar(_figure));
        Write();
        UIManager.Inst.Popup_Message(TextEnum.Coordination_Save);
    }

    public void Delete(FigureChar _figure)
    {
        if (GetInfoList().Remove(_figure))
            Write();
        else
            UIManager.Inst.Popup_Message(TextEnum.Coordination_Error02);
    }

    private void Write()
    {
        string[] entries = new string[m_InfoList.Count];
        for (int i = 0; i < entries.Length; i++)
            entries[i] = CustomFunction.CostumeConverter(m_InfoList[i]);
        PlayerPrefs.SetString(Key, string.Join(SEPARATOR.ToString(), entries));
        PlayerPrefs.Save();

        CoordinationUI ui = FindObjectOfType<CoordinationUI>();
        if (ui != null)
            ui.RenderingUpdate();
    }
}
