/*
 * Process-wide singleton that owns one instance of each page and navigates between them through a
 * NavigationService supplied by SetNavigationService. MovePage is the central entry: calls from
 * other threads are re-dispatched synchronously to the UI thread, the Top transition also tears
 * down upload, local-save and order state, and the IOProc transition sets the photo-book page's
 * mode first. Most other methods reuse the single PhotoBookPage, setting its view mode and
 * parameters before navigating to it or toggling its buttons.
 */
using CefSharp;
using YALog;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Navigation;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Model.Response;
using YAHomeWindows.View.Pages;

namespace YAHomeWindows.Controller
{
	/// <summary>
	/// ページ遷移制御クラス
	/// </summary>
	public class PageController
	{
		#region Singleton
		private PageController()
		{
			// Pages are reused across navigations, so state left on a page persists until
			// ResetPage; a PageType missing here makes a lookup throw KeyNotFoundException.
			mPageList = new Dictionary<PageType, PageBase>
			{
				{ PageType.Top, new TopPage() },
				{ PageType.Theme, new ThemePage() },
				{ PageType.Product, new ProductPage() },
				{ PageType.CoverSelect, new CoverSelectPage() },
				{ PageType.FolderSelect, new FolderSelectPage() },
				{ PageType.Term, new TermPage() },
			    { PageType.SemiAutoSelect, new SemiAutoSelectPage() },
				{ PageType.IOProc, new IOProcPage() },
				{ PageType.PhotoBook, new PhotoBookPage() }
			};
		}

		/// <summary>
		/// ページ遷移制御クラスのインスタンスを返す
		/// </summary>
		public static PageController Instance
		{
			get { return mInstance; }
		}
		private static readonly PageController mInstance = new PageController();

		#endregion

		/// <summary>
		/// Null until SetNavigationService is called; every Navigate call below dereferences it.
		/// </summary>
		private NavigationService mNavigation;
		private readonly Dictionary<PageType, PageBase> mPageList;
		/// <summary>
		/// Only records that SetNavigationService has run; nothing in this class checks it.
		/// </summary>
		public bool Initialized { get; private set; }
		public bool IsLogin { get; set; }

		/// <summary>
		/// ナビゲーションサービスの設定
		/// </summary>
		/// <param name="navigation">ナビゲーションサービス</param>
		public void SetNavigationService(NavigationService navigation)
		{
			mNavigation = navigation;
			Initialized = true;
		}

		/// <summary>
		/// すべてのページの表示状態を初期化する  
		/// </summary>
		public void ResetPage()
		{
			YALog.AppLog.Instance.Start("各ページの状態をリセットします");
			// Each registered page resets itself, including the shared PhotoBookPage.
			foreach (var page in mPageList)
			{
				page.Value.ResetPage();
			}
		}

		/// <summary>
		/// 戻り先のページに遷移する
		/// </summary>
		/// <param name="pageType">ページ種別</param>
		public void BackPage(PageType pageType)
		{
			// Back and next navigation differ only in their log text; both go through MovePage.
			YALog.AppLog.Instance.Start($"@@@@ <<<< BACK {pageType}");
			MovePage(pageType);
		}

		/// <summary>
		/// 次のページに遷移する
		/// </summary>
		/// <param name="pageType">ページ種別</param>
		public void NextPage(PageType pageType)
		{
			YALog.AppLog.Instance.Start($"@@@@ NEXT >>>> {pageType}");
			MovePage(pageType);
		}

		/// <summary>
		/// ローカルファイルを削除して、トップページに遷移する
		/// </summary>
		public void DeleteLocalDataAndMoveTopPage()
		{
			// ローカルファイルを削除する
			UserSettingsAccessor.Instance.Delete();
			// The user settings are deleted before navigating, so the Top cleanup in MovePage runs
			// with them already gone.
			MovePage(PageType.Top);
		}

		/// <summary>
		/// ページ（ナビゲーションサービス）に遷移するメソッド
		/// </summary>
		/// <param name="pageType">ページ種別</param>
		/// <remarks>
		/// PageControllerの初期化が遅延して切り替えの際に使用するため
		/// Dispatcherを利用してメインスレッドにキューイングする
		/// </remarks>
		public void MovePage(PageType pageType)
		{
			// Dispatcher.Invoke blocks the calling thread until the recursive call finishes on the
			// UI thread, so background callers see navigation done when this returns.
			if (Application.Current.Dispatcher.CheckAccess())
			{
				switch (pageType)
				{
					// Returning to Top clears the original photo id list, stops photo upload and
					// CefSharp local saving, and disables the order confirm button before
					// navigating.
					case PageType.Top:
						TempAlbumInfoAccessor.Instance.DeleteOriginalPhotoIdList();
						UploadPhotoController.Instance.Stop();
						CefSharpController.Instance.StopLocalSave();
						DisableOrderConfirmButton();
						mNavigation.Navigate(mPageList[PageType.Top]);
						break;
					// The photo-book page's mode is set here even though navigation goes to the
					// IOProc page, so that page keeps the IOProc mode afterwards.
					case PageType.IOProc:
						SetCurrentViewMode(StartScreenType.IOProc);
						mNavigation.Navigate(mPageList[PageType.IOProc]);
						break;
					default:
						mNavigation.Navigate(mPageList[pageType]);
						break;
				}
			}
			else
			{
				Application.Current.Dispatcher.Invoke(() => MovePage(pageType));
			}
		}

