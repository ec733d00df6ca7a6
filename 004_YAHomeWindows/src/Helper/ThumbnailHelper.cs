/*
 * Derives a photo identifier from an image file's path string, last-write time and byte length,
 * and maps that identifier to a cached JPEG in the thumbnails folder. A full photo ID is the
 * application ID, an underscore and this device ID, and ToDevicePhotoId recovers the device part
 * so a stored ID can be matched against a file or its cached thumbnail. Lookup failures are logged
 * and become an empty string or false instead of being thrown.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

using YALog;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.Helper
{
	public static class ThumbnailHelper
	{
		//--------------------------------------------------------------------------------------------
		/// <summary> 写真IDを取得
		/// </summary>
		/// <param name="imageFilePath">画像ファイルパスの文字列</param>
		/// <returns></returns>
		public static String GetDevicePhotoId(String imageFilePath)
		{
			String result = String.Empty;
			try
			{
				// The hash input uses the path exactly as passed, so the same file reached through
				// a different path string yields a different ID, as does any change to its write
				// time or size. The hh pattern gives a 12-hour hour with no AM/PM marker.
				using (MD5 md5 = MD5.Create())
				{
					var fileName		= imageFilePath;
					var dateTimeString	= File.GetLastWriteTime(imageFilePath).ToString(@"yyyy/MM/dd hh:mm:ss", CultureInfo.InvariantCulture);
					var length			= new FileInfo(imageFilePath).Length.ToString();
					var md5String		= $"{fileName}{dateTimeString}{length}";
					result = Utility.HashUtil.GetMd5Hash(md5, md5String);
				}
			}
			catch (Exception e)
			{
				// Any failure, such as FileInfo.Length throwing for a missing file, leaves the
				// result as an empty string.
				AppLog.Instance.Error(e, "GetDevicePhotoId 取得失敗=[" + imageFilePath + "]");
			}
			return result;
		}
		//--------------------------------------------------------------------------------------------
		/// <summary> 写真IDを取得
		/// </summary>
		/// <param name="applicationId">ユーザアカウント文字列</param>
		/// <param name="imageFilePath">画像ファイルパスの文字列</param>
		/// <returns></returns>
		public static String GetPhotoId(string applicationId, String imageFilePath)
		{
			var photoId = GetDevicePhotoId(imageFilePath);
			// An empty device ID still yields the application ID plus a trailing underscore, e.g.
			// "app_".
			return applicationId + "_" + photoId;
		}
		//--------------------------------------------------------------------------------------------
		/// <summary> PhotoIdからDevicePhotoIdに変換する
		/// </summary>
		/// <param name="photoId">写真ID文字列</param>
		/// <returns></returns>
		public static String ToDevicePhotoId(String photoId)
		{
			// Only the text after the last underscore is kept, so an application ID containing
			// underscores does not disturb the result: "a_b_XYZ" gives "XYZ", while "XYZ" with no
			// underscore, or null, gives an empty string.
			string[] splitStrings = photoId?.Split('_');
			String result = "";
			if (splitStrings != null && splitStrings.Length >= 2)
			{
				result = splitStrings[splitStrings.Length - 1];
			}
			return result;
		}
		//--------------------------------------------------------------------------------------------
		/// <summary> 指定された画像ファイルが、写真IDと同一かどうかをチェック
		/// </summary>
		/// <param name="photoId">写真ID文字列</param>
		/// <param name="imageFilePath">画像ファイルパスの文字列</param>
		/// <returns></returns>
		public static bool ComparePhoto(String photoId, String imageFilePath)
		{
			String devicePhotoId = GetDevicePhotoId(imageFilePath);
			String photoDeviceId = ToDevicePhotoId(photoId);
			// If the file cannot be read and the photo ID has no underscore, both sides are empty
			// and the comparison returns true.
			return devicePhotoId.Equals(photoDeviceId);
		}
		//--------------------------------------------------------------------------------------------
		/// <summary> 指定された画像ファイルのパスからサムネイル画像のパスを取得
		/// </summary>
		/// <param name="imageFilePath">画像ファイルパスの文字列</param>
		/// <returns></returns>
		public static String GetThumbnailImagePath(String imageFilePath)
		{
			String result = String.Empty;
			try
			{
				// 写真IDを作成し、ファイル名を作成
				String thumbnailsFolder	= Utility.PathUtil.GetThumbnailsFolderPath();
				// When the ID cannot be computed the file name becomes just ".jpg", so the caller
				// receives a path rather than an empty string in that case.
				String devicePhotoId	= GetDevicePhotoId(imageFilePath) + ".jpg";
				result					= Path.Combine(thumbnailsFolder, devicePhotoId);
			}
			catch (Exception e)
			{
				AppLog.Instance.OutputLogError("GetThumbnailImagePath - exception occurred.\n" + e.ToString());
			}
			return result;
		}
		//--------------------------------------------------------------------------------------------
		/// <summary> サムネイル画像が存在するかどうかを確認し、パスを取得
		/// </summary>
		/// <param name="imageFilePath">対象イメージファイルパス</param>
		/// <param name="thumbnailPath">[out] サムネイル画像</param>
		/// <returns></returns>
		public static bool IsExistThumbnailImage(String imageFilePath, out String thumbnailPath)
		{
			bool result = false;
			thumbnailPath = String.Empty;
			try
			{
				// Checking the source first keeps thumbnailPath empty for a missing image instead
				// of a path built from an empty ID.
				if (!File.Exists(imageFilePath))
				{
					AppLog.Instance.Trace("元画像存在チェック='" + imageFilePath + "'");
					return result;
				}
				// パス作成
				thumbnailPath = GetThumbnailImagePath(imageFilePath);

				// 存在チェック
				result = File.Exists(thumbnailPath);
			}
			catch (Exception e)
			{
				AppLog.Instance.OutputLogError("IsExistThumbnailImage - exception occurred.\n" + e.ToString());
			}
			return result;
		}
		//-----------------------------------------------------------------------------------------
		// サムネイル画像が存在するか確認する
		public static string CheckPhotoThumbnail(string photoId)
		{
			String photoPath = "";
			try
			{
				// すでにアップロード済みのサムネイル画像が存在するか
				String deviceId		= ToDevicePhotoId(photoId);
				// Builds the same folder, ID and ".jpg" path as GetThumbnailImagePath, but from a
				// stored photo ID instead of the source file, so it works without the original
				// image; an empty return means no cached thumbnail exists.
				String cacheCheckPath = Path.Combine(Utility.PathUtil.GetThumbnailsFolderPath(), deviceId + ".jpg");
				if (File.Exists(cacheCheckPath))
				{
					photoPath = cacheCheckPath;
				}
			}
			catch (Exception e)
			{
				AppLog.Instance.Error(e);
			}
			return photoPath;
		}
	}
}
