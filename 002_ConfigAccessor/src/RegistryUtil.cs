/*
 * Wraps Microsoft.Win32 registry access in static methods that take a root hive from RegHKEY and a
 * subkey path. Each public method turns the hive and path into a RegistryKey through one of two
 * private helpers: CreateRegistryKey for writes, and OpenRegistryKey for reads and deletes. It
 * uses that key once and closes it in a finally block, so no handle outlives the call. The write,
 * read and delete methods catch exceptions and return false, while the name-listing methods return
 * null for a missing key and let exceptions reach the caller. No state is kept between calls.
 */
using System;

using Microsoft.Win32;

namespace ConfigAccessor
{
    public class RegistryUtil
    {
        /// <summary>
        /// The key path is created if it is absent, so a value can be written to a new path without
        /// a separate create step. It returns false for a hive outside the enum, or for any
        /// exception, such as denied access or a value that does not fit the given type.
        /// </summary>
        public static bool WriteData(RegHKEY hkey, string path, string name, RegistryValueKind type, object value)
        {
            RegistryKey registry = null;
            try
            {
                registry = CreateRegistryKey(hkey, path);
                if (registry == null)
                {
                    return false;
                }

                registry.SetValue(name, value, type);
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                // Close runs on success, on failure and on the early return; the null check covers
                // the unknown-hive case, where no key was ever obtained.
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }

            return true;
        }

        /// <summary>
        /// The key is opened read-only. If the key is missing, value is left as the caller passed
        /// it. If only the value name is missing, value is overwritten with null before false is
        /// returned.
        /// </summary>
        public static bool ReadData(RegHKEY hkey, string path, string name, ref object value)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path);
                if (registry == null)
                {
                    return false;
                }

                value = registry.GetValue(name);
                if (value == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }

            return true;
        }
        /// <summary>
        /// Behaves the same as ReadSubKeyNames: it returns null when the key or hive is missing.
        /// There is no catch here, so errors from opening or listing, such as denied access,
        /// propagate to the caller.
        /// </summary>
        public static string[] ReadSubKey(RegHKEY hkey, string path)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path);
                if (registry == null)
                {
                    return null;
                }
                return registry.GetSubKeyNames();
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }
        }

        /// <summary>
        /// CreateSubKey opens an existing key or creates every missing level of path, and returns a
        /// writable key. A value outside the five hives, such as (RegHKEY)5, takes the default
        /// branch and yields null.
        /// </summary>
        private static RegistryKey CreateRegistryKey(RegHKEY hkey, string path)
        {
            RegistryKey registry;

            switch (hkey)
            {
                case RegHKEY.CLASSES_ROOT:
                    registry = Registry.ClassesRoot.CreateSubKey(path);
                    break;
                case RegHKEY.CURRENT_USER:
                    registry = Registry.CurrentUser.CreateSubKey(path);
                    break;
                case RegHKEY.LOCAL_MACHINE:
                    registry = Registry.LocalMachine.CreateSubKey(path);
                    break;
                case RegHKEY.USERS:
                    registry = Registry.Users.CreateSubKey(path);
                    break;
                case RegHKEY.CURRENT_CONFIG:
                    registry = Registry.CurrentConfig.CreateSubKey(path);
                    break;
                default:
                    registry = null;
                    break;
            }

            return registry;
        }

        /// <summary>
        /// writable defaults to false, so read paths get read-only handles. The delete methods pass
        /// true because deleting through a read-only key throws. OpenSubKey gives null for a
        /// missing path, which callers treat like an unknown hive.
        /// </summary>
        private static RegistryKey OpenRegistryKey(RegHKEY hkey, string path, bool writable = false)
        {
            RegistryKey registry;
            switch (hkey)
            {
                case RegHKEY.CLASSES_ROOT:
                    registry = Registry.ClassesRoot.OpenSubKey(path, writable);
                    break;
                case RegHKEY.CURRENT_USER:
                    registry = Registry.CurrentUser.OpenSubKey(path, writable);
                    break;
                case RegHKEY.LOCAL_MACHINE:
                    registry = Registry.LocalMachine.OpenSubKey(path, writable);
                    break;
                case RegHKEY.USERS:
                    registry = Registry.Users.OpenSubKey(path, writable);
                    break;
                case RegHKEY.CURRENT_CONFIG:
                    registry = Registry.CurrentConfig.OpenSubKey(path, writable);
                    break;
                default:
                    registry = null;
                    break;
            }
            return registry;
        }
        public static bool DeleteKey(RegHKEY hkey, string path, string name)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path, true);
                if (registry == null)
                {
                    return false;
                }

                // Removes name together with all its descendant subkeys beneath path. A name that
                // does not exist throws, which is reported as false.
                registry.DeleteSubKeyTree(name);
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }

            return true;
        }
        public static string[] ReadValueNames(RegHKEY hkey, string path)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path);
                if (registry == null)
                {
                    return null;
                }
                return registry.GetValueNames();
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }
        }
        public static string[] ReadSubKeyNames (RegHKEY hkey, string path)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path);
                if (registry == null)
                {
                    return null;
                }
                return registry.GetSubKeyNames();
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }
        }
        public static bool DeleteValue(RegHKEY hkey, string path, string name)
        {
            RegistryKey registry = null;
            try
            {
                registry = OpenRegistryKey(hkey, path, true);
                if (registry == null)
                {
                    return false;
                }

                // Passing true makes a missing value name throw, so false also means there was
                // nothing to delete.
                registry.DeleteValue(name, true);
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                if (registry != null)
                {
                    registry.Close();
                    registry = null;
                }
            }

            return true;
        }
    }

    public enum RegHKEY
    {
        /// <summary>
        /// Ordinals 0 to 4 follow declaration order, but both helpers switch by member, not by
        /// number. A new member needs a case in each helper, or it falls through to the null
        /// default.
        /// </summary>
        CLASSES_ROOT = 0, CURRENT_USER, LOCAL_MACHINE, USERS, CURRENT_CONFIG
    }
}
