namespace YAHomeWindows.Common
{
  /// <summary>
  /// ビルド構成と比較するためのクラスです.
  /// ビルド構成毎にラッパーメソッドを提供してありますので, このクラスを変更しないで
  /// ビルド構成に分岐した処理を書けるようにしました.
  /// </summary>
  /// <remarks>
  /// もし, 個別に対応したいビルド構成があれば, 同じように
  /// ラッパーメソッドを追加してください.
  /// </remarks>
  public static class Build
  {
    /// <summary>
    /// CurrentConfigurationがProductionならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がProductionならばtrue.</returns>
    public static bool IsProduction()
    {
#if PRODUCTION
      return true;
#else
      return false;
#endif
    }

    /// <summary>
    /// CurrentConfigurationがProductionではないならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がProductionではないならばtrue.</returns>

    public static bool IsNotProduction()
    {
      return !IsProduction();
    }

    /// <summary>
    /// CurrentConfigurationがStagingならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がStagingならばtrue.</returns>

    public static bool IsStaging()
    {
#if STAGING
      return true;
#else
      return false;
#endif
    }

    /// <summary>
    /// CurrentConfigurationがStagingではないならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がStagingではないならばtrue.</returns>

    public static bool IsNotStaging()
    {
      return !IsStaging();
    }

    /// <summary>
    /// CurrentConfigurationがDevelopならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がDevelopならばtrue.</returns>
    public static bool IsDevelop()
    {
#if DEVELOP
      return true;
#else
      return false;
#endif
    }

    /// <summary>
    /// CurrentConfigurationがDevelopではないならばtrueを返します.
    /// </summary>
    /// <returns>ビルド構成がDevelopではないならばtrue.</returns>

    public static bool IsNotDevelop()
    {
      return !IsDevelop();
    }
  }
}
