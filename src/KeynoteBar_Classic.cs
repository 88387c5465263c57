using UnityEngine;

/// <summary>
/// The classic keynote bar: eight slots (4 and, in a double mission, 4 more) whose keys are shown
/// while the mission runs. The manager hands in each slot's pattern, starts a line toward a slot
/// ahead of its window, opens and closes the window, and marks each key hit or missed. The keys
/// A and D stand for the left and right halves of the screen, S for a tap on the space beat;
/// they reach the manager as EventHub.InputCtrl.
/// The bar's window also carries the ready count shown before each mission (Ready_Classic).
/// </summary>
[RequireComponent(typeof(Ready_Classic))]
public class KeynoteBar_Classic : MonoBehaviour
{
    enum KEY_STATE
    {
        NONE,
        WAIT,
        SUCCESS,
        FAILURE,
    }

    const int SLOT_COUNT = 8;
    const int KEY_COUNT = 4;

    public GameObject m_Bar;

    KeyPattern_Classic[] m_Pattern = new KeyPattern_Classic[SLOT_COUNT];
    KEY_STATE[,] m_KeyState = new KEY_STATE[SLOT_COUNT, KEY_COUNT];
    bool[] m_LineOn = new bool[SLOT_COUNT];
    bool[] m_BeatOn = new bool[SLOT_COUNT];

    Transform[] m_Slot = new Transform[SLOT_COUNT];
    UISprite[,] m_KeySprite = new UISprite[SLOT_COUNT, KEY_COUNT];
    GameObject[] m_Line = new GameObject[SLOT_COUNT];
    GameObject[] m_Beat = new GameObject[SLOT_COUNT];

    void Awake()
    {
        Transform root = m_Bar != null ? m_Bar.transform : transform;
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            m_Slot[i] = root.Find("Slot" + i);
            if (m_Slot[i] == null)
            {
                continue;
            }
            for (int k = 0; k < KEY_COUNT; k++)
            {
                Transform key = m_Slot[i].Find("Key" + k);
                m_KeySprite[i, k] = key != null ? key.GetComponent<UISprite>() : null;
            }
            Transform line = m_Slot[i].Find("Line");
            m_Line[i] = line != null ? line.gameObject : null;
            Transform beat = m_Slot[i].Find("Beat");
            m_Beat[i] = beat != null ? beat.gameObject : null;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S))
        {
            EventHub.InputCtrl(INGAMECTRL_CLASSIC.LEFT);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            EventHub.InputCtrl(INGAMECTRL_CLASSIC.RIGHT);
        }
    }

    public void EnableKeynoteBar(bool _enable)
    {
        if (m_Bar != null)
        {
            NGUITools.SetActive(m_Bar, _enable);
        }
        if (!_enable)
        {
            for (int i = 0; i < SLOT_COUNT; i++)
            {
                m_LineOn[i] = false;
                m_BeatOn[i] = false;
                ShowObj(m_Line[i], false);
                ShowObj(m_Beat[i], false);
            }
        }
    }

    /// <summary>
    /// Shows a slot's keys, all waiting. A slot with no keys is hidden.
    /// </summary>
    public void SetKeynote(int _slot, KeyPattern_Classic _pattern)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT)
        {
            return;
        }
        m_Pattern[_slot] = _pattern;
        for (int k = 0; k < KEY_COUNT; k++)
        {
            bool used = _pattern != null && k < _pattern.Count && k < _pattern.Key.Length;
            m_KeyState[_slot, k] = used ? KEY_STATE.WAIT : KEY_STATE.NONE;
            UpdateKey(_slot, k);
        }
        if (m_Slot[_slot] != null)
        {
            NGUITools.SetActive(m_Slot[_slot].gameObject, _pattern != null && _pattern.Count > 0);
        }
    }

    /// <summary>
    /// The second half of a double mission takes the place of the slot that is being played.
    /// </summary>
    public void NextKeynote(int _slot, KeyPattern_Classic _pattern)
    {
        SetKeynote(_slot + 4, _pattern);
    }

    public void LineStart(int _slot, bool _isSpace)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT)
        {
            return;
        }
        m_LineOn[_slot] = true;
        ShowObj(m_Line[_slot], true);
    }

    public void StartBeat(int _slot, bool _isSpace)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT)
        {
            return;
        }
        m_BeatOn[_slot] = true;
        ShowObj(m_Beat[_slot], true);
    }

    /// <summary>
    /// Closes the slot's window; keys still waiting count as failed.
    /// </summary>
    public void EndBeat(int _slot, bool _isSpace)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT)
        {
            return;
        }
        m_BeatOn[_slot] = false;
        m_LineOn[_slot] = false;
        ShowObj(m_Beat[_slot], false);
        ShowObj(m_Line[_slot], false);
        for (int k = 0; k < KEY_COUNT; k++)
        {
            if (m_KeyState[_slot, k] == KEY_STATE.WAIT)
            {
                m_KeyState[_slot, k] = KEY_STATE.FAILURE;
                UpdateKey(_slot, k);
            }
        }
    }

    public void SuccessBeat(int _slot, uint _key)
    {
        SetKeyState(_slot, (int)_key, KEY_STATE.SUCCESS);
    }

    /// <summary>
    /// The failed key and every key after it in the slot are marked failed.
    /// </summary>
    public void FailureBeat(int _slot, uint _key)
    {
        for (int k = (int)_key; k < KEY_COUNT; k++)
        {
            if (GetKeyState(_slot, k) == KEY_STATE.WAIT)
            {
                SetKeyState(_slot, k, KEY_STATE.FAILURE);
            }
        }
    }

    public void SuccessSpace(int _slot)
    {
        SetKeyState(_slot, 0, KEY_STATE.SUCCESS);
    }

    public void FailureSpace(int _slot)
    {
        SetKeyState(_slot, 0, KEY_STATE.FAILURE);
    }

    KEY_STATE GetKeyState(int _slot, int _key)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT || _key < 0 || _key >= KEY_COUNT)
        {
            return KEY_STATE.NONE;
        }
        return m_KeyState[_slot, _key];
    }

    void SetKeyState(int _slot, int _key, KEY_STATE _state)
    {
        if (_slot < 0 || _slot >= SLOT_COUNT || _key < 0 || _key >= KEY_COUNT)
        {
            return;
        }
        if (m_KeyState[_slot, _key] == KEY_STATE.NONE)
        {
            return;
        }
        m_KeyState[_slot, _key] = _state;
        UpdateKey(_slot, _key);
    }

    void UpdateKey(int _slot, int _key)
    {
        UISprite sprite = m_KeySprite[_slot, _key];
        if (sprite == null)
        {
            return;
        }
        KEY_STATE state = m_KeyState[_slot, _key];
        NGUITools.SetActive(sprite.gameObject, state != KEY_STATE.NONE);
        if (state == KEY_STATE.NONE)
        {
            return;
        }
        KEYNOTETYPE_CLASSIC type = m_Pattern[_slot].Key[_key];
        string name = "key_" + type.ToString().ToLower();
        switch (state)
        {
            case KEY_STATE.SUCCESS:
                name += "_success";
                break;
            case KEY_STATE.FAILURE:
                name += "_fail";
                break;
        }
        sprite.spriteName = name;
    }

    static void ShowObj(GameObject _obj, bool _show)
    {
        if (_obj != null)
        {
            NGUITools.SetActive(_obj, _show);
        }
    }
}
