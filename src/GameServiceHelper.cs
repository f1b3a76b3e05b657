using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store and Play Games sign-in, added to the PlayerData object. Every row of the purchase table
/// is sold as a consumable; a processed purchase is credited through PurchasedData.
/// </summary>
public class GameServiceHelper : MonoBehaviour {
    public static GameServiceHelper instance;

    private IAPHelper m_iapHelper = new IAPHelper();
    private GoogleServiceHelper m_googleService;

    void Awake() {
        instance = this;

        var products = new List<IAPProduct>();
        foreach (var cfg in PurchaseConfigs.Instance().GetAllConfigs()) {
            products.Add(new IAPProduct(cfg.m_productID, ProductType.Consumable));
        }
        m_iapHelper.onHandlePurcase = OnPurchased;
        m_iapHelper.Init(products, null);

        m_googleService = new GoogleServiceHelper();
        m_googleService.Login(null, null);
    }

    private PurchaseProcessingResult OnPurchased(PurchaseEventArgs e) {
        PurchasedData.Instance.PurchaseCallBack(e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void BuyItem(string productId) {
        m_iapHelper.BuyProductByID(productId);
    }
}
