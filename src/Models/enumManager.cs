namespace TournamentMaker.Models
{
    public enum MatchStatus
    {
        Initiated,
        Started,
        Paused,
        Completed,
        Drawn 
    }

    /// <summary>
    /// Chooses whether teams are ranked by goals scored or by scored minus received.
    /// </summary>
    public enum RankSelectionEnum
    {
        Scored,
        ScoredMinusReceived
    }

    /// <summary>
    /// The kinds of tournament, as stored in Tournament.Type.
    /// </summary>
    public enum ETournamentType
    {
        League,
        PlayOff
    }
}
