// Stand-in for XNA Framework 3.1: GameTime, the time a frame of Game.Run carries.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Lacks the IsRunningSlowly property that the XNA 3.1 GameTime has.
    /// </summary>
    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; internal set; }
        public TimeSpan ElapsedGameTime { get; internal set; }
        public TimeSpan TotalRealTime { get; internal set; }
        public TimeSpan ElapsedRealTime { get; internal set; }
    }
}
