/*
 * Chooses the large or medium window layout from the primary screen size at construction time and
 * derives the window and client sizes and the number of top items from WindowSettings. A screen
 * too small even for the medium layout sets IsValid to false.
 */
using System.Windows;
using YAHomeWindows.Model;
using YALog;

namespace YAHomeWindows.Helper
{
    public class WindowHelper
    {
        private WindowSettings mSettings;

        public bool IsLargeWindow { get; private set; }

        public int TopDispNum => this.IsLargeWindow ? this.mSettings.TopDispNum.Large : this.mSettings.TopDispNum.Medium;

        /// <summary>
        /// Adds the fixed border sizes to the client area: a 1280x720 client gives a 1294x757
        /// window.
        /// </summary>
        public int WindowWidth => ClientAreaWidth + BORDER_RIGHT + BORDER_LEFT;
        public int WindowHeight => ClientAreaHeight + BORDER_TOP + BORDER_BOTTOM;

        public int ClientAreaWidth => this.IsLargeWindow ? this.mSettings.WindowWidth.Large : this.mSettings.WindowWidth.Medium;
        public int ClientAreaHeight => this.IsLargeWindow ? this.mSettings.WindowHeight.Large : this.mSettings.WindowHeight.Medium;

        /// <summary>
        /// Starts true and is set false only when the screen fails the medium size check.
        /// </summary>
        public bool IsValid { get; private set; } = true;

        private const int BORDER_TOP = 30;
        private const int BORDER_BOTTOM = 7;
        private const int BORDER_LEFT = 7;
        private const int BORDER_RIGHT = 7;

        public WindowHelper(WindowSettings setting)
        {
            this.mSettings = setting;
            this.CheckScreenSize();
        }

        private void CheckScreenSize()
        {
            // SystemParameters reports device-independent units, which are cast here to whole
            // numbers.
            int screenWidth = (int)SystemParameters.PrimaryScreenWidth;
            int screenHeight = (int)SystemParameters.PrimaryScreenHeight;


            // The screen is compared with the large client size only, without the borders.
            int reqSizeWidth = this.mSettings.WindowWidth.Large;
            int reqSizeHeight = this.mSettings.WindowHeight.Large;



            if (screenWidth < reqSizeWidth)
            {
                AppLog.Instance.Trace("[1]ディスプレイ幅が足りません...:狭領域表示モード");
                this.IsLargeWindow = false;
            }
            else if (screenHeight < reqSizeHeight)
            {
                AppLog.Instance.Trace("[2]ディスプレイ高が足りません...:狭領域表示モード");
                this.IsLargeWindow = false;
            }
            else
            {
                AppLog.Instance.Trace("[3]広領域表示モード");
                this.IsLargeWindow = true;
            }


            // The medium check runs only after the large layout is rejected; failing either
            // dimension sets IsValid to false.
            if (!this.IsLargeWindow)
            {
                int MdReqSizeWidth = this.mSettings.WindowWidth.Medium;
                int MdReqSizeHeight = this.mSettings.WindowHeight.Medium;

                if (screenWidth < MdReqSizeWidth || screenHeight < MdReqSizeHeight)
                {
                    AppLog.Instance.Trace("[4]起動に必要なディスプレイサイズを満たしていません");
                    this.IsValid = false;
                }
            }

            AppLog.Instance.Trace($"CheckScreenSize -> screenWidth:{screenWidth} screenHeight:{screenHeight} LargeW:{mSettings.WindowWidth.Large} LargeH:{mSettings.WindowHeight.Large} IsLargeWindow:{IsLargeWindow}");
        }
    }
}
