/*
 * Checks the embedded strings through the generated Resources class: every public static string
 * property must give non-empty text, and keys built at run time from retailer ids and numbers must
 * resolve.
 */
using System;
using System.Linq;
using System.Reflection;
using YAHomeWindows.Common;
using YAHomeWindows.Properties;
using Xunit;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// 埋め込みリソースの文言をアプリと同じ Resources クラス経由で確かめる
    /// </summary>
    public class ResourcesTests
    {
        [Fact]
        public void Resources_EveryIdHasText_AndDynamicKeysResolve()
        {
            var props = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).ToList();
            // This count must be updated whenever a string resource is added or removed.
            Assert.Equal(262, props.Count);
            Assert.All(props, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));

            // LoginHelper.LoginFail は提携先IDからキーを組み立てる
            foreach (RetailerType r in Enum.GetValues(typeof(RetailerType)))
            {
                if (r == RetailerType.None) continue;
                // Builds keys from the prefix ID002_00_ and the enum's integer value, for every
                // retailer except None.
                Assert.False(string.IsNullOrEmpty(Resources.ResourceManager.GetString($"ID002_00_{(int)r}")), r.ToString());
            }
            Assert.NotNull(Resources.ResourceManager.GetString("ID000_16_9"));
            Assert.NotNull(Resources.ResourceManager.GetString(String.Format("ID201_19_{0}", 9)));

            Assert.Equal("保存期限まであと3日", string.Format(Resources.ID201_13, 3));
            Assert.Contains("50", string.Format(Resources.ID005_07, 50));
        }
    }
}
