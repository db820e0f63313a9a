/*
 * Pairs a store product identifier and coin reward with billing product details attached later.
 */
using System;
using VoxelBusters.NativePlugins;

[Serializable]
public class IAPShopInfo
{
    public string ProductIdentifier;
    public int CoinReward;

    public BillingProduct ProductInfo { get; private set;}

    public void AddBillingProduct (BillingProduct product)
    {
        ProductInfo = product;
    }
}
