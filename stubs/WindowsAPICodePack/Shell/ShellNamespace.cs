// Replacement for Windows API Code Pack's Microsoft.WindowsAPICodePack.Shell namespace, which the
// program only imports (Model/HalfCoverThumbnailItem.cs) and uses nothing from.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class ShellNamespace
    {
    }
}
