// Stand-in of the album web service: a plain in-memory replacement for local runs and tests.
// It serves the /back2/api paths the client calls, hands out application and album ids, keeps
// what is posted (product info, photo metadata, thumbnails, originals, save data, temporary save
// data, device-info files) and answers the checks and lists from what it keeps. The analysis and
// layout engine, composition and cover rendering are plain stand-ins (analysis is done once the
// thumbnails are in, a layout is done once asked for, a half-cover thumbnail is a blank image).
// Login is a sign-in stand-in that accepts any non-empty pair; cart, purchase and order are
// billing stand-ins: nothing is ever paid, so the purchased list is empty and no order confirms.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbumService
{
    public class AlbumServiceStub : IDisposable
    {
        const string ApiPath = "/back2/api/";
        const int OK = 0, NG = 1, Authorized = 2, Refused = 3;          // Result codes
        const int StatusNone = -1, StatusUnauthorizedUser = 2, StatusNoSaveData = 3;
        const int MaxSaveData = 10;                                     // editing albums per user
        const string DateFormat = "yyyy/MM/dd HH:mm:ss";
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAKAAAAB4CAIAAAD6wG44AAAAx0lEQVR42u3RAQ0AAADCIPuX1h6ORziprosFgAVYgAVYgAVYgAELsAALsAALsAADFmABFmABFmABFmDAAizAAizAAizAgAVYgAVYgAVYgAELsAALsAALsAALMGABFmABFmABFmDAAizAAizAAizAgAVYgAVYgAVYgAUYsAALsAALsAALMGABFmABFmABFmABBizAAizAAizAAgxYgAVYgAVYgAUYsAALsAALsAALsAADFmABFmABFmABBizAAizAAizAAgxYzw1siCwh5IECvAAAAABJRU5ErkJggg==");

        class Album { public string ApplicationId; public JObject Product; public List<string> PhotoIds = new List<string>(); public bool LaidOut; }
        class Photo { public JObject Meta; public byte[] Thumbnail, Original; }
        class Save { public string SaveId, AlbumId, ApplicationId, User, ProductId, Title, CoverImageId, Data; public bool Share; public DateTime Created, Updated; public Save Copy() => (Save)MemberwiseClone(); }
        class Request
        {
            public NameValueCollection Query; public JObject Body;
            public string this[string name] => Query[name] ?? Body?[name]?.ToString();
            public List<string> List(string name) => Body?[name]?.ToObject<List<string>>() ?? new List<string>();
        }

        readonly HttpListener mListener = new HttpListener();
        readonly string mBaseUrl;
        readonly object mLock = new object();
        readonly Dictionary<string, Func<Request, object>> mRoutes;
        readonly HashSet<string> mApplications = new HashSet<string>();
        readonly Dictionary<string, Album> mAlbums = new Dictionary<string, Album>();
        readonly Dictionary<string, Photo> mPhotos = new Dictionary<string, Photo>();       // ApplicationId_DevicePhotoId
        readonly Dictionary<string, string> mTokens = new Dictionary<string, string>();     // token -> user
        readonly Dictionary<string, string> mUserIds = new Dictionary<string, string>();    // user -> id
        readonly Dictionary<string, Save> mSaves = new Dictionary<string, Save>();          // SaveId -> save data
        readonly Dictionary<string, Save> mTempSaves = new Dictionary<string, Save>();      // ApplicationId -> temporary save
        readonly Dictionary<string, byte[]> mDeviceInfoFiles = new Dictionary<string, byte[]>();

        /// <param name="prefix">listening prefix, e.g. http://localhost:10000/</param>
        public AlbumServiceStub(string prefix)
        {
            mListener.Prefixes.Add(prefix);
            mBaseUrl = prefix.TrimEnd('/');
            mRoutes = new Dictionary<string, Func<Request, object>>
            {
                // start-up
                ["GET VersionInformation"] = r => new { Result = OK, App = new { Win = "1.0.0" }, IO = "1.0.0" },
                ["GET ApplicationId"] = r => new { Result = OK, ApplicationId = Add(mApplications, NewId()) },
                ["GET InitialInformation"] = r => new { Result = OK, InitialInfo = JObject.Parse(ReadCatalogue().Replace("{base}", mBaseUrl)) },
                ["GET HalfCoverThumbnail"] = r => BlankPng,
                // album, photos, analysis and layout
                ["GET AlbumId"] = r => string.IsNullOrEmpty(r["ApplicationId"]) ? Fail() : NewAlbum(Add(mApplications, r["ApplicationId"])),
                ["POST ProductInfo"] = r => WithAlbum(r, a => { a.Product = r.Body; a.PhotoIds = PhotoIds(r); return Fail(OK); }),
                ["POST AddPhotoMeta"] = r => WithAlbum(r, a => { a.PhotoIds.AddRange(PhotoIds(r).Except(a.PhotoIds)); return Fail(OK); }),
                ["POST PhotoThumbnail"] = r => StorePhoto(r, (p, image) => p.Thumbnail = image) ? Fail(OK) : Fail(),
                ["POST Photo"] = r => StorePhoto(r, (p, image) => p.Original = image) ? new { Result = OK, UploadResult = true } : new { Result = NG, UploadResult = false },
                ["POST CheckUploadedPhoto"] = r => new { Result = OK, ApplicationId = r["ApplicationId"], CheckResultList = r.List("DevicePhotoIdList").Select(id => CheckResult(r["ApplicationId"], id)).ToList() },
                ["POST DeletePhotoData"] = r => { r.List("DevicePhotoIdList").ForEach(id => DeletePhoto(r["ApplicationId"] + "_" + id)); return new { Result = OK, DeleteResult = true }; },
                ["POST PollingAnalysisPhoto/AlbumPhoto"] = r => WithAlbum(r, a => Analysis(a.PhotoIds)),
                ["POST PollingAnalysisPhoto/DevicePhoto"] = r => Analysis(r.List("DevicePhotoIdList").Select(id => r["ApplicationId"] + "_" + id)),
                ["GET AutoLayout"] = r => WithAlbum(r, a => { a.LaidOut = true; return new { Result = OK, PhotoIdList = PhotoIdList(a) }; }),
                ["GET PollingAutoLayout"] = r => WithAlbum(r, a => new { Result = OK, Status = a.LaidOut ? 1 : 0 }),
                ["POST IOResult"] = r => WithAlbum(r, a => a.LaidOut ? (object)new { Result = OK, PhotoIdList = PhotoIdList(a) } : Fail()),
                ["POST CompositionTask"] = r => WithAlbum(r, a => Fail(OK)),
                ["GET CheckUploadedOriginal"] = r => WithAlbum(r, a => new
                {
                    Result = OK, Uploaded = true,
                    ApplicationDevicePhotoList = new[] { new { a.ApplicationId, DevicePhotoList = a.PhotoIds.Where(id => Find(id)?.Original == null).Select(id => new { DevicePhotoId = DeviceId(a, id) }).ToList() } },
                }),
                ["POST CheckAlbumUploadedPhoto/Share"] = r => { User(r); return WithAlbum(r, a => new { Result = OK, a.ApplicationId, AlbumId = r["AlbumId"], SaveId = r["SaveId"], DevicePhotoList = a.PhotoIds.Select(id => CheckResult(a.ApplicationId, DeviceId(a, id))).ToList() }); },
                // sign-in, billing and device info
                ["POST Login"] = r => SignIn(r["MailAddress"], r["Password"]),
                ["POST Login/OCAPI"] = r => SignIn(r["DwSid"], r["DwSecureToken"]),
                ["POST PurchasedList"] = r => { User(r); return new { Result = OK, PurchasedList = new object[0] }; },
                ["POST Order/Confirm"] = r => { User(r); return Fail(); },
                ["POST Cart/Delete"] = r => new { Result = OK, DeleteResult = true },
                ["POST DeviceInfoFile"] = r => StoreDeviceInfoFile(r),
                // save data
                ["GET SaveDataList"] = r => { var user = User(r); return new { Result = OK, SaveDataList = mSaves.Values.Where(s => s.User == user).OrderByDescending(s => s.Updated).Select(SaveItem).ToList() }; },
                ["POST SaveData"] = r => StoreSave(r, User(r)),
                ["GET SaveData/Check"] = r => string.IsNullOrEmpty(r["SaveId"]) ? FreeSlot(User(r), null) : WithSave(r, s => FreeSlot(s.User, s.SaveId)),
                ["GET SaveData/Copy"] = r => WithSave(r, s => SaveAnswer(CopySave(s, r["NewAlbumId"], r["Title"]))),
                ["GET SaveData/Share"] = r => WithSave(r, s => { s.Share = true; return SaveAnswer(s); }),
                ["POST SaveDataList/Remove"] = r => WithSave(r, s => { mSaves.Remove(s.SaveId); return SaveAnswer(s); }),
                ["POST SaveData/ConvertFromTempData"] = r => ConvertTempSave(r, User(r)),
                ["POST TemporarilySaveData"] = r => StoreSave(r, null),
                ["GET TemporarilySaveData/Top"] = r => new { Result = OK, TemporarilySaveDataItem = mTempSaves.TryGetValue(r["ApplicationId"] ?? "", out var t) ? SaveItem(t) : null },
                ["POST TemporarilySaveData/Remove"] = r => mTempSaves.TryGetValue(r["ApplicationId"] ?? "", out var t) && t.SaveId == r["SaveId"] && mTempSaves.Remove(t.ApplicationId) ? SaveAnswer(t) : NoSave(),
            };
        }

        public AlbumServiceStub Start()
        {
            mListener.Start();
            Task.Run(async () =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await mListener.GetContextAsync(); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Handle(context));
                }
            });
            return this;
        }

        public void Dispose() => mListener.Close();

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                if (!path.StartsWith(ApiPath) || !mRoutes.TryGetValue(context.Request.HttpMethod + " " + path.Substring(ApiPath.Length), out var route))
                {
                    response.StatusCode = 404;
                    return;
                }
                var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var request = new Request { Query = context.Request.QueryString, Body = body.Length == 0 ? null : JObject.Parse(body) };
                byte[] data;
                lock (mLock)
                {
                    var answer = route(request);
                    data = answer as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                    response.ContentType = answer is byte[] ? "image/png" : "application/json; charset=utf-8";
                }
                response.ContentLength64 = data.Length;
                response.OutputStream.Write(data, 0, data.Length);
            }
            catch (UnauthorizedAccessException)
            {
                response.StatusCode = 401;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        #region shared helpers
        static string NewId() => Guid.NewGuid().ToString("N");
        static T Add<T>(HashSet<T> set, T item) { set.Add(item); return item; }
        static object Fail(int result = NG) => new { Result = result };
        static object NoSave() => new { Result = false, Status = StatusNoSaveData };
        static object SaveAnswer(Save s) => new { Result = true, s.SaveId, Status = StatusNone };
        static string ReadCatalogue()
        {
            using (var reader = new StreamReader(typeof(AlbumServiceStub).Assembly.GetManifestResourceStream("InitialInformation.json")))
                return reader.ReadToEnd();
        }

        /// <summary>The user the request's token was handed to; an unknown token answers 401.</summary>
        string User(Request r) => mTokens.TryGetValue(r["Token"] ?? "", out var user) ? user : throw new UnauthorizedAccessException();

        object WithAlbum(Request r, Func<Album, object> answer) => mAlbums.TryGetValue(r["AlbumId"] ?? "", out var album) ? answer(album) : Fail();

        object WithSave(Request r, Func<Save, object> answer)
        {
            var user = User(r);
            if (!mSaves.TryGetValue(r["SaveId"] ?? "", out var save)) return NoSave();
            return save.User == user ? answer(save) : new { Result = false, Status = StatusUnauthorizedUser };
        }

        Photo Find(string photoId) => mPhotos.TryGetValue(photoId, out var photo) ? photo : null;
        static string DeviceId(Album a, string photoId) => photoId.Substring(a.ApplicationId.Length + 1);
        static List<object> PhotoIdList(Album a) => a.PhotoIds.Select(id => (object)new { PhotoId = id }).ToList();
        List<string> PhotoIds(Request r) => (r.Body["PhotoMetaList"] as JArray ?? new JArray()).Select(m => (string)m["PhotoId"]).ToList();
        #endregion

        #region albums and photos
        object NewAlbum(string applicationId)
        {
            var albumId = NewId();
            mAlbums[albumId] = new Album { ApplicationId = applicationId };
            return new { Result = OK, ApplicationId = applicationId, AlbumId = albumId };
        }

        bool StorePhoto(Request r, Action<Photo, byte[]> store)
        {
            var image = Convert.FromBase64String(r["Image"] ?? "");
            if (image.Length == 0) return false;
            var photoId = r["ApplicationId"] + "_" + r["DevicePhotoId"];
            var photo = Find(photoId) ?? (mPhotos[photoId] = new Photo());
            photo.Meta = r.Body;
            photo.Meta.Remove("Image");
            store(photo, image);
            return true;
        }

        void DeletePhoto(string photoId)
        {
            foreach (var album in mAlbums.Values) album.PhotoIds.Remove(photoId);
            mPhotos.Remove(photoId);
        }

        object CheckResult(string applicationId, string devicePhotoId)
        {
            var photo = Find(applicationId + "_" + devicePhotoId);
            return new { DevicePhotoId = devicePhotoId, Requirement = photo?.Original == null, RequirementTh = photo?.Thumbnail == null };
        }

        object Analysis(IEnumerable<string> photoIds) =>
            new { Result = OK, AnalysisResult = new { Status = photoIds.All(id => Find(id)?.Thumbnail != null) ? 1 : 0, FailPhotoList = new object[0] } };
        #endregion

        #region sign-in and device info
        object SignIn(string user, string secret)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(secret)) return Fail(Refused);
            var token = NewId();
            mTokens[token] = user;
            var id = mUserIds.TryGetValue(user, out var known) ? known : (mUserIds[user] = NewId());
            return new { Result = Authorized, User = user, Token = token, LoginTime = DateTime.UtcNow, SeqId = id, UID = id };
        }

        object StoreDeviceInfoFile(Request r)
        {
            var data = Convert.FromBase64String(r["FileData"] ?? "");
            if (data.Length == 0) return Fail();
            var fileName = $"{r["RetailerKey"]}_{r["ApplicationId"]}_{mDeviceInfoFiles.Count + 1}.zip";
            mDeviceInfoFiles[fileName] = data;
            return new { Result = OK, FileName = fileName };
        }
        #endregion

        #region save data
        /// <summary>Saves the posted data for a user (user null: the application's temporary save).</summary>
        object StoreSave(Request r, string user)
        {
            var applicationId = r["ApplicationId"] ?? "";
            Save save;
            if (user == null) mTempSaves.TryGetValue(applicationId, out save);
            else if (mSaves.TryGetValue(r["SaveId"] ?? "", out save) && save.User != user) save = null;
            if (save == null)
            {
                save = new Save { SaveId = NewId(), User = user, Created = DateTime.UtcNow };
                if (user == null) mTempSaves[applicationId] = save; else mSaves[save.SaveId] = save;
            }
            save.ApplicationId = applicationId;
            save.AlbumId = r["AlbumId"];
            save.ProductId = r["ProductId"];
            save.Title = r["Title"];
            save.CoverImageId = r["CoverImageId"];
            save.Data = r["SaveData"];
            save.Share = r["Share"] == "True";
            save.Updated = DateTime.UtcNow;
            return SaveAnswer(save);
        }

        object FreeSlot(string user, string saveId) =>
            new { Result = mSaves.Values.Count(s => s.User == user) < MaxSaveData, SaveId = saveId, Status = StatusNone };

        Save CopySave(Save source, string newAlbumId, string title)
        {
            var copy = source.Copy();
            copy.SaveId = NewId();
            copy.AlbumId = newAlbumId;
            copy.Title = title;
            copy.Share = false;
            copy.Created = copy.Updated = DateTime.UtcNow;
            mSaves[copy.SaveId] = copy;
            if (mAlbums.TryGetValue(source.AlbumId ?? "", out var album) && mAlbums.TryGetValue(newAlbumId ?? "", out var newAlbum))
            {
                newAlbum.Product = album.Product;
                newAlbum.PhotoIds = new List<string>(album.PhotoIds);
                newAlbum.LaidOut = album.LaidOut;
            }
            return copy;
        }

        object ConvertTempSave(Request r, string user)
        {
            if (!mTempSaves.TryGetValue(r["ApplicationId"] ?? "", out var save)) return NoSave();
            mTempSaves.Remove(save.ApplicationId);
            save.User = user;
            save.Updated = DateTime.UtcNow;
            mSaves[save.SaveId] = save;
            return SaveAnswer(save);
        }

        object SaveItem(Save s)
        {
            var design = mAlbums.TryGetValue(s.AlbumId ?? "", out var album) ? album.Product : null;
            return new
            {
                s.SaveId, s.AlbumId, s.ApplicationId, s.ProductId, s.Title, s.Share,
                CreateDate = s.Created.ToString(DateFormat),
                ExpireDate = s.Created.AddDays(90).ToString(DateFormat),
                CoverThumbnailUrl = design == null ? "" : $"{mBaseUrl}{ApiPath}HalfCoverThumbnail?retailerId={design["RetailerId"]}&designCategoryId={design["DesignCategoryId"]}&designId={design["DesignId"]}",
            };
        }
        #endregion
    }
}
