/*
 * Holds the program's shared constants: MIME content types, filter parameter values, image file
 * extensions, EXIF orientation and custom-rendered codes, JPEG and thumbnail defaults, and a local
 * save period in days. Every member is a compile-time const or a static readonly array, so nothing
 * here keeps state between calls.
 */
namespace YAHomeWindows.Common
{
  /// <summary>
  /// 定数クラスです.
  /// プログラムで利用する定数フィールドを管理しているクラスです.
  /// </summary>
  public class Const
  {
    /// <summary>
    /// コンテントタイプに関する定数を管理するクラスです.
    /// </summary>
    public class ContentType
    {
      public const string PNG = "image/png";
      public const string JPEG = "image/jpeg";
      public const string JSON = "application/json";
    }

    /// <summary>
    /// Both I2 values are the strings "0" and "1", not integers, so they must be handled as text.
    /// </summary>
    public class FilterType
    {
      /// <summary>
      /// ComplexFilterの呼出時に使用するパラメータ「I2」の値(OFF)
      /// </summary>
      public const string I2_OFF = "0";
      /// <summary>
      /// ComplexFilterの呼出時に使用するパラメータ「I2」の値(ON)
      /// </summary>
      public const string I2_ON = "1";
    }

    /// <summary>
    /// Exif情報から降りたい時間情報の形式.
    /// </summary>
    public static readonly char[] exifDateTimeSeparators = new char[] { ':', ' ' };

    /// <summary>
    /// 画像ファイルの拡張子の定義.
    /// </summary>
    public static readonly string[] ImageFileExtensions =
      new string[] {
        ".jpg",
        ".jpeg",
        ".jpe",
        ".tiff",
        ".tif",
        ".bmp"
      };

    /// <summary>
    /// These single-extension constants include .png and .gif, which the ImageFileExtensions array
    /// above does not list, so a check against that array rejects those two.
    /// </summary>
    public const string JpgExtension = ".jpg";
    public const string JpegExtension = ".jpeg";
    public const string JpeExtension = ".jpe";
    public const string TiffExtension = ".tiff";
    public const string TifExtension = ".tif";
    public const string BmpExtension = ".bmp";
    public const string PngExtension = ".png";
    public const string GifExtension = ".gif";
    public const string ExtensionSeparator = ".";
    /// <summary>
    /// 274 is the tag number of the EXIF Orientation field.
    /// </summary>
    public const int ExifOrientationOffset = 274;
    public const string OPRATING_SYSTEM = "Win32_OperatingSystem";
    public const string SERIAL_NUMBER = "SerialNumber";
  }

  /// <summary>
  /// 既定値を持つクラスです.
  /// </summary>
  public class Default
  {
    /// <summary>
    /// JPEGで保存する時のクオリティ.
    /// 有効範囲は[0-100].
    /// 0が低品質で100が高品質です.
    /// 一枚でも多くの写真を収まらせる為に, 85 と定義する.
    /// </summary>
    public const int JpegQuality = 85;

    /// <summary>
    /// サムネイルを作成する時の正方形の長辺の長さ.
    /// 単位はピクセル.
    /// </summary>
    public const int ThumbnailSquareLength = 960;
  }

  /// <summary>
  /// Exif情報を持つクラスです.
  /// </summary>
  public class ExifOrientation
  {
    /// <summary>
    /// The values follow the EXIF orientation numbering 1 to 8, so rotations are not in numeric
    /// order (90 degrees is 8, 270 is 6), the mirrored forms are 2, 5, 4 and 7, and 0 means no
    /// value.
    /// </summary>
    public const int TYPE_NONE = 0;

    public const int TYPE_000 = 1;

    public const int TYPE_090 = 8;

    public const int TYPE_180 = 3;

    public const int TYPE_270 = 6;

    public const int TYPE_000_HMIRROR = 2;

    public const int TYPE_090_HMIRROR = 5;

    public const int TYPE_180_HMIRROR = 4;

    public const int TYPE_270_HMIRROR = 7;
  }

  /// <summary>
  /// None is -1 so that a missing value can be told apart from 0, which means no effect.
  /// </summary>
  public class ExifCustomRendered
  {
    /// <summary>
    /// 加工なし
    /// </summary>
    public const int NoEffect = 0;
    /// <summary>
    /// すでに加工済み
    /// </summary>
    public const int AlreadyEffected = 1;

    /// <summary>
    /// 値無し
    /// </summary>
    public const int None = -1;
  }

  /// <summary>
  /// ExpirationDate is a count of days, 90, not a calendar date.
  /// </summary>
  public class LocalSave
  {
    /// <summary>
    /// ドキュメントフォルダ権限付与期限切れの日数
    /// </summary>
    public const int ExpirationDate = 90;
  }
}
