/*
 * Checks segment intersection: crossing diagonals meet at (5, 5), while parallel or non-touching
 * segments give Util.NOT_A_POINT.
 */
using GameLib;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.GameLib
{
    public class UtilTests
    {
        [Fact]
        public void lineIntersectionOfCrossingParallelAndDisjointSegments()
        {
            Assert.Equal(new Vector2(5, 5), Util.calcLineIntersectionPoint(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 10), new Vector2(10, 0)));
            Assert.Equal(Util.NOT_A_POINT, Util.calcLineIntersectionPoint(0, 0, 10, 0, 0, 5, 10, 5));
            // The infinite lines would cross at (3.75, 3.75), outside both segments.
            Assert.Equal(Util.NOT_A_POINT, Util.calcLineIntersectionPoint(0, 0, 1, 1, 5, 0, 6, -3));
        }
    }
}
