using UnityEngine;

/// <summary>
/// Warning window of the login steps (server check, update notice). After Init(0) its button
/// quits the game; a window shown without Init only closes.
/// </summary>
public class LoginWarningWindow : MonoBehaviour
{
    public UILabel m_Label;
    public UIButton m_OkButton;

    /// <summary> -1: the button closes the window; 0: the button quits the game. </summary>
    private int m_Type = -1;

    void Awake()
    {
        m_OkButton.onClick.Add(new EventDelegate(OnOk));
        CustomFunction.ChangeTopLayer(gameObject);
    }

    public void SetText(string _text)
    {
        m_Label.text = _text;
    }

    public void Init(int _type)
    {
        m_Type = _type;
        gameObject.SetActive(true);
    }

    public void OnOk()
    {
        if (m_Type == 0)
        {
            Application.Quit();
        }
        Destroy(gameObject);
    }
}
