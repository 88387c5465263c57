/// <summary>
/// Sound effects SoundManager loads into its native pool. The value is the pool slot, so the
/// members follow the order of SoundManager's loads, 0 to 44, and the member count sizes the pool;
/// a new sound is added at the end together with its load.
/// </summary>
public enum eSoundEffect
{
    SE_Snap = 0,        // KS_Snap
    SE_Clap1,           // KS_Clap
    SE_Clap2,           // KS_Clap2
    SE_Touch,           // Touch
    SE_Crazy,           // Crazy
    SE_Miss,            // Miss
    SE_Drag,            // Drag
    SE_Ready,           // Ready
    SE_Go,              // Go
    SE_Blueprint_01,    // SE_Blueprint_01-1
    SE_Blueprint_02,    // SE_Blueprint_02-1
    SE_Blueprint_03,    // SE_Blueprint_03-1
    SE_Box_Open_01,     // SE_Box_Open_01-1
    SE_Box_Open_02,     // SE_Box_Open_01-2
    SE_ItemBuy_01,      // SE_Button_Buy_01
    SE_ItemBuy_02,      // SE_Button_Buy_02
    SE_Attendance,      // SE_Check_Attendance_01
    SE_ItemGet,         // SE_Result_Itemget_01
    SE_ButtonType1,     // SE_Button_Touch_01
    SE_LevelUp,         // level_up
    SE_Title_Winner,    // Title_Applause
    SE_Title_FullWow,   // Title_Fullwow
    SE_Title_Select1,   // Title_Select
    SE_Title_Select2,   // Title_Select2
    SE_Title_Vote,      // Title_Vote
    SE_SMTB_Win,        // SMTB_win
    SE_SMTB_End,        // SMTB_end
    SE_SMTB_Roll,       // SMTB_slotmachine
    SE_SMTB_Intro,      // SMTB_intro
    SE_BS_Intro,        // BS_Intro
    SE_BS_Bomb,         // BS_Bomb
    SE_BS_Siren,        // BS_Siren
    SE_BS_Shield,       // BS_Shield
    SE_BS_Outro,        // BS_Ending
    Meeting_Arrow,      // Meeting_Arrow
    Meeting_Fail,       // Meeting_Fail
    Meeting_Success,    // Meeting_Success
    Meeting_Select,     // Meeting_Select
    Meeting_MoveArrow,  // Meeting_MovingArrow
    Meeting_NoArrow,    // arrow_X
    Roll_Lock,          // Roll_Lock
    Zombie_Siren,       // zombie_appear
    Zombie_Scrach,      // zombie_attack
    Gain_Coin,          // Get_Coin
    Gain_Star,          // Get_Star
}
