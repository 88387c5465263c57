using UnityEngine;

/// <summary>
/// The new account's character (UITYPE.CREATE_CHARACTER): the player picks a gender, types a nickname and
/// confirms; the server makes the character (NetComponent_CreateCharacter) and the lobby opens. A refused
/// nickname leaves the window open for another. Child objects are looked up by name.
/// </summary>
public class CreateCharacterUI : MonoBehaviour
{
    const int NICKNAME_MIN = 2;
    const int NICKNAME_MAX = 12;

    private UIInput m_NameInput;
    private GameObject m_ConfirmButton;

    private GENDER m_Gender = GENDER.NONE;
    private NetComponent_CreateCharacter m_Create;

    void Awake()
    {
        m_NameInput = transform.FindChild("NameInput").GetComponent<UIInput>();
        transform.FindChild("MaleButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(SelectMale));
        transform.FindChild("FemaleButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(SelectFemale));
        UIButton confirm = transform.FindChild("ConfirmButton").GetComponent<UIButton>();
        confirm.onClick.Add(new EventDelegate(Confirm));
        // Confirming waits for a gender.
        m_ConfirmButton = confirm.gameObject;
        m_ConfirmButton.SetActive(false);
    }

    void OnDestroy()
    {
        if (m_Create != null)
            m_Create.Dispose();
    }

    public void SelectMale()
    {
        SelectGender(GENDER.MALE);
    }

    public void SelectFemale()
    {
        SelectGender(GENDER.FEMALE);
    }

    private void SelectGender(GENDER _gender)
    {
        m_Gender = _gender;
        m_ConfirmButton.SetActive(true);
    }

    public void Confirm()
    {
        if (m_Create != null || m_Gender == GENDER.NONE)
            return;

        string nickName = m_NameInput.value.Trim();
        if (nickName.Length == 0)
        {
            UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_InputName);
            return;
        }
        if (nickName.Length < NICKNAME_MIN || nickName.Length > NICKNAME_MAX)
        {
            UIManager.Inst.Popup_Message(TextEnum.CreateCharacter_NicknameLimit);
            return;
        }

        NetLoading.Inst.StartLoading();
        m_Create = new NetComponent_CreateCharacter();
        m_Create.SetCharacter(m_Gender, nickName);
        m_Create.SuccessCallback += CreateSuccess;
        m_Create.FailureCallback += CreateFailure;
        m_Create.OnEvent();
    }

    private void CreateSuccess()
    {
        NetLoading.Inst.EndLoading();
        m_Create.Dispose();
        m_Create = null;
        // A new character starts at the first level; the lobby reads the rest of its information.
        PlayerInfo.Inst.Level = 1;
        SceneManager.Inst.LoadScene(SCENE.LOBBY);
    }

    private void CreateFailure()
    {
        NetLoading.Inst.EndLoading();
        m_Create.Dispose();
        m_Create = null;
    }
}
