/*
 * Tracks a horizontal scroll position over a list in which DispNum items show at once, keeping the
 * position between 0 and MaxPos. SetScrollParam must be called with the item count before
 * RightScroll can move past 0.
 */
using YALog;

namespace YAHomeWindows.Helper
{
    public class ScrollHelper
    {
        public int CurrentPos { get; private set; }
        public int MaxPos { get; private set; }
        public int DispNum { get; private set; }


        public ScrollHelper(int dispNum)
        {
            this.DispNum = dispNum;
        }

        public void ResetPos()
        {
            this.CurrentPos = 0;
        }

        public void LeftScroll()
        {
            this.CurrentPos--;

            // Left scrolling stops at the first position.
            if (this.CurrentPos < 0)
            {
                this.CurrentPos = 0;
            }
        }

        public void RightScroll()
        {
            this.CurrentPos++;

            // Clamps to MaxPos. If MaxPos is 0 or less, the position ends at 0.
            if (this.MaxPos < this.CurrentPos)
            {
                this.CurrentPos = this.MaxPos < 0 ? 0 : this.MaxPos;
            }
        }


        public void SetScrollParam(int itemNum)
        {
            // With 10 items and 4 shown, MaxPos is 6; with fewer items than DispNum it is negative
            // and RightScroll holds the position at 0.
            this.MaxPos = itemNum - this.DispNum;
        }

    }
}
