using System;
using System.Collections.Generic;

namespace EasyMobile.Internal.Privacy
{
    /// <summary>
    /// Defines the interface for platform specific EEA region validators.
    /// </summary>
    interface IPlatformEEARegionValidator
    {
        /// <summary>
        /// Reports the status through the callback; methods lists which checks to apply.
        /// </summary>
        void ValidateEEARegionStatus(List<EEARegionValidationMethods> methods, Action<EEARegionStatus> callback);
    }
}
