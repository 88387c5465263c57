using UnityEngine;

// 이 컴퍼넌트는 노트 위에 올라간다.
// OnPress event받기 전용 컴포넌트이며
// OnPress event를 통해 KeyNote(TutorialBubbleKeynote)에게 판을 넘겨준다.
// 때문에 이 컴포넌트의 유무는 Touch가 가능하느냐 에 대한 여부와 관련되어있다.
public class TutorialBubbleKeynoteHead : MonoBehaviour 
{
    /// <summary>
    /// Receives the press state forwarded from NGUI's OnPress on the note's collider.
    /// </summary>
    public TutorialBubbleKeynote KeynoteMain;

    // NGUI에서 호출하는 OnPress 이벤트.
    // bool값은 현재 누르고 있는지, 손을 뗐는지를 나타낸다.
    private void OnPress(bool onPress)
    {
        KeynoteMain.JudgeClick(onPress);
    }
}
