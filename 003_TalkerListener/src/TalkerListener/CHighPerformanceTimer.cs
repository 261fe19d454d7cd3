/*
 * Measures the time between Start and Stop with the Windows high-resolution performance counter
 * and reports it in seconds.
 */
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;

namespace TalkerListener
{
    public class CHighPerformanceTimer
    {
        long startTime;
        long stopTime;
        /// <summary>
        /// Counts per second, read once in the constructor; if it cannot be read, the constructor
        /// throws Win32Exception.
        /// </summary>
        long freq;

        public CHighPerformanceTimer()
        {
            startTime = 0;
            stopTime = 0;

            // get the high resolution counter's frequency in counts per second
            if (!QueryPerformanceFrequency(out freq))
                throw (new Win32Exception());
        }

        /// <summary>
        /// Starts the Timer.
        /// </summary>
        public void Start()
        {
            // slow down the code execution to increase timer accuracy
            System.Threading.Thread.Sleep(0);
            //get number of clock ticks 
            QueryPerformanceCounter(out startTime);
        }

        /// <summary>
        /// Stops the Timer.
        /// </summary>
        public void Stop()
        {
            //get number of clock ticks at end
            QueryPerformanceCounter(out stopTime);
        }

        /// <summary>
        /// Duration of the operation
        /// </summary>
        public double Duration
        {
            // Tick difference divided by frequency. Example: 2,500,000 ticks at 10,000,000 counts
            // per second is 0.25 s.
            get
            {
                // return time lapsed in seconds
                return (double)(stopTime - startTime) / (double)freq;
            }
        }

        // import Win32 methods
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);
    }
}
