using UnityEngine.Purchasing;

/// <summary>
/// One product IAPHelper registers with the store.
/// </summary>
public class IAPProduct {
    public string productID;
    public ProductType productType;

    public IAPProduct(string productID, ProductType productType) {
        this.productID = productID;
        this.productType = productType;
    }
}
