using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button that closes a set of objects (a drop-down of choices) when tapped; a choice inside
/// calls CallOnClick to close it after picking.
/// </summary>
public class CustomCloseObjectsButton : MonoBehaviour
{
    public GameObject[] m_CloseObjects;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        CallOnClick();
    }

    public void CallOnClick()
    {
        for (int i = 0; i < m_CloseObjects.Length; i++)
        {
            if (m_CloseObjects[i] != null)
                m_CloseObjects[i].SetActive(!m_CloseObjects[i].activeSelf);
        }
        EventDelegate.Execute(onClick);
    }
}
