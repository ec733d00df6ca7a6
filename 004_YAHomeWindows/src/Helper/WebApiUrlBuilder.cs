/*
 * Builds the request addresses the client uses for the album web API and for the editor, restore
 * and reorder pages. The base address is read again through GetBaseUrl on every call.
 * GetRequestUrl builds GET addresses by filling a template's query placeholders from positional
 * arguments, while PostRequestUrl's addresses carry only the base and a path. The Build methods
 * take a base from the caller and escape every value with Uri.EscapeDataString, whereas
 * GetRequestUrl inserts its arguments unescaped. Either request method throws ArgumentException
 * for an enum value it has no case for.
 */
using System;

namespace YAHomeWindows.Helper
{
  public static class WebApiUrlBuilder
  {
    public const string BASE_URL_DEVELOPMENT_LOCAL = "http://localhost:10000";
    public const string BASE_URL_DEVELOPMENT = "https://dev-album-service.example";
    public const string BASE_URL_DEVELOPMENT2 = "https://dev2-album-service.example";
    public const string BASE_URL_STAGING = "https://stg-album-service.example";
    public const string BASE_URL_PRODUCTIN = "https://album-service.example";
    /// <summary>
    /// GET templates: {0} is the base address, and {1} onward are filled by GetRequestUrl from its
    /// args in order, so callers must pass values in the order the query parameters appear here.
    /// The base must not end in '/', because each path already starts with one.
    /// </summary>
    public const string GET_ALBUM_ID = "{0}/back2/api/AlbumId?ApplicationId={1}";
    public const string GET_APPLICATION_ID = "{0}/back2/api/ApplicationId?RetailerId={1}&Os={2}";
    public const string GET_AUTO_LAYOUT = "{0}/back2/api/AutoLayout?RetailerId={1}&ApplicationId={2}&AlbumId={3}&Token={4}";
    public const string GET_COMPOSITION_COVER_HALF = "{0}/back2/api/Composition/CoverHalf?RetailerId={1}&CompositeId={2}";
    public const string GET_INITIAL_INFORMATION = "{0}/back2/api/InitialInformation?RetailerId={1}&LanguageId={2}";
    public const string GET_POLLING_AUTO_LAYOUT = "{0}/back2/api/PollingAutoLayout?RetailerId={1}&AlbumId={2}";
    /// <summary>
    /// SaveData/Copy takes the most values, seven, so GetRequestUrl reads args[0] to args[6] for
    /// it: retailer, application, token, save id, old album id, new album id and title.
    /// </summary>
    public const string GET_SAVE_DATA_COPY = "{0}/back2/api/SaveData/Copy?RetailerId={1}&ApplicationId={2}&Token={3}&SaveId={4}&OldAlbumId={5}&NewAlbumId={6}&Title={7}";
    public const string GET_SAVE_DATA_CHECK = "{0}/back2/api/SaveData/Check?RetailerId={1}&ApplicationId={2}&Token={3}&SaveId={4}";
    public const string GET_SAVE_DATA_SHARE = "{0}/back2/api/SaveData/Share?RetailerId={1}&ApplicationId={2}&Token={3}&SaveId={4}";
    public const string GET_SAVE_DATA_LIST = "{0}/back2/api/SaveDataList?RetailerId={1}&ApplicationId={2}&Token={3}";
    public const string GET_VERSION_INFORMATION = "{0}/back2/api/VersionInformation?RetailerId={1}";
    public const string GET_HALF_COVER_THUMBNAIL = "{0}/back2/api/HalfCoverThumbnail?retailerId={1}&designCategoryId={2}&designId={3}";
    public const string GET_CHECK_UPLOADED_ORIGINAL = "{0}/back2/api/CheckUploadedOriginal?SaveId={1}&AlbumId={2}&ApplicationId={3}&RetailerId={4}&Token={5}";
    public const string GET_TEMP_SAVE_DATA_TOP = "{0}/back2/api/TemporarilySaveData/Top?ApplicationId={1}&RetailerId={2}";

