namespace EasyMobile
{
    /// <summary>
    /// IAP stores compatible with Unity IAP (v3+).
    /// </summary>
    public enum IAPStore
    {
        GooglePlay,
        AmazonAppStore,
        CloudMoolah,
        SamsungApps,
        XiaomiMiPay,
        MacAppStore,
        AppleAppStore,
        WinRT,
        TizenStore,
        FacebookStore
    }

    /// <summary>
    /// Android IAP stores compatible with Unity IAP (v3+).
    /// </summary>
    public enum IAPAndroidStore
    {
        /// <summary>
        /// The first five members share values 0 to 4 with the same names in IAPStore.
        /// </summary>
        GooglePlay,
        AmazonAppStore,
        CloudMoolah,
        SamsungApps,
        XiaomiMiPay,
        /// <summary>
        /// Explicit 5 is the next implicit value; in IAPStore, 5 is MacAppStore, so do not cast
        /// between the two enums.
        /// </summary>
        NotSpecified = 5
    }

    public enum IAPProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
