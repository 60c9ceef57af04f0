/*
 * Exercises the double extension methods that snap a price to a tick size and a quantity to a lot
 * size, checking nearest-step rounding and edge inputs.
 */
using Quasania.Core.Helpers;

namespace Quasania.Tests
{
    public class MathHelperTests
    {
        [Fact]
        public void RoundToTickSize_MovesPriceToNearestTick()
        {
            Assert.Equal(101.25, 101.27.RoundToTickSize(0.25), 6);
            Assert.Equal(101.5, 101.4.RoundToTickSize(0.25), 6);
            Assert.Equal(100.0, 100.0.RoundToTickSize(0.25));
        }

        [Fact]
        public void RoundToMinLotSize_RoundsToNearestLotAndKeepsValueForBadLotSize()
        {
            Assert.Equal(0.12, 0.1234.RoundToMinLotSize(0.01), 10);
            // A value midway between steps is expected to round up.
            Assert.Equal(0.13, 0.125.RoundToMinLotSize(0.01), 10);
            Assert.Equal(0.000015, 0.000015.RoundToMinLotSize(0.000015), 12);
            // A negative quantity is expected to come back as zero.
            Assert.Equal(0, (-3.0).RoundToMinLotSize(0.01));
            // A lot size of zero returns the input unchanged.
            Assert.Equal(0.1234, 0.1234.RoundToMinLotSize(0));
        }
    }
}
