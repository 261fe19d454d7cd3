using System.Runtime.InteropServices;
using System.ComponentModel;        // for Win32Exception

namespace TalkerListener
{
	/// <summary>
	/// Basic High Performance Timer class, used to measure elapsed time
	/// between a start and a stop call.
	/// </summary>
	public class CHighPerformanceTimer
	{
		/// <summary>
		/// Raw counter values in counts, not seconds. They are only meaningful once Start and then
		/// Stop have been called.
		/// </summary>
		private long startTime;
		private long stopTime;
		private long freq;

		// Returns time in counts.
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		// Returns frequency in counts per second.
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		/// <summary>
		/// Constructor queries system for HP timer frequency
		/// </summary>
		public CHighPerformanceTimer()
		{
			// If the counter is unsupported, the constructor throws Win32Exception, so freq is set
			// on every instance that exists.
			startTime = 0;
			stopTime  = 0;

			// get high performance counter frequency.
			if (QueryPerformanceFrequency(out freq) == false)
			{
				// high performance counter not supported 
				throw new Win32Exception();
			}
		}

		/// <summary>
		/// Starts counter
		/// </summary>
		public void Start()
		{
			// lets do the waiting thread sleep first 
			System.Threading.Thread.Sleep(0);
            
			// start timing 
			QueryPerformanceCounter (out startTime);
		}
	    
		/// <summary>
		/// Stops counter
		/// </summary>
		public void Stop()
		{
			// stop timing
			QueryPerformanceCounter(out stopTime);
		}

		/// <summary>
		/// Time between start and stop in seconds as a floating point number
		/// </summary>
		public double Duration
		{
			// Counts divided by counts per second; for example, 3,000,000 counts at a frequency of
			// 10,000,000 gives 0.3 s.
			get { return (((double) (stopTime - startTime)) / (double) freq); }
		}
	}
}
