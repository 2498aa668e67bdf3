namespace EasyMobile
{
    /// <summary>
    /// A collection of data consent statuses.
    /// </summary>
    public enum ConsentStatus
    {
        /// <summary>
        /// The status is unknown due to, for example, system lacks the required data or an error occurred in the consent process.
        /// </summary>
        Unknown,

        /// <summary>
        /// The user has granted the consent.
        /// </summary>
        Granted,

        /// <summary>
        /// The user has revoked the consent.
        /// </summary>
        Revoked
    }
}
