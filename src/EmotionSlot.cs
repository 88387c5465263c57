/*
 * Shows one emotion in a tab grid: its name, an icon from an asset bundle, and either a usage
 * count label or a buy option. SetEmotion must run first, since it stores the EmotionInfo that ID,
 * UpdateItem, ChangeCount, OnClick and the purchase coroutine read. A click either opens the
 * common purchase popup for shop slots or asks the owning EmotionUI to play the emotion, and
 * destroying a slot that was set up unloads its bundle.
 */
using UnityEngine;
using System.Collections;

public class EmotionSlot : MonoBehaviour
{
	public MoveLabel ItemNameLabel;
	public UILabel CountLabel;
	public UITexture ItemIconTexture;
	public GameObject BuyingOption;
	public EmotionUI EmotionUI;

	private EmotionInfo Info;
	private EMOTION_TYPE m_EmotionType;

	public int ID { get { return Info.ID; } }

	private string m_Indefinite { get { return TextManager.Inst.GetText( TextEnum.Expiration_Indefinite ); } }
	private string m_Time { get { return TextManager.Inst.GetText( TextEnum.Item_Time ); } }
	private string m_Times { get { return TextManager.Inst.GetText( TextEnum.Item_Times ); } }

	/// <summary>
	/// Redraws the count label from the stored info and does nothing before SetEmotion. Example
	/// with LimitCount 5: Count 5 or more shows Max, Count 1 or 0 uses the singular time text, and
	/// Count 3 uses the plural one.
	/// </summary>
	public void UpdateItem()
	{
		if( null == Info )	return;

		if( Info.Permanent )
		{
			CountLabel.text = m_Indefinite;
		}
		else
		{
			if( Info.Count >= Info.LimitCount )
			{
				CountLabel.text = "Max";
			}
			else
			{
				var text = ( Info.Count <= 1 ) ? m_Time : m_Times;
				CountLabel.text = string.Format( text, Info.Count );
			}
		}
	}

	public void SetEmotion( EmotionInfo _info, EMOTION_TYPE type )
	{
		ItemNameLabel.text = _info.EmotionStr;
		AssetBundleLoader.Inst.LoadTexture( _info.ABInfo, string.Empty, AssetBundleLoader.Inst.ID, LoadedTexture );

		if( type == EMOTION_TYPE.SHOP )
		{
			BuyingOption.SetActive( true );
			CountLabel.gameObject.SetActive( false );
		}
		else
		{
			BuyingOption.SetActive( false );
			CountLabel.gameObject.SetActive( true );
		}

		if( _info.Permanent )
		{
			CountLabel.text = m_Indefinite;
		}
		else
		{
			if( _info.Count >= _info.LimitCount )
			{
				CountLabel.text = "Max";
			}
			else
			{
				var text = ( _info.Count <= 1 ) ? m_Time : m_Times;
				CountLabel.text = string.Format( text, _info.Count );
			}
		}
		// Info is stored only after the label is drawn, so the label code above reads the
		// parameter rather than the field.
		Info = _info;
		m_EmotionType = type;
	}

	public EmotionInfo GetInfo() { return Info; }

	void OnDestroy()
	{
		if( Info != null )
			AssetBundleLoader.Inst.UnloadAsset( Info.ABInfo );
	}

	void LoadedTexture( Texture _texture, string _str )
	{
		ItemIconTexture.mainTexture = _texture;
	}

	public void ChangeCount( int _count )
	{
		if( _count >= Info.LimitCount )
		{
			CountLabel.text = "Max";
		}
		else
		{
			var text = ( _count <= 1 ) ? m_Time : m_Times;
			CountLabel.text = string.Format( text, _count );
		}
	}

	public void Permanent()
	{
		CountLabel.text = TextManager.Inst.GetText( TextEnum.Expiration_Indefinite );
	}

	public void SetCountLabel( string str )
	{
		CountLabel.text = str;
	}

	/// <summary>
	/// Shop slots start the purchase flow; otherwise the emotion's own type picks the EmotionUI
	/// call, with group and together types both sent as group proposals.
	/// </summary>
	void OnClick( )
	{
		if( m_EmotionType == EMOTION_TYPE.SHOP )
		{
			StartCoroutine( Co_WaitForBuyingOption( ) );
		}
		else
		{
			if( Info.Type == EMOTION_TYPE.GROUP )
			{
				EmotionUI.PlayGroupEmotion( Info );
			}
            else if (Info.Type == EMOTION_TYPE.TOGETHER)
            {
                EmotionUI.PlayGroupEmotion(Info);
            }
            else if ( Info.Type == EMOTION_TYPE.FUNCTION )
			{
				EmotionUI.PlayFunction( Info );
			}
			else
			{
				EmotionUI.PlayEmotion( Info );
			}
		}
	}

	public void Buying()
	{
		StartCoroutine( Co_WaitForBuyingOption( ) ); 
	}

	/// <summary>
	/// Shows the loading indicator, requests the common buying popup and polls at each end of frame
	/// until it is loaded, then gives it this slot's object and an item built from ServerSendSN.
	/// </summary>
	IEnumerator Co_WaitForBuyingOption( )
	{
		NetLoading.Inst.StartLoading( );

		UIManager.Inst.CreateUI( UITYPE.BUYINGOPTION_COMMON );

		while( false == UIManager.Inst.Loaded(UITYPE.BUYINGOPTION_COMMON) )
		{
			yield return Yielders.EndOfFrame;
		}
		
		NetLoading.Inst.EndLoadingImmediately(false);

		BuyingOptionCommon buyingOption = UIManager.Inst.UIObj( UITYPE.BUYINGOPTION_COMMON ).GetComponent<BuyingOptionCommon>();
		
		buyingOption.SetTaget( gameObject );

		buyingOption.SetInfo( new ItemTableClass( TABLE_TYPE.GENERAL, Info.ServerSendSN ), true, 0 );
	}
}
