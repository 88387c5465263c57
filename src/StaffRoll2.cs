/*
 * Plays a credits sequence that cross-fades through Textures while scrolling the StaffRoll label
 * upward. Two UITexture slots take turns: the slot receiving the next image fades in and the other
 * fades out, with each image held for m_time (3 s). The last texture is then drawn on top and held
 * for one more interval. Afterwards, or on a click, Close clears both textures and removes the
 * STAFF_ROLL2 UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaffRoll2 : MonoBehaviour 
{
	public Texture[]	Textures;
	public UITexture	MainTexture1 = null;
	public UITexture	MainTexture2 = null;
	public TweenAlpha	Alpha1 = null;
	public TweenAlpha	Alpha2 = null;
	public UILabel		StaffRoll = null;
	public UIPanel		RollPanel = null;

	private int			m_textureLength = 0;

	private bool		m_mainTexture1 = true;

	private float		m_labelY = 0.0f;
	private float		m_labelHeight = 0.0f;
	private float		m_viewHeight = 0.0f;

	private readonly float m_time = 3.0f;

	private Coroutine	m_coroutine = null;

	void Awake()
	{
		// 스태프 롤 
		StaffRoll.text = TextManager.Inst.GetText( TextEnum.GeniusCredit );
	}

	// Use this for initialization
	void Start () 
	{
		m_textureLength = Textures.Length;

		m_labelY = StaffRoll.transform.localPosition.y;
		m_labelHeight = StaffRoll.height;
		m_viewHeight = RollPanel.height;

		// 크레딧 재생.
		PlayCredits();
	}

	void PlayCredits()
	{
		if( m_coroutine != null )
			StopCoroutine( m_coroutine );

		m_coroutine = StartCoroutine( IPlayCredits() );
	}

	IEnumerator IPlayCredits()
	{
		// Waits one frame before the sequence begins.
		yield return null;

		int		index = 0;
		// All but the last texture share the scroll time: with 5 textures endTime is 12 s, images
		// 0 to 3 appear at 0, 3, 6 and 9 s, and index 4 becomes the final image. With one texture
		// endTime is 0 and the loop is skipped.
		float	endTime = ( m_textureLength - 1 ) * m_time;
		float	nextImageTime = 0.0f;

		float	currentTime = 0.0f;

		Transform trans = StaffRoll.transform;
		float x = trans.localPosition.x;
		float z = trans.localPosition.z;

		// Total rise over endTime is the label's height plus the panel's height, measured from the
		// label's starting y.
		float height = m_labelHeight + m_viewHeight;
		trans.localPosition = new Vector3( x, m_labelY, z );

		// 이미지를 돌려보자.
		while( currentTime < endTime )
		{
			if( nextImageTime <= currentTime )
			{
				if( m_mainTexture1 )				
				{
					MainTexture1.mainTexture = Textures[index];
					MainTexture1.MakePixelPerfect();
					Alpha1.PlayForward();
					Alpha2.PlayReverse();
				}
				else
				{
					MainTexture2.mainTexture = Textures[index];
					MainTexture2.MakePixelPerfect();
					Alpha2.PlayForward();
					Alpha1.PlayReverse();
				}
				// Alternates slots, so each new image fades in over the one fading out.
				m_mainTexture1 = !m_mainTexture1;
				index++;
				nextImageTime = index * m_time;
			}

			yield return null;

			currentTime += Time.deltaTime;

			// Runs from 0 to about 1 over endTime; it can slightly exceed 1 on the last frame.
			float percent = ( currentTime / endTime );
			float moveY = percent * height;

			trans.localPosition = new Vector3( x, m_labelY + moveY, z );
		}

		// 마지막 이미지 (제작3팀 이미지)
		if( m_mainTexture1 )				
		{
			// Depth 2 draws the final image above the other slot. Textures must hold at least one
			// entry, since this reads Textures[index].
			MainTexture1.depth = 2;
			MainTexture1.mainTexture = Textures[index];
			MainTexture1.MakePixelPerfect();
			Alpha1.PlayForward();
		}
		else
		{
			MainTexture2.depth = 2;
			MainTexture2.mainTexture = Textures[index];
			MainTexture2.MakePixelPerfect();
			Alpha2.PlayForward();
		}


		// Holds the final image for one more m_time before closing.
		endTime += m_time;
		while( currentTime < endTime)
		{
			yield return null;
			currentTime += Time.deltaTime;
		}

		// 끄자
		Close();


	}

	void OnClick()
	{
		Close();
	}
	
	void Close ()
	{
		MainTexture1.mainTexture = null;
		MainTexture2.mainTexture = null;

		if( SceneManager.Inst != null )
		{
			SceneManager.Inst.RemoveUI_AddScene( UITYPE.STAFF_ROLL2);
		}
	}
}
