using System.Collections.Generic;

/// <summary>
/// Saved count of entries per tournament key ("TournamentRaceCounts"); a tournament entered before
/// charges its join price.
/// </summary>
public class TournamentRaceCounts
{
    public Dictionary<string, int> RaceData = new Dictionary<string, int>();
}
