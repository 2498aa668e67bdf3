namespace EasyMobile.Internal
{
    /// <summary>
    /// The interface defining an app lifecycle handler.
    /// </summary>
    public interface IAppLifecycleHandler
    {
        /// <summary>
        /// This callback is sent to all game objects before the application leaves focus.
        /// The handler is supplied with current application focus state.
        /// </summary>
        /// <param name="isFocus">If true, the application just gained focus. Otherwise, the application just lost focus.</param>
        void OnApplicationFocus(bool isFocus);

        /// <summary>
        /// This callback is sent to all game objects when the player pauses.
        /// The handler is supplied with current application pause state.
        /// </summary>
        /// <param name="isPaused">If true, the application just gets paused. Otherwise, the application just gets resumed.</param>
        void OnApplicationPause(bool isPaused);

        /// <summary>
        /// This callback is sent to all game objects before the application is quit.
        /// </summary>
        void OnApplicationQuit();
    }
}
