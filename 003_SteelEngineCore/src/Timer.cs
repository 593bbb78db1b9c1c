/*
 * Keeps named stopwatch timers in a static registry and derives a frames-per-second count from one
 * of them. GetInstance creates a timer the first time an ID is requested and returns the same
 * object afterwards.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace SteelEngine.Core
{
    public class Timer
    {
        public static Timer GetInstance(string ID)
        {
            if (!timers.ContainsKey(ID))
                timers[ID] = new Timer();

            return timers[ID];
        }
        
        public long ElapsedMilliseconds
        {
            get { return stopWatch.ElapsedMilliseconds; }
        }

        public bool IsRunning
        {
            get { return stopWatch.IsRunning; }
        }

        /// <summary>
        /// Each read counts one frame. After FPS_timer passes 1000 ms, the count becomes the result
        /// and restarts; for example, 60 reads in that span give 60. It returns 0 until the first
        /// span ends.
        /// </summary>
        public static int FPS
        {
            get
            {
                if (!GetInstance("FPS_timer").IsRunning)
                    GetInstance("FPS_timer").Start();

                frameCounter++;
                
                if(GetInstance("FPS_timer").ElapsedMilliseconds > 1000)
                {
                    GetInstance("FPS_timer").Reset();
                    fps = frameCounter;
                    frameCounter = 0;
                }
                return fps;
            }
        }
        private static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();
        private static int fps = 0;
        private static int frameCounter = 0;
        private Stopwatch stopWatch = new Stopwatch();

        /// <summary>
        /// Replaces the stopwatch with a new running one, so elapsed time starts again from zero.
        /// </summary>
        public void Start()
        {
            stopWatch = Stopwatch.StartNew();
        }

        public void Pause()
        {
            stopWatch.Stop();
        }

        public void Resume()
        {
            stopWatch.Start();
        }

        public void Stop()
        {
            stopWatch.Stop();
        }

        public void Reset()
        {
            stopWatch.Reset();
            stopWatch.Start();
        }
    }
}
