/*
 * Toggle button that flips the inherited m_IsOpen on click, shows OnSpriteName or OffSpriteName,
 * and runs ToggleEvent in either case.
 */
using UnityEngine;

public class ToggleButton_Double : CustomToggleButton
{
	#region Public
	//버튼 이미지
	public string OnSpriteName;
	public string OffSpriteName;

	[HideInInspector]
	public EventDelegate ToggleEvent;
	#endregion

	#region Private
	private UISprite m_Sprite;
	#endregion

	#region MonoBehaviour Callback
	private void Awake()
	{
		m_Sprite = GetComponent<UISprite>();
	}
	#endregion
	
	#region GUI Callback
	protected override void OnClick()
	{	
		m_IsOpen = !m_IsOpen;
		
		if(m_IsOpen)
			Open();
		else
			Close();
	}

	protected override void Open()
	{
		m_Sprite.spriteName = OnSpriteName;
		// ToggleEvent is hidden from the Inspector, so code has to assign it before the first
		// click.
		ToggleEvent.Execute();
	}
	
	protected override void Close()
	{
		m_Sprite.spriteName = OffSpriteName;
		ToggleEvent.Execute();
	}
	#endregion

	#region   Public
	public bool IsOpen()
	{
		return m_IsOpen;
	}
	#endregion
}
