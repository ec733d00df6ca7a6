/*
 * Holds the level, file-name prefix and folder that SetLogSettings copies into the logger.
 */
namespace YALog
{
    public class LogSettings
    {
        public string LogLevel { get; set; } = string.Empty;

        public string LogFilePrefix { get; set; } = string.Empty;

        public string LogPath { get; set; } = string.Empty;
    }
}
