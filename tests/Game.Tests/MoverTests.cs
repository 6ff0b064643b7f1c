/*
 * Moves a Point2PointMover along a linear curve inside a World, the test class itself being the
 * listener that records which mover ended, and checks when the move ends, where it ends and that a
 * second move takes its full time again.
 */
using UnityEngine;
using Xunit;

public class MoverTests : Point2PointMover.Listner
{
    Point2PointMover m_ended;

    public void OnP2PMoveEnded(Point2PointMover mover)
    {
        m_ended = mover;
    }

    [Fact]
    public void MoverReachesItsEndPointAndCallsItsListener()
    {
        using (World world = new World())
        {
            Point2PointMover mover = new GameObject("Mover").AddComponent<Point2PointMover>();
            mover.m_moveCurve = AnimationCurve.Linear(0, 0, 1, 1);
            world.Run("wait 0.1");
            mover.MoveToPoint(new Vector3(3, 0, 0), 0.5f, this);
            world.Run("wait 0.3");
            Assert.Null(m_ended);
            world.Run("wait 0.3");
            Assert.Same(mover, m_ended);
            Assert.Equal(new Vector3(3, 0, 0), mover.transform.position);

            // A second move takes its own time again.
            mover.MoveToPoint(Vector3.zero, 0.5f, this);
            world.Run("wait 0.1");
            // On the linear curve, 0.1 of the 0.5 seconds from x = 3 towards 0 leaves x at about
            // 2.4, above 2.
            Assert.True(mover.transform.position.x > 2);
            world.NoErrors();
        }
    }
}
