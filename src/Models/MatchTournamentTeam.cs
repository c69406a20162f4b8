/*
 * Links a tournament team to a match through the match's Guid.
 */
using System;
using System.Runtime.CompilerServices;

namespace TournamentMaker.Models
{
    public class MatchTournamentTeam
    {
        public Guid MatchId { get; set; }
        public TournamentTeam Team { get; set; }
    }
}
