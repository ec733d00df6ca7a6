/*
 * Base class for handlers that send a JPEG file. SetResponseJpegData opens the file for reading
 * and sets it as the response stream, with its length and the image/jpeg type. If the file cannot
 * be opened, it logs the error and returns false.
 */
using System.IO;
using YAHomeWindows.Helper;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// Jpeg画像データ送信ハンドラ
	/// </summary>
	public class JpegDataHandler : global::CefSharp.ResourceHandler
	{
		internal bool SetResponseJpegData(string path)
		{
			bool isSuccess = false;
			try
			{
				// FileShare.ReadWrite lets the file open even while another stream has it open for
				// writing.
				FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				MimeType = "image/jpeg";
				Stream = fStream;
				ResponseLength = fStream.Length;
				if (Stream.CanSeek)
				{
					Stream.Position = 0;
				}
				isSuccess = true;
			}
			catch (System.Exception e)
			{
				YALog.AppLog.Instance.Error(e);
			}
			return isSuccess;
		}
	}
}
