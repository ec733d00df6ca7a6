/*
 * Builds log payload objects. Install and update records come from machine info, user settings and
 * retailer data, an album record comes from an AlbumInfo, and a photo record comes from a shared
 * static bag. The photo part needs calls in order: SetPhotoInfoList creates the bag,
 * AddPhotoInfoList fills it, and GetPhotoInfoLogData copies it out.
 */
using Newtonsoft.Json;

using YAHomeWindows.Accessor;
using YAHomeWindows.Model;
using YAHomeWindows.Model.LogData;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Helper.Creater
{
	/// <summary>
	/// LogData作成クラス
	/// </summary>
	public class LogDataCreater
	{
		public static SplashLogData CreateInstallLogData()
		{
			var load = new SplashLogData()
			{
				OS = MachineInfoUtil.GetWindowsFriendlyName(),
				TotalPhysicalMemory = MemoryUtil.GetTotalPhysicalMemory(),
				CPU = MachineInfoUtil.GetCPUName(),
				Drives = DriveUtil.GetDrives(),
				Model = MachineInfoUtil.GetModel(),
				Carrier = MachineInfoUtil.GetManufacturer(),
			};
			var account = UserAccountUtil.GetUserAccount();
			load.IsAdministrator = account.IsAdministrator;
			load.IsUac = account.IsUac;
			load.SoftwareVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(3); // ビルド番号
			load.LastUpdate = UserSettingsAccessor.Instance.Settings.UpdateInfo.LastUpdate;
			load.Country = RetailerInfoDataAccessor.Instance.Data.Country;
			return load;
		}

		public static SplashLogData CreateUpdateLogData()
		{
			var load = new SplashLogData()
			{
				SoftwareVersion = UserSettingsAccessor.Instance.Settings.UpdateInfo.SoftwareVersion,
				LastUpdate = UserSettingsAccessor.Instance.Settings.UpdateInfo.LastUpdate,
				Country = RetailerInfoDataAccessor.Instance.Data.Country
			};
			return load;
		}

		public static IoInfoLogData CreateIoInfoLogData(AlbumInfo album)
		{
			var load = new IoInfoLogData();
			// A missing term or date is logged as "----"; otherwise the date is written in
			// yyyy-MM-dd form.
			load.From = album.Term?.StartDate?.ToString("yyyy-MM-dd") ?? "----";
			load.To = album.Term?.EndDate?.ToString("yyyy-MM-dd") ?? "----";
			load.AutoSelectMode = album.AutoSelectMode;
			load.PageSize = album.Product.GetPageSize();
			load.PageNumber = album.Product.PageNumber;
			load.UserSelectedPhotoCount = album.GetUserSelectedPhotoCount();
			return load;
		}

		#region Photo

		/// <summary>
		/// These fields are shared by all callers. The bag is null until SetPhotoInfoList runs, so
		/// an Add or Get before that throws.
		/// </summary>
		static PhotoInfoLogData mPhotoLogDataList;
		static System.Collections.Concurrent.ConcurrentBag<PhotoLogData> mPhotoLogDataBag;

		public static PhotoInfoLogData GetPhotoInfoLogData()
		{
			// Each call builds a new result from the bag without emptying it, so later calls
			// repeat the same photos until SetPhotoInfoList replaces the bag. ConcurrentBag does
			// not keep insertion order.
			mPhotoLogDataList = new PhotoInfoLogData();
			mPhotoLogDataList.PhotoLogDataList.AddRange(mPhotoLogDataBag);
			return mPhotoLogDataList;
		}

		public static void SetPhotoInfoList()
		{
			mPhotoLogDataBag = new System.Collections.Concurrent.ConcurrentBag<PhotoLogData>();
		}

		public static void AddPhotoInfoList(string maker, string model, int orientation)
		{
			// ConcurrentBag lets several threads add entries at once without a lock.
			mPhotoLogDataBag.Add(new PhotoLogData
			{
				Maker = maker,
				Model = model,
				Orientation = orientation,
			});
		}
		#endregion



	}
}
