/// <summary>
/// A checkbox inside a list row: a click on it toggles the parent PlayList_MusicItem's selection,
/// and AcitiveChecker shows or hides its child object named "Checker", which Awake expects to
/// exist.
/// </summary>
public class PlayList_Checker : UnityEngine.MonoBehaviour
{
    private PlayList_MusicItem m_item;
    private UnityEngine.GameObject m_checkerObject;

    private void Awake()
    {
        m_item = transform.GetComponentInParent<PlayList_MusicItem>();
        m_checkerObject = transform.Find("Checker").gameObject;
    }

    private void OnClick()
    {
        m_item.SelectItem();
    }

    public void AcitiveChecker(bool enable)
    {
        NGUITools.SetActive(m_checkerObject, enable);
    }
}