		/// <summary>
		/// フォトブックページの操作モードを返す
		/// </summary>
		/// <returns>操作モード</returns>
		public StartScreenType GetCurrentViewMode()
		{
			// The as-cast relies on this entry being the PhotoBookPage created in the constructor.
			var photoBookPage = mPageList[PageType.PhotoBook] as PhotoBookPage;
			return photoBookPage.CurrentViewMode;
		}

		/// <summary>
		/// フォトブックページの操作モードを設定する
		/// </summary>
		/// <param name="screenType">操作モード</param>
		public PhotoBookPage SetCurrentViewMode(StartScreenType screenType)
		{
			// Returns the shared page so callers can set restore or order parameters on it before
			// navigating; unlike MovePage, these callers do not switch to the UI thread.
			var photoBookPage = mPageList[PageType.PhotoBook] as PhotoBookPage;
			photoBookPage.CurrentViewMode = screenType;
			return photoBookPage;
		}

		/// <summary>
		/// 表紙編集ページに遷移する
		/// </summary>
		public void ShowCoverEditPage()
		{
			mNavigation.Navigate(SetCurrentViewMode(StartScreenType.CoverEdit));
		}

		/// <summary>
		/// チュートリアルページに遷移する
		/// </summary>
		public void ShowTutorialPage()
		{
			mNavigation.Navigate(SetCurrentViewMode(StartScreenType.Tutorial));
		}

		/// <summary>
		/// プレビューページに遷移する
		/// </summary>
		public void ShowPreviewPage()
		{
			mNavigation.Navigate(SetCurrentViewMode(StartScreenType.Preview));
		}

		/// <summary>
		/// かごページに遷移する
		/// </summary>
		public void ShowCartPage()
		{
			mNavigation.Navigate(SetCurrentViewMode(StartScreenType.Cart));
		}

		/// <summary>
		/// Web復元
		/// </summary>
		public void DoWebRestore(BookDataBase bookData)
		{
			// Web restore passes album id, save id and share value; local restore below passes
			// only the album id.
			var page = SetCurrentViewMode(StartScreenType.Preview_WebRestore);
			page.AlbumId = bookData.AlbumId;
			page.SaveId = bookData.SaveId;
            page.Share = bookData.Share;
			mNavigation.Navigate(page);
		}

		/// <summary>
		/// ローカル復元
		/// </summary>
		public void DoLocalRestore(BookDataBase bookData)
		{
			var page = SetCurrentViewMode(StartScreenType.Preview_LocalRestore);
			page.AlbumId = bookData.AlbumId;
			mNavigation.Navigate(page);
		}

		/// <summary>
		/// 注文する
		/// </summary>
		public void DoOrder(BookDataBase bookData)
		{
			// Unlike the other actions this does not navigate; the page changes mode in place
			// after SaveId is set.
			var page = SetCurrentViewMode(StartScreenType.Cart_Order);
			page.SaveId = bookData.SaveId;
			page.ChangeMode();
		}

		/// <summary>
		/// 再注文
		/// </summary>
		public void DoReorder(PurchaseData bookData)
		{
			var page = SetCurrentViewMode(StartScreenType.Cart_Reorder);
			page.ProductId = bookData.ProductId;
			page.OrderId = bookData.OrderId;
			mNavigation.Navigate(page);
		}

		/// <summary>
		/// Copy
		/// </summary>
		public void CopyAlbum(BookDataBase bookData)
		{
			// Copy reuses the web-restore mode but loads NewAlbumId together with the existing
			// SaveId.
			var page = SetCurrentViewMode(StartScreenType.Preview_WebRestore);
			page.AlbumId = bookData.NewAlbumId;
			page.SaveId = bookData.SaveId;
			mNavigation.Navigate(page);
		}

		/// <summary>
		/// カートボタンを非活性・非表示に変更する
		/// </summary>
		public void HideCartButton()
		{
			// Logs the current method's name via reflection, then delegates to the shared
			// PhotoBookPage; the button methods below follow the same pattern.
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).HideCartButton();
		}

		/// <summary>
		/// TOPと注文を追加ボタンを表示する
		/// </summary>
		public void ShowTopAndAddOrderButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).ShowTopAndAddOrderButton();
		}

		/// <summary>
		/// 注文確定ボタンを表示する
		/// </summary>
		public void ShowOrderConfirmButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).ShowOrderConfirmButton();
		}

		/// <summary>
		/// 注文確定ボタンを非表示にする
		/// </summary>
		public void HiddenOrderConfirmButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).HiddenOrderConfirmButton();
		}

		/// <summary>
		/// TOPボタンを表示する
		/// </summary>
		public void ShowTopButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).ShowTopButton();
		}

		/// <summary>
		/// 注文確定ボタンを活性にする
		/// </summary>
		public void EnableOrderConfirmButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).EnableOrderConfirmButton();
		}

		/// <summary>
		/// 注文確定ボタンを非活性にする
		/// </summary>
		public void DisableOrderConfirmButton()
		{
			YALog.AppLog.Instance.Trace($"@@@@ PageController::{System.Reflection.MethodInfo.GetCurrentMethod().Name} @@@@");
			(mPageList[PageType.PhotoBook] as PhotoBookPage).DisableOrderConfirmButton();
		}

		/// <summary>
		/// WebViewのサイズを全体表示にする
		/// </summary>
		public void WebViewFullScreen()
		{
			(mPageList[PageType.PhotoBook] as PhotoBookPage).WebView.ChangeWebViewSize(true);
		}
    }
}
