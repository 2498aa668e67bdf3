/*
 * Computes Animator parameter and state hashes once, at static initialization, with
 * Animator.StringToHash. Callers can then pass ints to the Animator instead of hashing a name on
 * every call. A few plain string names sit alongside for calls that take names.
 */
using UnityEngine;

public class AnimatorParameters
{
    /// <summary>
    /// Each hashed text must match the name in the Animator Controller exactly, case included. A
    /// hash of a renamed or misspelled name matches no parameter, so triggers set with it do
    /// nothing.
    /// </summary>
    public static int Break = Animator.StringToHash("Break");
    public static int Die = Animator.StringToHash("Die");
    public static int Fall = Animator.StringToHash("Fall");
    public static int Effect = Animator.StringToHash("Effect");
    public static int ChargeEnergy = Animator.StringToHash("ChargeEnergy");

    public static int Create = Animator.StringToHash("Create");
    public static int ConnectChip = Animator.StringToHash("ConnectChip");
    public static int GoToTarget = Animator.StringToHash("GoToTarget");

    public static int MatchSpecialChip = Animator.StringToHash("MatchSpecialChip");
    public static int CreateByRainbow = Animator.StringToHash("CreateByRainbow");

    /// <summary>
    /// These are hashed the same way as the triggers above; their parameter kinds are decided in
    /// the controller, not here.
    /// </summary>
    public static int BreakParam = Animator.StringToHash("BreakParam");
    public static int IdleParam = Animator.StringToHash("IdleParam");

    public static int Idle = Animator.StringToHash("Idle");

    public static int Land = Animator.StringToHash("Land");

    public static int Hint = Animator.StringToHash("Hint");

    public static int IsSelected = Animator.StringToHash("IsSelected");

    public static int WakeUp = Animator.StringToHash("WakeUp");

    public static int Stun = Animator.StringToHash("Stun");
    public static int StunCount = Animator.StringToHash("StunCount");

    public static int LevelUp = Animator.StringToHash("LevelUp");
    public static int LevelDown = Animator.StringToHash("LevelDown");

    public static int Open = Animator.StringToHash("Open");
    public static int Close = Animator.StringToHash("Close");

    public static int Talk = Animator.StringToHash("Talk");

    public static int Happy = Animator.StringToHash("Happy");

    public static int Sad = Animator.StringToHash("Sad");

    public static int Worry = Animator.StringToHash("Worry");

    public static int Question = Animator.StringToHash("Question");

    public static int Motivate = Animator.StringToHash("Motivate");

    public static int Cry = Animator.StringToHash("Cry");

    /// <summary>
    /// The hashed text is spelled Suprise and must stay identical to the controller's name;
    /// correcting only this string changes the hash and breaks the lookup.
    /// </summary>
    public static int Suprise = Animator.StringToHash("Suprise");

    public static int Normal = Animator.StringToHash("Normal");

    /// <summary>
    /// These stay raw strings rather than hashes, which suits name-based calls such as
    /// CharacterMotion.SetAnim(string); a trigger set by one of these strings hashes the name on
    /// each call.
    /// </summary>
    public static string ExportGift = "export";
    public static string BreakGift = "break";
    public static string IdleGift = "idle";
    public static string OpenGift = "opened";
    public static string Story = "Animation";
    public static string Level = "level_";

    /// <summary>
    /// One idle hash per level, 1 to 6, from names of the form idle_lvl_N; no field exists for a
    /// level outside that range.
    /// </summary>
    public static int Idle1 = Animator.StringToHash("idle_lvl_1");
    public static int Idle2 = Animator.StringToHash("idle_lvl_2");
    public static int Idle3 = Animator.StringToHash("idle_lvl_3");
    public static int Idle4 = Animator.StringToHash("idle_lvl_4");
    public static int Idle5 = Animator.StringToHash("idle_lvl_5");
    public static int Idle6 = Animator.StringToHash("idle_lvl_6");

    /// <summary>
    /// One die hash per level, 1 to 6, from names of the form die_lvl_N, matching the idle set
    /// above.
    /// </summary>
    public static int Die1 = Animator.StringToHash("die_lvl_1");
    public static int Die2 = Animator.StringToHash("die_lvl_2");
    public static int Die3 = Animator.StringToHash("die_lvl_3");
    public static int Die4 = Animator.StringToHash("die_lvl_4");
    public static int Die5 = Animator.StringToHash("die_lvl_5");
    public static int Die6 = Animator.StringToHash("die_lvl_6");
}
