using UnityEngine;

namespace UnityEngine.UI.Extensions
{

    /// <summary>
    /// Internal contract for scroll-snap controls, usable only inside this assembly.
    /// </summary>
    internal interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }
}