    /// <summary>
    /// POST templates hold only the base address in {0}, so PostRequestUrl needs no arguments and
    /// any request data has to travel outside the URL.
    /// </summary>
    public const string POST_ADD_PHOTO_META = "{0}/back2/api/AddPhotoMeta";
    public const string POST_CHECK_ALBUM_UPLOADED_PHOTO = "{0}/back2/api/CheckAlbumUploadedPhoto";
    public const string POST_CHECK_ALBUM_UPLOADED_PHOTO_SHARE = "{0}/back2/api/CheckAlbumUploadedPhoto/Share";
    public const string POST_CHECK_UPLOADED_PHOTO = "{0}/back2/api/CheckUploadedPhoto";
    public const string POST_COMPOSITION_TASK = "{0}/back2/api/CompositionTask";
    public const string POST_IO_RESULT = "{0}/back2/api/IOResult";
    public const string POST_LOGIN = "{0}/back2/api/Login";
    public const string POST_LOGIN_OCAPI = "{0}/back2/api/Login/OCAPI";
    public const string POST_PHOTO = "{0}/back2/api/Photo";
    public const string POST_PHOTO_THUMBNAIL = "{0}/back2/api/PhotoThumbnail";
    public const string POST_POLLING_ANALYSIS_ALBUM_PHOTO = "{0}/back2/api/PollingAnalysisPhoto/AlbumPhoto";
    public const string POST_POLLING_ANALYSIS_DEVICE_PHOTO = "{0}/back2/api/PollingAnalysisPhoto/DevicePhoto";
    public const string POST_PRODUCT_INFO = "{0}/back2/api/ProductInfo";
    public const string POST_PURCHASED_LIST = "{0}/back2/api/PurchasedList";
    public const string POST_SAVE_DATA = "{0}/back2/api/SaveData";
    public const string POST_SAVE_DATA_LIST_REMOVE = "{0}/back2/api/SaveDataList/Remove";
    public const string POST_DEVICE_INFO_FILE = "{0}/back2/api/DeviceInfoFile";
    public const string POST_ORDER_CONFIRM = "{0}/back2/api/Order/Confirm";
    public const string POST_CART_DELETE = "{0}/back2/api/Cart/Delete";
    public const string POST_DELETE_PHOTODATA = "{0}/back2/api/DeletePhotoData";
    public const string POST_TEMP_SAVE_DATA = "{0}/back2/api/TemporarilySaveData";
    public const string POST_TEMP_SAVE_DATA_REMOVE = "{0}/back2/api/TemporarilySaveData/Remove";
    public const string POST_SAVE_DATA_CONVERT_FROM_TEMP = "{0}/back2/api/SaveData/ConvertFromTempData";
    /// <summary>
    /// Relative path of the reorder start page; GetReorderBaseUrl prefixes it with the configured
    /// base address.
    /// </summary>
    public const string FRONT_REORDER = "{0}/front2/orderedpreview/startpc";
    /// <summary>
    /// The page templates below take a caller-supplied base in {0} rather than GetBaseUrl, and each
    /// matching Build method's parameter order follows its placeholder order. The two restore
    /// templates place saveId and applicationId in opposite order.
    /// </summary>
    public const string EDIT_PHOTO_BOOK_URL = "{0}?retailerId={1}&languageId={2}&os={3}&applicationId={4}&albumId={5}&serviceId={6}&designCategoryId={7}&designId={8}&startScreen={9}&atNativeAnalysisComplete={10}";
    public const string WEB_RESTORE_URL = "{0}?retailerId={1}&languageId={2}&os={3}&albumId={4}&saveId={5}&applicationId={6}";
    public const string LOCAL_RESTORE_URL = "{0}?retailerId={1}&languageId={2}&os={3}&albumId={4}&applicationId={5}&share={6}&saveId={7}";
    public const string REORDER_URL = "{0}?orderId={1}&pageNumber={2}&retailerId={3}&applicationId={4}&languageId={5}&productId={6}";

