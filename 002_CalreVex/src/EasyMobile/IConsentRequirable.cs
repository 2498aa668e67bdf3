using System;

namespace EasyMobile
{
    /// <summary>
    /// An object whose data privacy consent can be granted or revoked.
    /// </summary>
    public interface IConsentRequirable
    {
        /// <summary>
        /// Raised when the data privacy consent is updated.
        /// </summary>
        event Action<ConsentStatus> DataPrivacyConsentUpdated;

        /// <summary>
        /// Gets the current data privacy consent.
        /// </summary>
        ConsentStatus DataPrivacyConsent { get; }

        /// <summary>
        /// Grants consent; observers learn of the change through DataPrivacyConsentUpdated.
        /// </summary>
        void GrantDataPrivacyConsent();

        /// <summary>
        /// Revokes consent; Revoked is the matching ConsentStatus value.
        /// </summary>
        void RevokeDataPrivacyConsent();
    }
}
