/*
 * Drives the auto-layout sequence as a process-wide singleton. Start fetches album info, rebuilds
 * an album from its ids, posts the product parameters and hands the photo metadata to the
 * thumbnail uploader. Upload progress is relayed with a padded total. The uploader's completion
 * starts single-item analysis polling. That analysis's completion sends the auto-layout request
 * while its status watcher polls, and the watcher's completion marks the layout done and raises
 * AllCompleted. Failures surface through OnError.
 */
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace YAHomeWindows.Controller
{
	/// <summary>
	/// 自動レイアウト制御クラス
	/// </summary>
	public class AutoLayoutController
	{
		#region Singleton
		/// <summary>
		/// Watcher subscriptions are made once here and are never removed, whereas uploader
		/// subscriptions are attached per Start and detached by Stop.
		/// </summary>
		private AutoLayoutController()
		{
			// サムネイルアップローダー
			mUploader = new ThumbnailUploader();
			// 単品解析ステータス確認
			mSingleAnalysisStatusWatcher = new SingleAnalysisStatusWatcher();
			mSingleAnalysisStatusWatcher.SingleAnalysisComplete += SingleAnalysisStatusWatcher_SingleAnalysisComplete;
			// 自動レイアウトステータス確認
			mAutoLayoutStatusWatcher = new AutoLayoutStatusWatcher();
			mAutoLayoutStatusWatcher.AutoLayoutComplete += AutoLayoutStatusWatcher_AutoLayoutComplete;
		}

		/// <summary>
		/// 自動レイアウト制御クラスのインスタンスを返す
		/// </summary>
		public static AutoLayoutController Instance
		{
			get { return mInstance; }
		}
		private static readonly AutoLayoutController mInstance = new AutoLayoutController();

		#endregion

		private readonly ThumbnailUploader mUploader;
		private readonly SingleAnalysisStatusWatcher mSingleAnalysisStatusWatcher;
		private readonly AutoLayoutStatusWatcher mAutoLayoutStatusWatcher;

		/// <summary>
		/// Set false at each Start and true only when the auto-layout watcher reports completion.
		/// </summary>
		public bool AutoLayoutCompleted { get; private set; }
		public int CurrentValue { get; private set; }
		public int TotalValue { get; private set; }
		public int? UploadTime { get; private set; }
		public int ParallelUploadNum { get; private set; }

		/// <summary>
		/// Receives -9999 for server, communication or unexpected errors, or the nonzero result
		/// code from the auto-layout request.
		/// </summary>
		public event ErrorHandler OnError;
		public delegate void ErrorHandler(int funcResult);
		
		public event ProgressEventHandler Uploaded;
		public delegate void ProgressEventHandler(int currentValue, int totalValue, int? uploadTime, int parallelUploadNum);
		
		public event AllCompletedEventHandler AllCompleted;
		public delegate void AllCompletedEventHandler();
		
		#region Public Method
		/// <summary>
		/// 自動レイアウト処理を行う
		/// </summary>
		public async void Start()
		{
			// Start is async void, so callers cannot await it or observe its exceptions;
			// everything is caught here and reported through OnError.
			try
			{
				AppLog.Instance.Start("");
				// イベントハンドラを追加します
				AddEventHandler();
				// 自動レイアウトの状態を初期化する
				AutoLayoutCompleted = false;
				// アルバム情報を取得
				var album = await WebApiController.Instance.GetAlbumInfoAsync();
				
				if (album == null)
				{
					// サーバー側のAPIでエラーが起きた時のエラー番号
					OnError?.Invoke(-9999);
					return;
				}
				else
				{
					// The fetched album is replaced by one built from only its ApplicationId and
					// AlbumId, so the posted parameters and photo list come from CreateNewAlbum.
					album = AlbumCreater.CreateNewAlbum(album.ApplicationId, album.AlbumId);
				}
				
				// 自動レイアウトのパラメーター送信
				if (!await PostProductInfoAsync(album))
				{
					// サーバー側のAPIでエラーが起きた時のエラー番号
					OnError?.Invoke(-9999);
					return;
				}
				// サムネイルアップロード開始
				await UploadThumbnailImagesAsync(album);
			}
			catch (Exception e)
			{
				AppLog.Instance.Error(e);
				// 通信でエラーが起きた時のトップ画面に戻すのエラー識別番号
				OnError?.Invoke(-9999);
			}
			finally
			{
				AppLog.Instance.End("");
			}
		}

		/// <summary>
		/// 自動レイアウト処理を停止する
		/// </summary>
		public void Stop()
		{
			YALog.AppLog.Instance.Trace("◆◆◆◆ 自動レイアウト制御は停止しました ◆◆◆◆");
			// イベントハンドラを削除
			RemoveEventHandler();
			// Only uploader handlers are detached here; neither status watcher is stopped by this
			// method.
			mUploader.Stop();
		}
		#endregion

		#region Private Method
		/// <summary>
		/// イベントハンドラを設定する
		/// </summary>
		private void AddEventHandler()
		{
			if (mUploader != null)
			{
				// Removing before adding keeps one subscription per event even when Start runs
				// repeatedly; removing an absent handler does nothing.
				mUploader.Uploaded -= Uploader_Uploaded;
				mUploader.Uploaded += Uploader_Uploaded;
				mUploader.AllCompleted -= Uploader_AllCompleted;
				mUploader.AllCompleted += Uploader_AllCompleted;
				mUploader.OnError -= Uploader_OnError;
				mUploader.OnError += Uploader_OnError;
			}
		}

		/// <summary>
		/// イベントハンドラを削除する
		/// </summary>
		private void RemoveEventHandler()
		{
			if (mUploader != null)
			{
				mUploader.Uploaded -= Uploader_Uploaded;
				mUploader.AllCompleted -= Uploader_AllCompleted;
				mUploader.OnError -= Uploader_OnError;
			}
		}

		/// <summary>
		/// 自動レイアウトのパラメーター送信
		/// </summary>
		/// <param name="album">アルバム情報</param>
		/// <returns>正常処理:true, 異常処理:false</returns>
		private async Task<bool> PostProductInfoAsync(AlbumInfo album)
		{
			// On false the user sees a close-only dialog here, and Start then also raises
			// OnError(-9999).
			var resultFlg = await WebApiController.Instance.PostProductInfoAsync(album);
			if (resultFlg == false)
			{
				var comment = Resources.ID006_02;
				DialogController.Instance.ShowInfoDialog(comment, ButtonType.Close);
				YALog.AppLog.Instance.Error("通信エラーが発生しました。");
			}
			return resultFlg;
		}

		/// <summary>
		/// サムネイル画像アップロード開始
		/// </summary>
		/// <param name="album">アルバム情報</param>
		private async Task UploadThumbnailImagesAsync(AlbumInfo album)
		{
			var photoMetaDataList = album.PhotoMetaDataList;

			await mUploader.ThumbnailUploadAsync(photoMetaDataList);
		}

		/// <summary>
		/// サムネイル画像のアップロードイベント
		/// </summary>
		/// <param name="currentValue">現在値</param>
		/// <param name="totalValue">総数</param>
		/// <param name="uploadTime">アップロード速度(一リクエストあたりの処理時間)</param>
		/// <param name="parallelUploadNum">アップロード処理の並列数</param>
		private void Uploader_Uploaded(int currentValue, int totalValue, int? uploadTime, int parallelUploadNum)
		{
			// 若干サムネイル上げてから自動レイアウト返すまでに時間がかかるので水増ししとく
			totalValue += totalValue / 10;
			// The padding uses integer division: a total of 95 becomes 95 + 9 = 104, so a finished
			// upload shows 95/104, and totals under 10 get no padding.
			CurrentValue = currentValue;
			TotalValue = totalValue;
			UploadTime = uploadTime;
			ParallelUploadNum = parallelUploadNum;
			Uploaded?.Invoke(currentValue, totalValue, uploadTime, parallelUploadNum);
		}

		/// <summary>
		/// サムネイル画像のアップロード完了イベント
		/// </summary>
		private void Uploader_AllCompleted()
		{
			// The album comes from the shared edit-album accessor, not the one built in Start.
			AppLog.Instance.Start("<<<< Uploader AllCompleted >>>>");
			// イベントログ出力
			LogHelper.CompleteUploadThumbnailsEventLog();
			// アルバム情報を取得
			var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
			// 自動レイアウト開始を要求する
			RequestAutoLayoutSequence(album);
		}

		/// <summary>
		/// 自動レイアウトシーケンスの開始を要求する
		/// </summary>
		/// <param name="album">アルバム情報</param>
		private void RequestAutoLayoutSequence(AlbumInfo album)
		{
			try
			{
				// Polling is started without await; its result arrives through the
				// SingleAnalysisComplete handler subscribed in the constructor.
				AppLog.Instance.Start("");
				// イベントログ出力
				LogHelper.StartIoAnalysysEventLog(album);
				// 自動レイアウトシーケンス開始
				mSingleAnalysisStatusWatcher.StartPollingAsync(album.AlbumId);
			}
			catch (Exception e)
			{
				AppLog.Instance.Error(e);
			}
			finally
			{
				AppLog.Instance.End("");
			}
		}

		/// <summary>
		/// 単品解析シーケンスが完了時に実施する
		/// 単品解析と自動レイアウト実行
		/// </summary>
		private void SingleAnalysisStatusWatcher_SingleAnalysisComplete()
		{
			// アルバム情報を取得
			var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
			// 自動レイアウト開始を要求する
			RequestAutoLayoutAsync(album);
			// 自動レイアウトシーケンス開始
			mAutoLayoutStatusWatcher.StartPollingAsync(album);
		}

		/// <summary>
		/// 自動レイアウト開始を要求する
		/// </summary>
		/// <param name="album">アルバム情報</param>
		public async void RequestAutoLayoutAsync(AlbumInfo album)
		{
			// Called without await, so the status watcher starts polling alongside this request; a
			// failed request stops that polling.
			AppLog.Instance.Trace(">>>> 自動レイアウト開始を要求する >>>>");
			try
			{
				// The request runs on a thread-pool thread, so OnError may be raised off the UI
				// thread; exceptions inside the lambda resurface at this await.
				await Task.Run(async () =>
				{
					// 要求
					var loginInfo = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
					var funcResult = await WebApiController.Instance.AutoLayoutAsync(album, loginInfo);
					
					if (funcResult == 0)
					{
						AppLog.Instance.Trace("○○○○自動レイアウト開始要求 成功");
					}
					else
					{
						AppLog.Instance.Trace("●●●●自動レイアウト開始要求 失敗");
						mAutoLayoutStatusWatcher.StopPolling();
						OnError?.Invoke(funcResult);
					}

				});
			}
			catch (Exception e)
			{
				AppLog.Instance.Error(e);
				mAutoLayoutStatusWatcher.StopPolling();
				// 通信でエラーが起きた時のトップ画面に戻すのエラー識別番号
				OnError?.Invoke(-9999);
			}
		}

		/// <summary>
		/// 自動レイアウト完了時に実施する
		/// </summary>
		/// <param name="photoIdList">自動レイアウトの写真IDの順番</param>
		private void AutoLayoutStatusWatcher_AutoLayoutComplete(List<PhotoIdItem> photoIdList)
		{
			AppLog.Instance.Start("<<<< 自動レイアウト完了！ >>>>");
			AutoLayoutCompleted = true;
			// Progress is forced to 1/1 because upload reports stop short of the padded total,
			// e.g. 95/104.
			Uploaded?.Invoke(1, 1, 0, 1);
			AllCompleted?.Invoke();
		}

		/// <summary>
		/// アップロードでエラーが発生時に実施する
		/// </summary>
		private void Uploader_OnError(int funcResult)
		{
			// Shows a yes/no confirmation, then moves to the Term page through PageController.
			var comment = Resources.ID000_03;  
			DialogController.Instance.ShowConfirmDialog(comment, ButtonType.YesNo);
			PageController.Instance.MovePage(PageType.Term);
		}
		#endregion
	}
}
