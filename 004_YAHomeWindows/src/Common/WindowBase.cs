using System;
using System.Windows;

namespace YAHomeWindows.Common
{
  /// <summary>
  /// Window base class that runs InitializeWindow once the window source is created.
  /// </summary>
  public class WindowBase : Window, IDisposable
  {
    /// <summary>
    /// 統一感を出すため, Window生成時はWindowBase.InitializeWindowを利用してください.
    /// </summary>
    public WindowBase()
    {
      YALog.AppLog.Instance.Trace("#### WindowBase::WindowBase()");

      // InitializeWindow runs once the window source is created, after the derived
      // constructor body (and its XAML loading) has completed.
      SourceInitialized += (sender, e) => InitializeWindow();
    }

    /// <summary>
    /// ウィンドウのコンストラクタの本文は時間のかかる処理を避けて下さい．
    /// オーバーライドしてXAML読み込み後の初期化処理をここに記載してください．
    /// </summary>
    /// <remarks>
    /// StyleSheetを適用する為にコンストラクタで初期化した方が良いのかも知れないが,
    /// コンストラクタで記述する処理量によっては起動時間に影響があるかも知れないので
    /// 影響があるようなら起動時間を短くする為に InitializePageで適用する事に変更してください.
    /// </remarks>
    public virtual void InitializeWindow()
    {
    }

        public void Dispose()
        {
            // Dispose only closes the window, so a using block closes it at the end of the block.
            Close();
        }
    }
}
