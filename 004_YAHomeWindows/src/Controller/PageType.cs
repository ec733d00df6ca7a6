/*
 * Page kinds; only None has a value, so Top is 1 and each following member counts up to Cart at
 * 10.
 */
namespace YAHomeWindows.Controller
{
    /// <summary>
    /// ページ種別
    /// </summary>
    public enum PageType
    {
        None = 0,
        Top,
        Theme,
        Product,
        CoverSelect,
        FolderSelect,
        Term,
        SemiAutoSelect,
        IOProc,
        PhotoBook,
        Cart
    }
}
