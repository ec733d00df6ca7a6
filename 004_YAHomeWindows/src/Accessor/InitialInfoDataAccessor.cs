/*
 * Holds the initialization data the app receives as an InitialInfoItem and serves it to the rest
 * of the program through one shared instance. SetData replaces the stored item only after it
 * passes a series of completeness checks, so InitialInfo holds either the empty default or an
 * accepted item. The two Load methods start background passes over the cover design categories to
 * load images. CheckRenderingTarget uses the item's Windows settings and the machine's CPU name to
 * decide whether software rendering is needed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;
using YAHomeWindows.ViewModel;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// 初期化情報Apiデータアクセスクラス
    /// </summary>
    public class InitialInfoDataAccessor
    {
        /// <summary>シングルトンインスタンス</summary>
        private static readonly InitialInfoDataAccessor mSingletonInstance = new InitialInfoDataAccessor();

        /// <summary>初期化情報</summary>
        private InitialInfoItem mInitialInfo = new InitialInfoItem();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitialInfoDataAccessor()
        {
        }

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static InitialInfoDataAccessor Instance
        {
            get { return mSingletonInstance; }
        }

        /// <summary>
        /// 初期化情報取得処理
        /// </summary>
        public InitialInfoItem InitialInfo
        {
            get { return mInitialInfo; }
        }

        /// <summary>
        /// 初期化情報データ設定
        /// </summary>
        /// <param name="data">初期化情報</param>
        /// <returns>処理結果</returns>
        public bool SetData(InitialInfoItem data)
        {
            bool ret = false;

            try
            {
                YALog.AppLog.Instance.Start(string.Empty);

                // Any failed check returns false and leaves the previous item in place; the
                // finally block still logs the end.
                if (data == null)
                {
                    return false;
                }

                // A null list or null URL object throws here instead; the catch logs it and the
                // method still returns false.
                if (data.ThemeList.Count == 0)
                {
                    return false;
                }

                if (data.ServiceList.Count == 0)
                {
                    return false;
                }

                if (data.CoverDesignCategoryList.Count == 0)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(data.EditUrl.Url))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(data.WebRestoreUrl.Url))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(data.LocalRestoreUrl.Url))
                {
                    return false;
                }

                // 問題なくデータが入っている場合、更新
                mInitialInfo = data;
                ret = true;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End(string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// カバーデザインの画像読み込み
        /// </summary>
        /// <returns>処理結果</returns>
        public int LoadAllCoverImages()
        {
            var ret = -1;

            try
            {
                YALog.AppLog.Instance.Start(string.Empty);

                // 画像
                Task.Run(() =>
                {
                    foreach (var category in this.InitialInfo.CoverDesignCategoryList)
                    {
                        foreach (var design in category.DesignIdList)
                        {
                            design.LoadImage();
                        }
                    }
                });

                ret = 0;
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }
            finally
            {
                YALog.AppLog.Instance.End(string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// アイコン読み込み
        /// </summary>
        /// <returns>処理結果</returns>
        public int LoadAllIconImages()
        {
            var ret = -1;

            try
            {
                YALog.AppLog.Instance.Start(string.Empty);

                // 画像
                Task.Run(() =>
                {
                    foreach (var category in this.InitialInfo.CoverDesignCategoryList)
                    {
                        // Icons whose Type is IconType.None are skipped, both for each category
                        // and for each design within it.
                        if (category.IconInfo.Type != IconType.None)
                        {
                            category.IconInfo.LoadImage();
                        }

                        foreach (var design in category.DesignIdList)
                        {
                            if (design.IconInfo.Type != IconType.None)
                            {
                                design.IconInfo.LoadImage();
                            }
                        }
                    }
                });

                ret = 0;
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }
            finally
            {
                YALog.AppLog.Instance.End(string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// ソフトウェアレンダリングが必要なPCかを判断する
        /// </summary>
        /// <returns>ソフトウェアレンダリングの対象かどうか</returns>
        public bool CheckRenderingTarget()
        {
            var data = this.InitialInfo.WindowsSetting;
            // Missing Windows settings or a missing CPU list both mean no software rendering.
            if (data == null)
            {
                return false;
            }

            var cpuName = MachineInfoUtil.GetCPUName();

            var cpuInfoDatas = data.SoftwareRendering?.CPU;

            if (cpuInfoDatas == null)
            {
                return false;
            }

            for (int i = 0; i < cpuInfoDatas.Count; i++)
            {
                var cpuData = cpuInfoDatas[i];

                // The company text must appear in the CPU name exactly, case included; only then
                // are that entry's generations checked, and the first match ends the search with
                // true.
                if (!cpuName.Contains(cpuData.Company))
                {
                    continue;
                }

                if (CheckTargetGen(cpuName, cpuData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CPU世代を比較し、対象に含まれているか チェックする
        /// </summary>
        /// <param name="cpuName">現在のCPU情報(世代を含む)</param>
        /// <param name="cpuData">比較対象のCPU情報</param>
        /// <returns>比較結果</returns>
        private bool CheckTargetGen(string cpuName, Model.WindowsSettings.CPUInfomation cpuData)
        {
            var gens = cpuData.Generation;
            for (int i = 0; i < gens.Count; i++)
            {
                // 世代が10以降になった場合、この条項だと想定した判定にならないので、
                // 世代の前につける　"-" を付ける(現行PCがこの方式のため)
                var gen = "-" + gens[i];

                // Example: with Generation holding "8", gen is "-8"; a CPU name with "-8" in it
                // matches, while one whose model reads "-10850" does not, although it contains an
                // 8.
                if (cpuName.Contains(gen))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
