/*
 * Checks RoundHelper.RoundNameForPlayOff's labels for a few argument pairs, including the spelling
 * "Quater final" and the ordinal suffixes for rounds 1 to 4.
 */
using TournamentMaker.Helpers;
using Xunit;

namespace TournamentMaker.Tests
{
    public class RoundHelperTests
    {
        [Fact]
        public void RoundsAreNamedByTheirMatchCount()
        {
            Assert.Equal("Quater final", RoundHelper.RoundNameForPlayOff(2, 4));
            Assert.Equal("1st round", RoundHelper.RoundNameForPlayOff(1, 16));
            Assert.Equal("2nd round", RoundHelper.RoundNameForPlayOff(2, 8));
            Assert.Equal("3rd round", RoundHelper.RoundNameForPlayOff(3, 8));
            Assert.Equal("4th round", RoundHelper.RoundNameForPlayOff(4, 3));
        }
    }
}
