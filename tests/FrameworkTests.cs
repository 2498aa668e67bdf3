/*
 * Checks the game's framework classes in isolation: daily missions listening through EventManager,
 * persistent singletons across a scene load, countdown processes driven by ProcessManager, FSM
 * enter, update and exit order, and weighted random draws. Most tests build their objects directly
 * and step them by hand (UpdateProcesses, fsm.Update), so only the singleton test uses the
 * engine's scenes and frames.
 */
using System;
using System.Collections.Generic;
using CalreVex;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValtaRa.FSM;
using ValtaRa.Process;
using ValtaRa.WeightedRandomization;
using Xunit;

// The game's own framework classes (events, singletons, processes, FSM, weighted draws).
public class FrameworkTests
{
    /// <summary>
    /// A subclass of the mission's event type, used to show that raising it does not reach the
    /// mission.
    /// </summary>
    sealed class DerivedBuyDecorEvent : TotalBuyDecorItemInDayEvent { }

    [Fact]
    public void DailyMissionHearsOnlyItsOwnEventTypeUntilItStopsListening()
    {
        var mission = new BuyDecorInDayDailyMission(new DailyMissionInfo());
        int redraws = 0;
        mission.AddUpdateDailyMissionListener(() => redraws++);
        EventManager.Instance.Raise(new TotalBuyDecorItemInDayEvent { buyDecorItemInDay = 3 });
        EventManager.Instance.Raise(new TotalCollectDecorItemDictInDayEvent { collectDecorItemInDay = 9 });
        EventManager.Instance.Raise(new DerivedBuyDecorEvent { buyDecorItemInDay = 8 });
        Assert.Equal(3, mission.CurrentValueInDay);
        // Only the exact event type counted: the value is 3, not 9 or 8, and the listener redrew
        // once.
        Assert.Equal(1, redraws);

        mission.RemoveAddUpdateDailyMissionListener();
        EventManager.Instance.Raise(new TotalBuyDecorItemInDayEvent { buyDecorItemInDay = 4 });
        Assert.Equal(3, mission.CurrentValueInDay);
        Assert.Equal(1, redraws);
    }

