/*
 * Slideshow that shows each texture of ImageList in turn, three seconds apart, and removes itself
 * after the last one or on a click.
 */
using UnityEngine;

public class StaffRoll : MonoBehaviour
{
    public UITexture MainTexture;
    public Texture[] ImageList;

    private int m_maxIndex;
    private int m_index;

    private void Start()
    {
        m_maxIndex = ImageList.Length;
        ChangeNextImage();

        InvokeRepeating("ChangeNextImage", 3f, 3f);
    }

    private void ChangeNextImage()
    {
        // With N images, Start shows the first, and the N-th repeat lands here and closes, three
        // seconds after the last image appeared.
        if (m_maxIndex <= m_index)
        {
            Close();
            return;
        }

        MainTexture.mainTexture = ImageList[m_index++];
        MainTexture.MakePixelPerfect();
    }

    private void OnClick()
    {
        Close();
    }

    private void Close()
    {
        // The repeating call is cancelled before the UI is removed so no further tick runs.
        CancelInvoke();

        SceneManager.Inst.RemoveUI_AddScene(UITYPE.STAFF_ROLL);
    }
}
