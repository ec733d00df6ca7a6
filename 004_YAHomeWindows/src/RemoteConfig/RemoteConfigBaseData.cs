/*
 * Base class for remote config data. Only subclasses can set IsInitialized, and they do so after a
 * successful SetData. ClearInitializedStatus resets the flag. The default SetData stores nothing
 * and returns true.
 */
namespace YAHomeWindows.RemoteConfig
{
    public class RemoteConfigBaseData
    {
        public bool IsInitialized
        {
            get;
            protected set;
        }

        /// <summary>
        /// Defaults to 1000 milliseconds; nothing in this class reads it.
        /// </summary>
        public int TimeoutMilliSec { get; set;  } = 1000;

        public virtual bool SetData(string jsonString)
        {
            return true;
        }

        public bool ClearInitializedStatus()
        {
            try
            {
                this.IsInitialized = false;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
