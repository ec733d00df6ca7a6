namespace YAHomeWindows.Controller
{
	/// <summary>
	/// アプリケーション制御クラス
	/// </summary>
	public class MainController
	{
		/// <summary>
		/// Has no state and does nothing.
		/// </summary>
		public MainController()
		{
		}
	}
}