    /// <summary>
    /// Picks the template for type and formats it with the base address plus args. Each case reads
    /// a fixed number of args, so passing fewer throws IndexOutOfRangeException, extra ones are
    /// ignored, and null elements become empty text. For example, (ApplicationId, "R1", "win")
    /// gives base + "/back2/api/ApplicationId?RetailerId=R1&amp;Os=win". Values are not escaped, so
    /// a value containing '&amp;' or a space changes the query as sent.
    /// </summary>
    internal static string GetRequestUrl(GetWebApiType type, params object[] args)
    {
      var baseUrl = GetBaseUrl();

      switch (type)
      {
        case GetWebApiType.AlbumId:
          return string.Format(GET_ALBUM_ID, baseUrl, args[0]);
        case GetWebApiType.ApplicationId:
          return string.Format(GET_APPLICATION_ID, baseUrl, args[0], args[1]);
        case GetWebApiType.AutoLayout:
          return string.Format(GET_AUTO_LAYOUT, baseUrl, args[0], args[1], args[2], args[3]);
        case GetWebApiType.CompositionCoverHalf:
          return string.Format(GET_COMPOSITION_COVER_HALF, baseUrl, args[0], args[1]);
        case GetWebApiType.InitialInformation:
          return string.Format(GET_INITIAL_INFORMATION, baseUrl, args[0], args[1]);
        case GetWebApiType.PollingAutoLayout:
          return string.Format(GET_POLLING_AUTO_LAYOUT, baseUrl, args[0], args[1]);
        case GetWebApiType.SaveDataCopy:
          return string.Format(GET_SAVE_DATA_COPY, baseUrl, args[0], args[1], args[2], args[3], args[4], args[5], args[6]);
        case GetWebApiType.SaveDataCheck:
          return string.Format(GET_SAVE_DATA_CHECK, baseUrl, args[0], args[1], args[2], args[3]);
        case GetWebApiType.SaveDataShare:
          return string.Format(GET_SAVE_DATA_SHARE, baseUrl, args[0], args[1], args[2], args[3]);
        case GetWebApiType.SaveDataList:
          return string.Format(GET_SAVE_DATA_LIST, baseUrl, args[0], args[1], args[2]);
        case GetWebApiType.VersionInformation:
          return string.Format(GET_VERSION_INFORMATION, baseUrl, args[0]);
        case GetWebApiType.HalfCoverThumbnail:
          return string.Format(GET_HALF_COVER_THUMBNAIL, baseUrl, args[0], args[1], args[2]);
        case GetWebApiType.CheckUploadedOriginal:
          return string.Format(GET_CHECK_UPLOADED_ORIGINAL, baseUrl, args[0], args[1], args[2], args[3], args[4]);
        case GetWebApiType.TemporarilySaveDataTop:
          return string.Format(GET_TEMP_SAVE_DATA_TOP, baseUrl, args[0], args[1]);
        // This is reached for any GetWebApiType member without a case here, so a member added to
        // the enum also needs a case, or calls with it fail at run time.
        default:
          throw new ArgumentException(string.Format("Unsupported Parameter: GetWebApiType.{0}", type.ToString()));
      }
    }

    /// <summary>
    /// Does the same lookup for POST endpoints, but the result is just the base plus a fixed path.
    /// For example, PostWebApiType.Login gives base + "/back2/api/Login".
    /// </summary>
    internal static string PostRequestUrl(PostWebApiType type)
    {
      var baseUrl = GetBaseUrl();

      switch (type)
      {
        case PostWebApiType.AddPhotoMeta:
          return string.Format(POST_ADD_PHOTO_META, baseUrl);
        case PostWebApiType.CheckAlbumUploadedPhoto:
          return string.Format(POST_CHECK_ALBUM_UPLOADED_PHOTO, baseUrl);
        case PostWebApiType.CheckAlbumUploadedPhotoShare:
          return string.Format(POST_CHECK_ALBUM_UPLOADED_PHOTO_SHARE, baseUrl);
        case PostWebApiType.CheckUploadedPhoto:
          return string.Format(POST_CHECK_UPLOADED_PHOTO, baseUrl);
        case PostWebApiType.CompositionTask:
          return string.Format(POST_COMPOSITION_TASK, baseUrl);
        case PostWebApiType.IOResult:
          return string.Format(POST_IO_RESULT, baseUrl);
        case PostWebApiType.Login:
          return string.Format(POST_LOGIN, baseUrl);
        case PostWebApiType.LoginOCAPI:
          return string.Format(POST_LOGIN_OCAPI, baseUrl);
        case PostWebApiType.Photo:
          return string.Format(POST_PHOTO, baseUrl);
        case PostWebApiType.PhotoThumbnail:
          return string.Format(POST_PHOTO_THUMBNAIL, baseUrl);
        case PostWebApiType.PollingAnalysisAlbumPhoto:
          return string.Format(POST_POLLING_ANALYSIS_ALBUM_PHOTO, baseUrl);
        case PostWebApiType.PollingAnalysisDevicePhoto:
          return string.Format(POST_POLLING_ANALYSIS_DEVICE_PHOTO, baseUrl);
        case PostWebApiType.ProductInfo:
          return string.Format(POST_PRODUCT_INFO, baseUrl);
        case PostWebApiType.PurchasedList:
          return string.Format(POST_PURCHASED_LIST, baseUrl);
        case PostWebApiType.SaveData:
          return string.Format(POST_SAVE_DATA, baseUrl);
        case PostWebApiType.SaveDataListRemove:
          return string.Format(POST_SAVE_DATA_LIST_REMOVE, baseUrl);
        case PostWebApiType.DeviceInfoFile:
          return string.Format(POST_DEVICE_INFO_FILE, baseUrl);
        case PostWebApiType.OrderConfirm:
          return string.Format(POST_ORDER_CONFIRM, baseUrl);
        case PostWebApiType.CartDelete:
          return string.Format(POST_CART_DELETE, baseUrl);
        case PostWebApiType.DeletePhotoData:
          return string.Format(POST_DELETE_PHOTODATA, baseUrl);
        case PostWebApiType.TemporarilySaveData:
          return string.Format(POST_TEMP_SAVE_DATA, baseUrl);
        case PostWebApiType.TemporarilySaveDataRemove:
          return string.Format(POST_TEMP_SAVE_DATA_REMOVE, baseUrl);
        case PostWebApiType.SaveDataConvertFromTempData:
          return string.Format(POST_SAVE_DATA_CONVERT_FROM_TEMP, baseUrl);
        // As in GetRequestUrl, enum members without a case throw ArgumentException.
        default:
          throw new ArgumentException(string.Format("Unsupported Parameter: PostWebApiType.{0}", type.ToString()));
      }
    }

