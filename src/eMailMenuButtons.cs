/// <summary>
/// Buttons, tabs and item slots of the mail windows.
/// </summary>
public enum eMailMenuButtons
{
    Tab_Gift,
    Tab_Letter,
    Tab_Pester,
    Tab_Breakup,

    Button_Send,
    Button_Recieve,
    Button_Delete,
    Button_Exit,

    Popup_Send,
    Popup_Receive,
    Popup_Reply,
    Popup_Delete,
    Popup_Accept,
    Popup_Close,
    Popup_Gift,
    Popup_Friends,

    Slot_Letter,
    Slot_Gift,
    Slot_Pester,
    Slot_Breakup,
    Slot_Beat,
    Slot_Cash,
    Slot_Exp,
    Slot_Gold,
    Slot_Love,
    Slot_LuckyCoin,
    Slot_Fam_Beat,
    Slot_Fam_Cash,

    Doggebi,
}
