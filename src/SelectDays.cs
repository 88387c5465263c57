/*
 * Sends its DAY value to m_Taget's SelectDay handler when clicked.
 */
using UnityEngine;

public class SelectDays : MonoBehaviour
{
    public GameObject m_Taget;
    public DAY		  m_DayOption = DAY.Day1;    
	
	void OnClick()
	{
		m_Taget.SendMessage("SelectDay",m_DayOption);
	}
	
}
