/*
 * Builds the argument text for the updater executable and gives its path in the application's base
 * directory. ToString joins the retailer id, the old and new versions, and an installer name
 * formatted from the new version's parts and the suffix.
 */
using System;
using System.IO;

namespace YAHomeWindows.Helper
{
    public class UpdateHelper
    {
        private const string UPDATER_FILE_NAME = "YAUpdater.exe";

        private int mRetailerId;
        private string mInstallerNameFormat;
        private string mPreVersion;
        private string mNewVersion;
        private string mSuffix;

        public UpdateHelper(int retailerId, string preVersion, string newVersion, string installerNameFormat, string suffix)
        {
            this.mRetailerId = retailerId;
            this.mPreVersion = preVersion;
            this.mNewVersion = newVersion;
            this.mInstallerNameFormat = installerNameFormat;
            this.mSuffix = suffix;
        }

        public string FilePath
        {
            get
            {
                // The updater is expected beside the running application's own files.
                return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, UPDATER_FILE_NAME);

            }
        }

        public override string ToString()
        {
            // The new version needs at least three dot-separated parts, or the index below throws
            // IndexOutOfRangeException.
            string[] vs = this.mNewVersion.Split('.');
            // The format receives major, minor and build as {0} to {2} and the suffix as {3}; with
            // "2.3.1" they are "2", "3" and "1".
            string inst = string.Format(this.mInstallerNameFormat, vs[0], vs[1], vs[2], this.mSuffix);

            // Fields are separated by single spaces, so a value that contains a space would split
            // into extra arguments.
            return $"{this.mRetailerId} {this.mPreVersion} {this.mNewVersion} {inst}";
        }
    }
}
