using System;

namespace EasyMobile
{
    /// <summary>
    /// Match types.
    /// </summary>
    public enum MatchType
    {
        /// <summary>
        /// Unknown is last (2), not 0; RealTime is the default value.
        /// </summary>
        RealTime,
        TurnBased,
        Unknown
    }

    /// <summary>
    /// A delegate that will be called on match events (eg. when the multiplayer UI returns one or the player accepts a match invitation coming externally)
    /// </summary>
    /// <param name="match">A match.</param>
    /// <param name="shouldAutoLaunch">If set to <c>true</c>, the app should start a game immediately using this match.</param>
    /// <param name="playerWantsToQuit">If set to <c>true</c>, the player wants to quit the current match via the matchmaker UI (MatchInboxUI).</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch, bool playerWantsToQuit);

    public interface ITurnBasedMultiplayerClient
    {
        /// <summary>
        /// The callback gets a success flag and the resulting match.
        /// </summary>
        void CreateQuickMatch(MatchRequest request, Action<bool, TurnBasedMatch> callback);

        void CreateWithMatchmakerUI(MatchRequest request, Action cancelCallback, Action<string> errorCallback);

        void GetAllMatches(Action<TurnBasedMatch[]> callback);

        void ShowMatchesUI();

        void AcceptInvitation(Invitation invitation, Action<bool, TurnBasedMatch> callback);

        void RegisterMatchDelegate(MatchDelegate del);

        /// <summary>
        /// The two overloads name the next player either by participant id or by Participant.
        /// </summary>
        void TakeTurn(TurnBasedMatch match, byte[] data, string nextParticipantId, Action<bool> callback);

        void TakeTurn(TurnBasedMatch match, byte[] data, Participant nextParticipant, Action<bool> callback);

        /// <summary>
        /// Byte limit for match data; callers can check the arrays against it before TakeTurn or
        /// Finish.
        /// </summary>
        int GetMaxMatchDataSize();

        void Finish(TurnBasedMatch match, byte[] data, MatchOutcome outcome, Action<bool> callback);

        /// <summary>
        /// Separate from Finish; it acknowledges a match that has already finished.
        /// </summary>
        void AcknowledgeFinished(TurnBasedMatch match, Action<bool> callback);

        void LeaveMatch(TurnBasedMatch match, Action<bool> callback);

        /// <summary>
        /// As with TakeTurn, the next player is given by id or by Participant.
        /// </summary>
        void LeaveMatchInTurn(TurnBasedMatch match, string nextParticipantId, Action<bool> callback);

        void LeaveMatchInTurn(TurnBasedMatch match, Participant nextParticipant, Action<bool> callback);

        void Rematch(TurnBasedMatch match, Action<bool, TurnBasedMatch> callback);

        /// <summary>
        /// Unlike the other calls, takes no callback, so its outcome is not reported.
        /// </summary>
        void DeclineInvitation(Invitation invitation);
    }
}
