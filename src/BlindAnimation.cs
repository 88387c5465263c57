/*
 * Copies the public alpha field onto a UI widget every frame while an Animation plays, so the
 * animation fades the widget through that field; stopping resets both to zero.
 */
using UnityEngine;

public class BlindAnimation : MonoBehaviour
{
	public UIWidget targetWidget;
    public Animation anim;
    public float alpha;

    public Color widgetColor
	{
		get
		{
			Color val = Color.white;
            if (targetWidget != null) 
            {
                val = targetWidget.color;
            }
			return val;
		}
		set
		{
			if (targetWidget != null) 
                targetWidget.color = value;
		}
	}   

	public void Update()
	{
        if (anim.isPlaying)
        {
            targetWidget.alpha = alpha;
        }
    }

	public void PlayAnim()
	{
        anim.Play();
	}

	public void StopAnim()
	{
        anim.Stop();
        targetWidget.alpha = 0f;
        alpha = 0f;
	}
}
