/*
 * Holds an item popup's widgets and runs CommitEvent when Commit is called.
 */
using UnityEngine;

public class TutorialItemPopup : MonoBehaviour 
{
	public UISprite ItemBackground;
	public UITexture ItemImage;
	public UILabel ItemValueLabel;
	public UILabel CommentLabel;

	public EventDelegate CommitEvent;
	
	public void Commit()
	{
		CommitEvent.Execute();
	}
}
