/*
 * Counts retry attempts against the limit and interval from RetrySettings. A caller counts up
 * after each failure, checks IsRequired before trying again, and waits WaitIntervalAsync between
 * tries.
 */
using System.Threading.Tasks;
using YAHomeWindows.Model;

namespace YAHomeWindows.Helper
{
    public class RetryWatcher
    {
        private readonly RetrySettings mSettings;

        public int Count { get; private set; }
        public int RetryCount => this.mSettings.RetryCount;
        /// <summary>
        /// Seconds converted to milliseconds for Task.Delay; 5 seconds gives 5000.
        /// </summary>
        public int Interval => this.mSettings.RetryIntervalSec * 1000;

        public int IntervalSec => this.mSettings.RetryIntervalSec;

        public RetryWatcher(RetrySettings settings)
        {
            this.mSettings = settings;
            this.Count = 0;
        }

        public void CountUp()
        {
            this.Count++;
        }

        public void Clear()
        {
            this.Count = 0;
        }

        public bool IsRequired()
        {
            // With RetryCount 3, this returns true after zero, one or two CountUp calls and false
            // after the third.
            return Count < RetryCount;
        }

        /// <summary>
        /// Completes after the retry interval.
        /// </summary>
        public async Task WaitIntervalAsync()
        {
            await Task.Delay(this.Interval);
        }
    }
}
