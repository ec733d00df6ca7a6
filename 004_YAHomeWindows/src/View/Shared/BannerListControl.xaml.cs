/*
 * Plays a timed rotation of banners and reacts to clicks on them. InitializeControl turns the
 * banner data into discrete keyframes of a single object animation, each holding a BannerItem that
 * is shown for one interval. A click on the displayed BannerItemControl is logged and then, by
 * banner type, either opens the redirect URL or raises NewCoverDesignClick. For one retailer type
 * the URL first gets an extra query parameter carrying an encrypted sequence id.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    public partial class BannerListControl : UserControl
    {
        /// <summary>ローテーションバナーの新規始める</summary>
        public event RoutedEventHandler NewCoverDesignClick;

        /// <summary>ログ出力 画面ID</summary>
        private Log_ScreenId screenId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="screenId">画面ID</param>
        public BannerListControl(Log_ScreenId screenId)
        {
            this.screenId = screenId;
            InitializeComponent();
        }

        /// <summary>
        /// オブジェクトの初期化を行う
        /// </summary>
        /// <param name="dataList">バナー情報リスト</param>
        /// <param name="interval">表示間隔</param>
        public void InitializeControl(List<TopBannerListData> dataList, int interval)
        {
            // interval is in seconds, and each keyframe starts at the running total: for interval
            // 5 and three banners the key times are 0, 5 and 10 seconds.
            var animationInterval = TimeSpan.FromSeconds(interval);

            // キーフレームを作成し、設定を行う
            var elapsedTime = new TimeSpan();
            foreach (var setValue in dataList)
            {
                var keyFrame = new DiscreteObjectKeyFrame
                {
                    KeyTime = elapsedTime,
                    Value = new BannerItem(setValue)
                };

                // Keyframes are appended to whatever AnimationTarget already holds, so a second
                // call adds another set whose key times start again at zero.
                AnimationTarget.KeyFrames.Add(keyFrame);
                elapsedTime += animationInterval;
            }

            // Duration is the banner count times the interval (15 seconds in the example), which
            // gives the last banner a full interval before the cycle ends. An empty list leaves no
            // keyframes and a zero duration.
            AnimationTarget.Duration = elapsedTime;
        }

        /// <summary>
        /// バナー要素クリック時の処理を行う
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void BannerTarget_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is BannerItemControl item)
                {
                    if (item.BannerItem != null)
                    {
                        YALog.AppLog.Instance.Trace("BannerTarget_Click item -> " + item.BannerItem.ToString());

                        switch (item.BannerItem.Type)
                        {
                            // 通常リンク
                            case BannerType.Normal:
                                // バナー押下 アクセスログ送信処理
                                FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑦", "ローテーションバナー", item.BannerItem.ImageUrl);

                                // 遷移先URLを置換
                                string url = item.BannerItem.RedirectUrl;

                                // OEM版は置換処理ないのでスルー
                                if ((ApplicationSettingsAccessor.Instance.Settings.SystemInfo.GetRetailerType() != RetailerType.DravoNor))
                                {
                                    // Every other retailer type gets the redirect URL exactly as
                                    // stored.
                                    ProcessUtil.Navigate(url);
                                    break;
                                }

                                //(確定受入基本設計書：08_分割RD)2\02_DriversFeatures\YAHOME確定受入基本設計書/共通機能/ログイン
                                string encryptSeqId = "NoLogin";
                                string seqId = UserSettingsAccessor.Instance.Settings.UserInfo.SeqId;
                                // Without a login or with an empty stored sequence id, the
                                // parameter value stays the literal NoLogin.
                                if (LoginHelper.IsLogin && !string.IsNullOrEmpty(seqId))
                                {
                                    encryptSeqId = CryptionUtil.EncryptStringForSeqId(seqId);
                                }

                                // new Uri throws on a relative or malformed redirect URL, and the
                                // catch below only logs it, so nothing is opened.
                                Uri uri = new Uri(item.BannerItem.RedirectUrl);
                                // The parsed collection keeps the existing query parameters. Its
                                // ToString re-encodes them together with mstr when the builder
                                // replaces the query.
                                NameValueCollection queryString = HttpUtility.ParseQueryString(uri.Query);

                                queryString.Add("mstr", encryptSeqId);

                                UriBuilder appendedUriBuilder = new UriBuilder(uri) { Query = queryString.ToString() };
                                url = appendedUriBuilder.ToString();
                                
                                ProcessUtil.Navigate(url);
                                break;

                            // 新規始める
                            case BannerType.NewCoverDesign:
                                NewCoverDesignClick?.Invoke(this, e);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
        }
    }
}
