/*
 * Extends the NGUI spring panel so that moving the scroll transform also shifts the panel's clip
 * offset the opposite way, and so that finishing raises onCustomFinished after onFinished. End
 * snaps at once, and Reset snaps to zero.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CustomSpringPanel : SpringPanel 
{
	public delegate void OnCustomFinished();
	public OnCustomFinished onCustomFinished;
	
	protected override void AdvanceTowardsPosition ()
	{
		float deltaTime = RealTime.deltaTime;	
		bool eoSTransmission = false;
		
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(mTrans.localPosition, target, strength, deltaTime);
		
		// A squared distance below 0.01 means within 0.1 units; the panel snaps to target and
		// disables itself, which stops further updates.
		if((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			eoSTransmission = true;
		}
		
		mTrans.localPosition = after;
		Vector3 offset = after - before;
		
		// Moving the transform by (0, 30) lowers the clip offset's Y by 30, so the clipped view
		// stays put while the content scrolls.
		Vector2 co = mPanel.clipOffset;
		co.x -= offset.x;
		co.y -= offset.y;
		mPanel.clipOffset = co;
		
		if(mDrag != null)
		{
			mDrag.UpdateScrollbars(false);
		}
		
		if(eoSTransmission)
		{
			// current is set only while the callbacks run, so handlers can tell which spring
			// finished.
			current = this;
			if(onFinished != null)
			{
				onFinished();
			}			
			if(null != onCustomFinished)
			{
				onCustomFinished();
			}
			
			current = null;
		}
	}
	
	public void Reset()
	{	
		// This returns early because End dereferences mTrans.
		if(null == mTrans)
		{
			return;
		}
		
		target = Vector3.zero;
		End();	
	}
	
	/// <summary>
	/// Unlike AdvanceTowardsPosition, this jumps straight to target and always raises both finish
	/// callbacks, even when already there.
	/// </summary>
	public void End()
	{	
		bool eoSTransmission = false;
		
		Vector3 before = mTrans.localPosition;
		
		enabled = false;
		eoSTransmission = true;
		mTrans.localPosition = target;
		
		Vector3 offset = target - before;
		
		Vector2 co = mPanel.clipOffset;
		co.x -= offset.x;
		co.y -= offset.y;
		mPanel.clipOffset = co;
		
		if(mDrag != null)
		{
			mDrag.UpdateScrollbars(false);
		}
		
		if(eoSTransmission)
		{
			current = this;
			if(onFinished != null)
			{
				onFinished();
			}			
			if(null != onCustomFinished)
			{
				onCustomFinished();
			}
			
			current = null;
		}
	}
}
