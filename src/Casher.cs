/*
 * Wraps Unity IAP for a fixed list of consumable products. The constructor stores the IDs and
 * starts initialization; the store later calls OnInitialized, which supplies the controller and
 * extensions. Purchases are only possible after that callback. BuyProductID maps a 1-based item
 * number to a product ID and starts a purchase. The store answers through ProcessPurchase, which
 * validates the receipt, saves it in PlayerPrefs and raises EventHub.PurchaseIAP, or through
 * OnPurchaseFailed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class Casher : IStoreListener
{
    private readonly List< string > m_productIDList = new List< string >();

    public Casher( List<string> productIDList )
    {
        // Replaces the initializer's empty list with the caller's list object, so later changes to
        // that list change the lookups here.
        m_productIDList = productIDList;

        InitializePurchasing();
    }

    private IStoreController storeController = null;
    private IExtensionProvider extensionProvider = null;

    // We no longer need to hardcode Product IDs into Activity code. We may load them from an external source 
    // such as a remote config server or from an embedded file.

    public bool IsInitialized()
    {
        // Both are null until OnInitialized assigns them together.
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {
        // Becomes a no-op only once OnInitialized has run; a call made before that callback
        // arrives starts initialization again.
        if ( IsInitialized() )
            return;

        var googlePlay = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance( googlePlay );

        // Every ID is registered as Consumable.
        for ( int i = 0; i < m_productIDList.Count; ++i )
            builder.AddProduct( m_productIDList[ i ], ProductType.Consumable );

        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed on
        // this object.
        UnityPurchasing.Initialize( this, builder );
    }


    public void OnInitialized( IStoreController sc, IExtensionProvider ep )
    {
        storeController = sc;
        extensionProvider = ep;
    }

    public void OnInitializeFailed( InitializationFailureReason reason )
    {
        Debug.LogError( reason.ToString() );

        UIManager.Inst.Popup_OK( reason.ToString(), 0, 150, null);

        // After the reason popup, the charge-cash UI is removed.
        SceneManager.Inst.RemoveUI_AddScene( UITYPE.CHARGE_CASH );
    }

    public void BuyProductID( int itemID, string payload )
    {
        // itemID is 1-based, so 1 selects m_productIDList[0]. Values of 0 or above Count throw
        // here, outside the try.
        string productId = m_productIDList[ itemID - 1];

        // Any exception inside is discarded, so the caller gets no purchase and no event.
        try
        {
            if ( IsInitialized() )
            {
                Product product = storeController.products.WithID( productId );

                if ( product != null && product.availableToPurchase )
                {
                    storeController.InitiatePurchase( product, payload);
                }
            }
        }
        catch ( Exception )
        {
        }
    }

    public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs args )
    {
        // Builds a local receipt validator from the tangle data and the bundle identifier.
        var validator = new CrossPlatformValidator( GooglePlayTangle.Data(),
                     AppleTangle.Data(), Application.bundleIdentifier );

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            validator.Validate( args.purchasedProduct.receipt );
        }
        catch ( IAPSecurityException )
        {
            // A receipt that fails validation leaves the transaction Pending with the store, and
            // no event is raised.
            return PurchaseProcessingResult.Pending;
        }

        string receipt = "";

        // My Store에서 구매
        if ( m_productIDList.Contains( args.purchasedProduct.definition.id ) )
        {
            // The receipt and a 0 flag are written before the event is raised.
            receipt = args.purchasedProduct.receipt;

            // 계산중 게임 껐다 켜지면 영수증 체크 한번하게 한다
            PlayerPrefs.SetString( "IAP_RECEIPT", receipt );
            PlayerPrefs.SetInt( "IAP_SUCCESS", 0 );

            EventHub.PurchaseIAP( true, receipt );
        }
        else
        {
            // Products not in the list are also left Pending.
            return PurchaseProcessingResult.Pending;
        }

        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Uses the same event as a success, with false and the reason text in place of the receipt.
    /// </summary>
    public void OnPurchaseFailed( Product product, PurchaseFailureReason failureReason )
    {
        // 영수증 팝업 표시
        EventHub.PurchaseIAP( false, failureReason.ToString() );
    }

    public void RestorePurchases()
    {
        if ( !IsInitialized() )
        {
            return;
        }

        // Restoring only runs on iOS and macOS players. On other platforms, and before
        // initialization, nothing happens, and the restore result is ignored.
        if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer )
        {
            IAppleExtensions apple = extensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions( ( bool result ) => { } );
        }
    }
}
