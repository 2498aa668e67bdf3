// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the types the game's own ad-loader interfaces name; no ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }
}
