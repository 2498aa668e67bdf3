// Stand-in for Easy Mobile's StoreReview (EasyMobile): no store dialog; a request answers Postpone, and a
// disabled request is remembered in PlayerPrefs.
using System;
using UnityEngine;

namespace EasyMobile
{
    public static class StoreReview
    {
        public enum UserAction
        {
            Refuse,
            Postpone,
            Feedback,
            Rate
        }

        private const string DisabledKey = "EM_STORE_REVIEW_DISABLED";

        public static bool CanRequestRating() => PlayerPrefs.GetInt(DisabledKey, 0) == 0;

        public static void RequestRating(Action<UserAction> callback = null)
        {
            if (CanRequestRating())
                callback?.Invoke(UserAction.Postpone);
        }

        public static void DisableRatingRequest()
        {
            PlayerPrefs.SetInt(DisabledKey, 1);
            PlayerPrefs.Save();
        }
    }
}
