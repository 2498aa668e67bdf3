// Stand-in for Easy Mobile's game-services data types (EasyMobile), named only by the game's own
// EasyMobile interfaces (TurnBasedMultiplayerClient.cs, SavedGameConflictResolution.cs); no game service exists.
namespace EasyMobile
{
    public class TurnBasedMatch { }

    public class MatchRequest { }

    public class Invitation { }

    public class Participant { }

    public class MatchOutcome { }

    public class SavedGame { }
}
