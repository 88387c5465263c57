/*
 * Shows one of several renderers on an accessory, chosen by animation name, where
 * AnimationNames[i] pairs with RendererList[i]. Start hides them all. Play maps the requested name
 * to "Fix" when riding, or for a non-premium emotion, then enables the matching renderer and
 * disables the rest. Init must have been called with a CharRnd so that OnDestroy can detach from
 * it before destroying the renderers' objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PremiumAccessoryController : MonoBehaviour
{
	public List<string> AnimationNames = new List<string>();
	public List<Renderer> RendererList = new List<Renderer>();

	private int m_animationNameCount = 0;
	private CharRnd m_rnd;

	private void Start()
	{
		// The count comes from AnimationNames, so RendererList needs at least that many entries.
		m_animationNameCount = AnimationNames.Count;
		for( int i = 0; i < m_animationNameCount; i++ ) {
			RendererList[i].enabled = false;
		}
	}

	private void OnDestroy()
	{
		if( m_rnd != null ) {
			m_rnd.DeletePaCon( this );
		}
		for( int i = 0; i < m_animationNameCount; i++ ) {
			if( RendererList[i] != null ) {
				GameObject.Destroy( RendererList[i].gameObject );
			}
		}
	}

	public void Init( CharRnd rnd )
	{
		m_rnd = rnd;
	}

	public void Play( string animationName )
	{
	}

	public void Play( string animationName, bool onRide, bool isPremium = false )
	{
		// For example, "Emotion" with isPremium false becomes "Fix", and any other name becomes
		// "Fix" only while riding.
		if( animationName == "Emotion" ) {		//タイプがEmotionのアクセに限って
			if( isPremium == false ) {			//プレミアカード以外はRideの感情のみ適用しないようにさせたい
				animationName = "Fix";			//Fixに差し替える
			}
		}
		else {
			if( onRide == true ) {				//騎乗中ならFixに差し替える
				animationName = "Fix";
			}
		}

		Renderer _old = null;
		for( int i = 0; i < m_animationNameCount; i++ ) {
			if( animationName == AnimationNames[i] ) {
				RendererList[i].enabled = true;
				_old = RendererList[i];
			}
			else {
				//Fixに変換した物と重複した時、違う方を消しておく
				if( _old != RendererList[i] ) {
					RendererList[i].enabled = false;
				}
			}
		}
	}

	public void PlayFix()
	{
		// Works like Play with the name fixed to "Fix", skipping the ride and premium mapping.
		string animationName = "Fix";
		Renderer _old = null;
		for( int i = 0; i < m_animationNameCount; i++ ) {
			if( animationName == AnimationNames[i] ) {
				RendererList[i].enabled = true;
				_old = RendererList[i];
			}
			else {
				if( _old != RendererList[i] ) {
					RendererList[i].enabled = false;
				}
			}
		}
	}
}
