/*
 * Checks a timer fetched twice by name as one object through start, pause, resume and reset. It
 * also checks the FPS counter fed by its own reads, and IDGenerator values, which start at 100 or
 * above and grow. The bounds based on sleep times leave a few milliseconds of slack.
 */
using System.Threading;
using SteelEngine.Core;
using Xunit;
using Timer = SteelEngine.Core.Timer;

namespace SteelLife.Tests.Core
{
    public class TimerTests
    {
        [Fact]
        public void NamedTimerPausesResumesAndRestarts()
        {
            Timer timer = Timer.GetInstance("tests.timer");
            Assert.Same(timer, Timer.GetInstance("tests.timer"));

            timer.Start();
            Thread.Sleep(50);
            timer.Pause();
            long paused = timer.ElapsedMilliseconds;
            // The bound is 45 rather than 50, so a sleep and a timer that disagree slightly still
            // pass.
            Assert.True(paused >= 45, "paused at " + paused);
            Thread.Sleep(30);
            // While paused, the elapsed value must not change at all over 30 ms.
            Assert.Equal(paused, timer.ElapsedMilliseconds);

            timer.Resume();
            Thread.Sleep(30);
            Assert.True(timer.ElapsedMilliseconds >= paused + 25);

            timer.Reset();
            // Reset leaves the timer running and counting again from zero, so it reads below the
            // paused value.
            Assert.True(timer.IsRunning && timer.ElapsedMilliseconds < paused);
        }

        [Fact]
        public void FpsGivesTheReadsCountedOverASecond()
        {
            for (int i = 0; i < 4; i++)
                _ = Timer.FPS;
            Thread.Sleep(1100);
            // The four reads before the 1.1 s sleep plus this one make five, the lower bound
            // expected.
            Assert.True(Timer.FPS >= 5);
        }

        [Fact]
        public void GeneratedIdsAreNewAndAboveTheReservedOnes()
        {
            uint first = IDGenerator.GenerateID(), second = IDGenerator.GenerateID();
            // Values below 100 count as reserved, and each call must give a larger value than the
            // last.
            Assert.True(first >= 100 && second > first);
        }
    }
}
