namespace ValtaRa.Process
{
    /// <summary>
    /// Timed work stepped by a ProcessManager. Terminate ends it normally: at the manager's next step it
    /// is dropped, OnTerminate runs and an attached process is launched. Cancel drops it silently.
    /// </summary>
    public abstract class Process
    {
        private Process next;

        public ProcessState State { get; private set; }

        /// <summary>Launches process when this one terminates (not when it is cancelled).</summary>
        public void Attach(Process process)
        {
            next = process;
        }

        public void Terminate()
        {
            State = ProcessState.TERMINATED;
        }

        public void Cancel()
        {
            State = ProcessState.CANCELLED;
        }

        internal void Launch()
        {
            State = ProcessState.STARTED;
            OnLaunch();
        }

        internal Process TakeNext()
        {
            Process process = next;
            next = null;
            return process;
        }

        internal void Finish()
        {
            OnTerminate();
        }

        public abstract void Update(float deltaTime);

        /// <summary>Called on resume with the seconds the application spent paused.</summary>
        public virtual void Resume(float pausedSeconds)
        {
        }

        protected virtual void OnLaunch()
        {
        }

        protected virtual void OnTerminate()
        {
        }
    }
}