    [Fact]
    public void PersistentSingletonsOutliveSceneLoadsAndTheNextScenesDuplicate()
    {
        Kit.Fresh();
        // Both scenes build a GameManager, so loading scene 3 makes a duplicate that must give way
        // to the first one.
        EngineHost.RegisterScene(0, "Loading", () => Kit.Manager());
        EngineHost.RegisterScene(3, "Room", () => { Kit.Manager(); new GameObject("RoomRoot"); });
        EngineHost.Start();
        var manager = GameManager.Instance;
        var sound = SoundController.Instance;
        Assert.Equal("SoundController", sound.name);

        Debug.unityLogger.logEnabled = true;
        SceneManager.LoadScene(3);
        // One frame at 30 fps lets the scene load and its objects awake.
        EngineHost.Frame(1 / 30f);
        Assert.NotNull(GameObject.Find("RoomRoot"));
        Assert.Same(manager, GameManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
        // The duplicate stopped its Awake before SetupApplication turns logging off.
        Assert.True(Debug.unityLogger.logEnabled);
        // Unity-style null check: the persistent SoundController was not destroyed by the load.
        Assert.True(sound != null);
        Assert.Same(sound, SoundController.Instance);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CountDownTicksEachWholeSecondThenTerminatesOnceAndACancelledOneGoesQuiet()
    {
        var processor = new ProcessManager();
        var ticks = new List<int>();
        int ends = 0;
        var countDown = new CountDownProcess();
        countDown.TimeUpdateCallback += ticks.Add;
        countDown.TerminateCallback += () => ends++;
        countDown.SetInfo(3, 0);
        processor.LaunchProcess(countDown);
        for (int i = 0; i < 10; i++) processor.UpdateProcesses(0.5f);
        // Ten updates of 0.5 s make 5 s, but a 3 s countdown ticks only at whole seconds (2, 1, 0)
        // and ends once, even with updates after it finished.
        Assert.Equal(new[] { 2, 1, 0 }, ticks);
        Assert.Equal(1, ends);

        ticks.Clear();
        countDown.SetInfo(5, 0);
        processor.LaunchProcess(countDown);
        processor.UpdateProcesses(1f);
        countDown.Cancel();
        for (int i = 0; i < 6; i++) processor.UpdateProcesses(1f);
        // One 1 s update ticks 4; after Cancel, six more seconds give no tick and no second end
        // call.
        Assert.Equal(new[] { 4 }, ticks);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void PausedDeviceTimeCountsOnlyForThePlainCountDown()
    {
        var processor = new ProcessManager();
        var plain = new CountDownProcess();
        var held = new CountDownProcessPause();
        plain.SetInfo(60, 0);
        held.SetInfo(60, 0);
        processor.LaunchProcess(plain);
        processor.LaunchProcess(held);

        processor.PauseProcesses(true);
        processor.UpdateProcesses(5f);
        UnbiasedTime.Advance(TimeSpan.FromSeconds(10));
        processor.PauseProcesses(false);
        UnbiasedTime.ResetOffset();
        // The plain countdown loses the 10 s of device time that passed during the pause, 60 - 10
        // = 50; the 5 s update made while paused is not counted; the pausing one stays at 60.
        Assert.Equal(50, plain.Current);
        Assert.Equal(60, held.Current);
    }

    sealed class Step : FSMAction
    {
        readonly string name;
        readonly List<string> log;
        /// <summary>
        /// Nothing adds the action to its state after construction, so the test relies on the base
        /// constructor to attach it to the owner.
        /// </summary>
        public Step(FSMState owner, string name, List<string> log) : base(owner) { this.name = name; this.log = log; }
        public override void OnEnter() => log.Add(name + " enter");
        public override void OnExit() => log.Add(name + " exit");
        public override void OnUpdate() => log.Add(name + " update");
    }

    [Fact]
    public void FsmLeavesTheOldStateBeforeEnteringTheNewAndUpdatesOnlyTheCurrent()
    {
        var log = new List<string>();
        var fsm = new FSM("game FSM");
        var waiting = fsm.AddState((int)GameState.WaitingUser);
        var execution = fsm.AddState((int)GameState.Execution);
        waiting.AddTransition((int)StateTransition.ToExecutePhase, execution);
        execution.AddTransition((int)StateTransition.ToWaitForUser, waiting);
        new Step(waiting, "wait", log);
        new Step(execution, "exec", log);

        fsm.Start((int)GameState.WaitingUser);
        fsm.Update();
        fsm.ChangeToState(execution);
        fsm.Update();
        // The exit of the old state is logged before the enter of the new, and each Update reaches
        // only the current state.
        Assert.Equal(new[] { "wait enter", "wait update", "wait exit", "exec enter", "exec update" }, log);
        Assert.Equal((int)GameState.Execution, fsm.GetCurrentState());
    }

    [Fact]
    public void WeightedRandomizerNeverDrawsZeroWeightAndDrawsInProportion()
    {
        var randomizer = new WeightedRandomizer<int>(3, 7);
        randomizer.AddOrUpdateValue(1, 1);
        randomizer.AddOrUpdateValue(2, 0);
        randomizer.AddOrUpdateValue(3, 3);
        var counts = new int[4];
        // Counts are indexed by the drawn value, hence the array of four; weights 1 and 3 over
        // 8000 draws expect about 2000 and 6000, and the ratio range allows for random spread.
        for (int i = 0; i < 8000; i++) counts[randomizer.GetRandom()]++;
        Assert.Equal(0, counts[2]);
        Assert.InRange(counts[3] / (double)counts[1], 2.7, 3.3);
    }
}
