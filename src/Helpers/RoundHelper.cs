/*
 * Names play-off rounds for display. The first overload picks the round to label as the
 * third-place match and counts the matches in the requested round. The second overload maps a
 * match count of 1, 2 or 4 to a fixed name, and otherwise builds an ordinal such as "5th round".
 */
using System.Collections.Generic;
using System.Linq;
using TournamentMaker.Models;

namespace TournamentMaker.Helpers
{
    internal static class RoundHelper
    {
        /// <summary>
        /// The third-place round is the lowest round number that has exactly one match, as the
        /// final comes after it; when that round is the one asked for, the name becomes "3rd place
        /// match".
        /// </summary>
        internal static string RoundNameForPlayOff(int round, IList<Match> matches)
        {
            // Groups matches by round, keeps the rounds that have exactly one match and takes the
            // smallest. Example: rounds 1 (4 matches), 2 (2), 3 (1) and 4 (1) give 3, so round 3
            // becomes "3rd place match" and round 4 becomes "Final". If no round has a single
            // match, the result is null, which never equals an int round.
            var thirdPlaceRound = (from a in matches
                                   group a by a.RoundNumber into g
                                   where g.Count() == 1
                                   orderby g.Key
                                   select g.Key).FirstOrDefault();

            var isThirdPlace = false;
            if (round == thirdPlaceRound)
            {
                isThirdPlace = true;
            }

            return RoundNameForPlayOff(round, matches.Where(a => a.RoundNumber == round).Count(), isThirdPlace);
        }

        internal static string RoundNameForPlayOff(int round, int numberOfMatchesInRound, bool forThirdPlace = false)
        {
            var roundName = string.Empty;
            if (forThirdPlace)
            {
                roundName = "3rd place match";
            }
            else
            {
                var dictionary = new Dictionary<int, string>()
                {
                    { 1  , "Final" },
                    { 2  , "Semifinal" },
                    { 4  , "Quater final" }
            };

                if (!dictionary.TryGetValue(numberOfMatchesInRound, out roundName))
                {
                    var suffix = string.Empty;
                    // The suffix depends only on the round number, so round 5 with 8 matches gives
                    // "5th round".
                    switch(round)
                    {
                        case 1:
                            suffix = "st";
                            break;
                        case 2:
                            suffix = "nd";
                            break;
                        case 3:
                            suffix = "rd";
                            break;
                        default:
                            suffix = "th";
                            break;
                    }

                    roundName = string.Format("{0}{1} round", round, suffix);
                }
            }
            return roundName;
        }
    }
}
