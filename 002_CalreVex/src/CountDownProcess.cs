using System;

/// <summary>
/// Counts whole seconds down from SetInfo's start to its end, raising TimeUpdateCallback with the
/// value left after each tick, then terminates (TerminateCallback on the manager's next step).
/// Time spent with the application paused is counted too.
/// </summary>
public class CountDownProcess : ValtaRa.Process.Process
{
    public event Action<int> TimeUpdateCallback;
    public event Action TerminateCallback;

    public int Current { get; set; }

    private int end;
    private float elapsed;

    public void SetInfo(int start, int end)
    {
        Current = start;
        this.end = end;
        elapsed = 0f;
    }

    public override void Update(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed >= 1f)
        {
            int ticks = (int)elapsed;
            elapsed -= ticks;
            Current = Math.Max(end, Current - ticks);
            TimeUpdateCallback?.Invoke(Current);
        }
        if (Current <= end)
            Terminate();
    }

    public override void Resume(float pausedSeconds)
    {
        Update(pausedSeconds);
    }

    protected override void OnTerminate()
    {
        TerminateCallback?.Invoke();
    }
}

/// <summary>
/// A countdown that stands still while the application is paused.
/// </summary>
public class CountDownProcessPause : CountDownProcess
{
    public override void Resume(float pausedSeconds)
    {
    }
}
