/*
 * Builds a UserAccount recording whether the current user is in the Administrators role and
 * whether UAC is enabled. It reads the thread principal and the EnableLUA registry value. Any
 * exception is sent to ApplicationInsightsHelper and null is returned, so callers must handle
 * null.
 */
using ConfigAccessor;
using System;
using System.Security.Principal;
using System.Threading;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// ユーザーアカウント関連のユーティリティクラス
    /// </summary>
    public class UserAccountUtil
    {
        private const string UAC_SETTING_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";

        public static UserAccount GetUserAccount()
        {
            try
            {
                UserAccount userAccount = new UserAccount()
                {
                    IsAdministrator = IsAdministrator(),
                    IsUac = IsUac(),
                };

                return userAccount;
            }
            catch(Exception ex)
            {
                ApplicationInsightsHelper.TrackTraceError(ex.Message);
                return null;
            }
        }

        private static bool IsUac()
        {
            bool result = false;

            object value = null;
            // A missing or unreadable value counts as UAC off.
            if (RegistryUtil.ReadData(RegHKEY.LOCAL_MACHINE, UAC_SETTING_PATH, "EnableLUA", ref value))
            {
                // The cast expects a boxed int. Another type throws InvalidCastException, which
                // GetUserAccount catches and turns into null.
                if ((int)value == 1)
                    result = true;
                else
                    result = false;
            }
            else
            {
                result = false;
            }

            return result;
        }

        private static bool IsAdministrator()
        {
            // The WindowsPrincipal policy makes Thread.CurrentPrincipal a WindowsPrincipal for the
            // current Windows identity, so the cast below succeeds; it changes the policy for the
            // whole app domain.
            Thread.GetDomain().SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            WindowsPrincipal myPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;

            // With UAC on, an administrator running without elevation has a filtered token, so
            // this usually returns false.
            bool isAdministrator = myPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            return isAdministrator;
        }
    }
}
