/// <summary>
/// 画面・コントローラが using で取り込む名前空間
/// この版では型を持たない
/// </summary>
namespace YAHomeWindows.ViewModel
{
}

namespace YAHomeWindows.Service
{
}

namespace YAHomeWindows.Extensions
{
}
