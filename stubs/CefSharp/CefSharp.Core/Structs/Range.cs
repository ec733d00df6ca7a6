// Stand-in for CefSharp.Structs.Range: a text range passed to IBrowserHost.ImeCommitText.
namespace CefSharp.Structs
{
    public struct Range
    {
        public int From { get; private set; }

        public int To { get; private set; }

        public Range(int from, int to)
        {
            From = from;
            To = to;
        }
    }
}