    /// <summary>
    /// Fills EDIT_PHOTO_BOOK_URL, passing every value except baseUrl through Uri.EscapeDataString.
    /// A null value therefore throws ArgumentNullException, and a designId of "a b" becomes
    /// "a%20b". baseUrl is inserted as given and should hold no query string, since the template
    /// appends '?'.
    /// </summary>
    internal static string BuildEditUrl(string baseUrl, string retailerId, string languageId, string osType, string applicationId, string albumId, string serviceId, string designCategoryId, string designId, string startScreen, string autoLayoutCompleted)
    {
      return string.Format(EDIT_PHOTO_BOOK_URL, baseUrl, Uri.EscapeDataString(retailerId), Uri.EscapeDataString(languageId), Uri.EscapeDataString(osType), Uri.EscapeDataString(applicationId), Uri.EscapeDataString(albumId), Uri.EscapeDataString(serviceId), Uri.EscapeDataString(designCategoryId), Uri.EscapeDataString(designId), Uri.EscapeDataString(startScreen), Uri.EscapeDataString(autoLayoutCompleted));
    }

    /// <summary>
    /// Uses the same escaping as BuildEditUrl; saveId precedes applicationId here, matching
    /// WEB_RESTORE_URL.
    /// </summary>
    internal static string BuildWebRestoreUrl(string baseUrl, string retailerId, string languageId, string osType, string albumId, string saveId, string applicationId)
    {
      return string.Format(WEB_RESTORE_URL, baseUrl, Uri.EscapeDataString(retailerId), Uri.EscapeDataString(languageId), Uri.EscapeDataString(osType), Uri.EscapeDataString(albumId), Uri.EscapeDataString(saveId), Uri.EscapeDataString(applicationId));
    }

    /// <summary>
    /// Parameter order matches LOCAL_RESTORE_URL, which differs from the web restore form:
    /// applicationId comes before share, and saveId is last. share is passed as text and escaped
    /// like the rest.
    /// </summary>
    internal static string BuildLocalRestoreUrl(string baseUrl, string retailerId, string languageId, string osType, string albumId, string applicationId, string share, string saveId)
    {
      return string.Format(LOCAL_RESTORE_URL, baseUrl, Uri.EscapeDataString(retailerId), Uri.EscapeDataString(languageId), Uri.EscapeDataString(osType), Uri.EscapeDataString(albumId), Uri.EscapeDataString(applicationId), Uri.EscapeDataString(share), Uri.EscapeDataString(saveId));
    }

    /// <summary>
    /// Fills REORDER_URL with escaped values; pageNumber is a string, so callers format the number
    /// themselves.
    /// </summary>
    internal static string BuildReorderUrl(string baseUrl, string orderId, string pageNumber, string retailerId, string applicationId, string languageId, string productId)
    {
      return string.Format(REORDER_URL, baseUrl, Uri.EscapeDataString(orderId), Uri.EscapeDataString(pageNumber), Uri.EscapeDataString(retailerId), Uri.EscapeDataString(applicationId), Uri.EscapeDataString(languageId), Uri.EscapeDataString(productId));
    }

    /// <summary>
    /// Resolves the base address at call time, so the result follows the settings' BaseUrl just as
    /// the API addresses do.
    /// </summary>
    internal static string GetReorderBaseUrl()
    {
      var baseUrl = WebApiUrlBuilder.GetBaseUrl();
      return string.Format(FRONT_REORDER, baseUrl);
    }

    /// <summary>
    /// Also falls back when Settings is null or BaseUrl is an empty string. A non-empty value is
    /// used exactly as stored, with no trimming or trailing-slash check.
    /// </summary>
    public static string GetBaseUrl()
    {
      // The settings file's BaseUrl selects the environment; without it the production address
      // is used.
      var baseUrl = Accessor.ApplicationSettingsAccessor.Instance.Settings?.SystemInfo.BaseUrl;
      return string.IsNullOrEmpty(baseUrl) ? BASE_URL_PRODUCTIN : baseUrl;
    }
  }
}
