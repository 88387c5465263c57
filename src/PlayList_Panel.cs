/// <summary>
/// The now-playing strip. Update polls the jukebox state each frame and reacts only when it
/// changes, toggling the pause text and mask. A press records the touch point, and the release
/// decides between a swipe that skips the track and a tap that pauses.
/// </summary>
public class PlayList_Panel : UnityEngine.MonoBehaviour
{
    public JukeBoxCtrl JBCtrl;
    public MoveLabel Label;

    public UISprite PauseMask;

    private UnityEngine.Vector2 m_touchPos;

    private JukeBox.eJukeBoxState m_jukeboxState;

    private void Update()
    {
        // Reacting only to changes means each entry into Pause runs the toggle once.
        if (SoundManager.JukeBox.JukeBoxState == m_jukeboxState)
        {
            return;
        }

        m_jukeboxState = SoundManager.JukeBox.JukeBoxState;
        switch (m_jukeboxState)
        {
            case JukeBox.eJukeBoxState.Pause:
                // Entering Pause flips PauseText rather than setting it, and the mask follows the
                // new value.
                Label.PauseText = !Label.PauseText;
                if (Label.PauseText)
                    PauseMask.alpha = 1;
                else
                    PauseMask.alpha = 0;
                break;
            case JukeBox.eJukeBoxState.Play:
                Label.PauseText = false;
                PauseMask.alpha = 0;
                break;
        }
    }

    private void OnPress(bool _press)
    {
        if (_press)
        {
            m_touchPos = UICamera.lastEventPosition;
        }
        else
        {
            // The value is positive when the finger moved left; a press at x 300 released at 260
            // gives 40, which calls Forward.
            float _swip = m_touchPos.x - UICamera.lastEventPosition.x;

            if (_swip >= 25 || _swip <= -25)
            {
                if (_swip > 0)
                {
                    DragScroll(true);
                }
                else
                {
                    DragScroll(false);
                }
            }
            else
            {
                // A tap needs less than 25 pixels of movement on both axes.
                if (UnityEngine.Mathf.Abs(m_touchPos.y - UICamera.lastEventPosition.y) < 25)
                {
                    CustomClick();
                }
            }
        }
    }

    private void CustomClick()
    {
        JBCtrl.Pause();
    }

    private void DragScroll(bool isNext)
    {
        if (isNext)
        {
            JBCtrl.Forward();
        }
        else
        {
            JBCtrl.Rewind();
        }
    }
}
