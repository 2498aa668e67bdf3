using System;
using System.Collections.Generic;

namespace ValtaRa.Process
{
    /// <summary>
    /// Steps launched processes. While paused nothing is stepped; on resume every running process is
    /// told how long the pause lasted on the device clock.
    /// </summary>
    public class ProcessManager
    {
        private readonly List<Process> processes = new List<Process>();
        private bool paused;
        private DateTime pauseTime;

        /// <summary>(Re)starts process; one already held is not added twice.</summary>
        public void LaunchProcess(Process process)
        {
            process.Launch();
            if (!processes.Contains(process))
                processes.Add(process);
        }

        public void UpdateProcesses(float deltaTime)
        {
            if (paused)
                return;
            foreach (Process process in processes.ToArray())
            {
                if (process.State == ProcessState.STARTED)
                    process.Update(deltaTime);
                // Removed before its callback runs, which may hand it back to a pool and relaunch it.
                if (process.State == ProcessState.STARTED || !processes.Remove(process))
                    continue;
                Process next = process.TakeNext();
                if (process.State != ProcessState.TERMINATED)
                    continue;
                process.Finish();
                if (next != null)
                    LaunchProcess(next);
            }
        }

        public void PauseProcesses(bool pause)
        {
            if (pause == paused)
                return;
            paused = pause;
            if (pause)
            {
                pauseTime = UnbiasedTime.Instance.Now();
                return;
            }
            float seconds = (float)(UnbiasedTime.Instance.Now() - pauseTime).TotalSeconds;
            if (seconds <= 0f)
                return;
            foreach (Process process in processes.ToArray())
            {
                if (process.State == ProcessState.STARTED)
                    process.Resume(seconds);
            }
        }
    }
}
