/*
 * Declares the managed side of a native image library: enums for its result codes and options,
 * structs laid out to match its records, and static entry points into the DLL. A caller fills
 * AIP_Image, AIP_Resize or AIP_EditParam values and passes them by ref to an SDKC_BPWrapper
 * method. It then reads the int that comes back as an AIP_ErrorCode, where 0 is AIP_NOERR. Data
 * crosses only through the marshaler, so field order, field sizes, one-byte bool markings and
 * fixed array lengths form the binary contract. AIP_ImageInfo nests AIP_Exif and AIP_Exif_GPS,
 * which in turn nest the small Exif wrapper structs.
 */
using System.Runtime.InteropServices;

namespace ImageLibWrapper
{
	#region Enumeration

	/// <summary>
	/// Each category starts at a multiple of 1000, and AIP_ErrorCode adds a small offset to it;
	/// integer division of a listed code by 1000 gives 10, 11, 12, 13, 21 or 30.
	/// </summary>
	public enum AIP_ErrorCodeBase
	{
		AIP_ERR_BASE_CODE_COMMON = 10000,
		AIP_ERR_BASE_CODE_MEM = 11000,
		AIP_ERR_BASE_CODE_FILE = 12000,
		AIP_ERR_BASE_CODE_IMAGE = 13000,
		AIP_ERR_BASE_CODE_CODEC = 21000,
		AIP_ERR_BASE_CODE_LICENSE = 30000
	};

	/// <summary>
	/// The wrapper methods return plain int, so a result is cast to this enum; a value not listed
	/// here keeps its number when printed with ToString.
	/// </summary>
	public enum AIP_ErrorCode
	{
		AIP_NOERR = 0,
		AIP_ERR_UNKNOWN = 99999,
		/// <summary>
		/// Worked example: COMMON is 10000, so LIB_INIT is 10001, and FILE_READ further down is
		/// 12000 + 4 = 12004.
		/// </summary>
		AIP_ERR_LIB_INIT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_COMMON + 1,
		AIP_ERR_AUTH_LICENSE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_COMMON + 2,
		AIP_ERR_INVALID_PARAM = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_COMMON + 3,
		AIP_ERR_LIB_FINALIZE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_COMMON + 4,
		AIP_ERR_MEM_NEW = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_MEM + 1,
		AIP_ERR_NULL_PTR = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_MEM + 2,
		AIP_ERR_INVALID_HANDLE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_MEM + 3,
		AIP_ERR_DIR_MISSING = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 1,
		AIP_ERR_FILE_MISSING = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 2,
		AIP_ERR_INVALID_FILE_PATH = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 3,
		AIP_ERR_FILE_READ = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 4,
		AIP_ERR_FILE_WRITE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 5,
		AIP_ERR_DIR_CREATE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 6,
		AIP_ERR_FILE_SUPPORT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 7,
		AIP_ERR_DIR_BUSY = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 8,
		AIP_ERR_FILE_DELETE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_FILE + 9,
		AIP_ERR_IMG_SIZE_SMALL = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_IMAGE + 1,
		AIP_ERR_IMG_ASPECT_RATIO = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_IMAGE + 2,
		AIP_ERR_EXIF_READ = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_IMAGE + 3,
		AIP_ERR_MPF_READ = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_IMAGE + 4,
		AIP_ERR_IMG_EDIT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_IMAGE + 5,
		AIP_ERR_JPEG_ENCODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 1,
		AIP_ERR_JPEG_DECODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 2,
		AIP_ERR_TIFF_ENCODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 3,
		AIP_ERR_TIFF_DECODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 4,
		AIP_ERR_BMP_ENCODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 5,
		AIP_ERR_BMP_DECODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 6,
		AIP_ERR_FRAW_ENCODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 7,
		AIP_ERR_FRAW_DECODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 8,
		AIP_ERR_PNG_ENCODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 9,
		AIP_ERR_PNG_DECODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_CODEC + 10,
		AIP_ERR_LICENSEE_ID_MISMATCH = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 1,
		AIP_ERR_LICENSE_EXPIRED = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 2,
		AIP_ERR_LICENSE_DECRYPT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 3,
		AIP_ERR_LICENSE_ENCRYPT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 4,
		AIP_ERR_INVALID_LICENSE_CODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 5,
		AIP_ERR_LICENSE_TYPE_MISMATCH = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 6,
		AIP_ERR_LICENSE_NOT_AUTHORIZED = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 7,
		AIP_ERR_SECOND_AUTHENTICATION_KEY_MISMATCH = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 8,
		AIP_ERR_THIRD_AUTHENTICATION_KEY_MISMATCH = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 9,
		AIP_ERR_SECOND_AUTHENTICATION_FILE_DECRYPT = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 10,
		AIP_ERR_INVALID_SECOND_AUTHENTICATION_FILE_CODE = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 11,
		AIP_ERR_SECOND_AUTHENTICATION_FILE_EXPIRED = (int)AIP_ErrorCodeBase.AIP_ERR_BASE_CODE_LICENSE + 12
	};

	/// <summary>
	/// Stored in AIP_Image.Type as a 4-byte int, next to both a path field and a buffer pointer.
	/// </summary>
	public enum AIP_ImageType
	{
		AIP_IMAGE_TYPE_FILE = 0x00000000,
		AIP_IMAGE_TYPE_MEM = 0x00000001
	};

	/// <summary>
	/// The numbers are passed straight to native code, so existing values must not be renumbered.
	/// </summary>
	public enum AIP_FileFormat
	{
		AIP_FILE_FORMAT_BMP = 0,                 ///< BMP 
		AIP_FILE_FORMAT_JFIF = 1,                ///< JFIF 
		AIP_FILE_FORMAT_EXIFJPEG = 2,            ///< Exif JPEG 
		AIP_FILE_FORMAT_TIFF = 3,                ///< TIFF 
		AIP_FILE_FORMAT_EXIFTIFF = 4,            ///< Exif TIFF
		AIP_FILE_FORMAT_FRAW = 5,                ///< FRAW 
		AIP_FILE_FORMAT_PNG = 6,                 ///< PNG 
		/// <summary>
		/// An alias with the same value 2 as AIP_FILE_FORMAT_EXIFJPEG, so the two compare equal and
		/// ToString may print either name.
		/// </summary>
		Jpeg = AIP_FILE_FORMAT_EXIFJPEG          ///< the program's name for it
	};

	/// <summary>
	/// Members take implicit values 0, 1 and 2 in declaration order, so inserting a member shifts
	/// the numbers seen by native code; AIP_Exif_GPS.altitudeRef uses this type.
	/// </summary>
	public enum AIP_EXIF_GPSALTITUDEREF
	{
		AIP_GPSAltitudeRef_SeaLevel,
		AIP_GPSAltitudeRef_SeaLevelReference,
		AIP_GPSAltitudeRef_Unspecified
	};

	public enum AIP_EXIF_GPSDIFFERENTIAL
	{
    		AIP_GPSDifferential_WithoutDiffCorrection,
		AIP_GPSDifferential_DiffCorrection,
		AIP_GPSDifferential_Unspecified
	};

	/// <summary>
	/// Same member names and values as AIP_EXIF_GPSALTITUDEREF but a distinct type, so a value must
	/// be cast to move between the two.
	/// </summary>
	public enum AIP_ExifGPSAltitudeRef
	{
		AIP_GPSAltitudeRef_SeaLevel,
		AIP_GPSAltitudeRef_SeaLevelReference,
		AIP_GPSAltitudeRef_Unspecified
	};

	/// <summary>
	/// Mirrors AIP_EXIF_GPSDIFFERENTIAL with values 0 to 2; AIP_Exif_GPS.differential uses the
	/// other type.
	/// </summary>
	public enum AIP_ExifGPSDifferential
	{
    		AIP_GPSDifferential_WithoutDiffCorrection,
    		AIP_GPSDifferential_DiffCorrection,
    		AIP_GPSDifferential_Unspecified
	};

	/// <summary>
	/// Row padding follows the trailing comments: a 24bpp row at width 5 is 15 bytes and rounds up
	/// to 16 when aligned to 4 bytes, while 32bpp rows are always a multiple of 4.
	/// </summary>
	public enum AIP_MemFormat
	{
		AIP_MEM_FORMAT_TD_24RGB_AL0 = 0x00, ///< top_down 24bpp (aligned 4byte) RGB 
		AIP_MEM_FORMAT_TD_24BGR_AL4 = 0x03, ///< top_down 24bpp (aligned 4byte) BGR 
		AIP_MEM_FORMAT_TD_32RGBA	    = 0x06, ///< top_down 32bpp RGBA 
		AIP_MEM_FORMAT_TD_32BGRA	    = 0x07, ///< top_down 32bpp BGRA
		AIP_MEM_FORMAT_TD_8GRAY_AL0 = 0x08, ///< top_down 8bpp (aligned 4byte) 1ch 
		/// <summary>
		/// 0x13 is 0x10 plus the 0x03 of the top-down 24bpp BGR entry; per the comments, the two
		/// differ in row order, with the first row in memory being the bottom of the image here.
		/// </summary>
		AIP_MEM_FORMAT_BU_24BGR_AL4	= 0x13  ///< bottom_up 24bpp (aligned 4byte) BGR
	};

	/// <summary>
	/// The low two bits count quarter turns and 0x04 adds the mirror, so 0x05 = 0x04 | 0x01 is the
	/// 90° turn combined with the mirror.
	/// </summary>
	public enum AIP_RotationType
	{
		AIP_ROTATION_TYPE_000 = 0x00,                 ///< No rotation
		AIP_ROTATION_TYPE_090 = 0x01,                 ///< Rotate 90° clockwise 
		AIP_ROTATION_TYPE_180 = 0x02,                 ///< Rotate 180° clockwise 
		AIP_ROTATION_TYPE_270 = 0x03,                 ///< Rotate 270° clockwise 
		AIP_ROTATION_TYPE_000_HMIRROR = 0x04,         ///< Transpose
		AIP_ROTATION_TYPE_090_HMIRROR = 0x05,         ///< Rotate 90° clockwise and transpose
		AIP_ROTATION_TYPE_180_HMIRROR = 0x06,         ///< Rotate 180° clockwise and transpose
		AIP_ROTATION_TYPE_270_HMIRROR = 0x07          ///< Rotate 270° clockwise and transpose
	};

	/// <summary>
	/// Example for FIT from its comment: a 4000x3000 source asked for 1000x1000 comes out
	/// 1000x1000, so 4:3 becomes 1:1.
	/// </summary>
	public enum AIP_ResizeType
	{
		AIP_RESIZE_TYPE_MEET, 	    ///< resize to meet specified width or height while keeping the same aspect ratio.  
		AIP_RESIZE_TYPE_FIT,   	    ///< specified rect fits all outer edges of image. May render output image different aspect ratio from the original image. 
		/// <summary>
		/// Alias of AIP_RESIZE_TYPE_FIT, both with value 1.
		/// </summary>
		Size = AIP_RESIZE_TYPE_FIT  ///< the program's name for it: exactly the size it computed
	};

	/// <summary>
	/// These sizes fix how many elements or characters the marshaler embeds in the Exif structs, so
	/// changing one changes the native layout.
	/// </summary>
	public enum ConstValues
	{
		/// <summary>
		/// The sample text "2007:12:13 01:02:34" is 19 characters, and the terminator brings it to
		/// 20.
		/// </summary>
		AIP_EXIF_MAX_DATETIME_LEN = 20,								//< Date/Time Length
		AIP_EXIF_MAX_ASCII_LEN = 256,								//< Image title, maker name, device model name
		AIP_EXIF_MAX_SUBJECT_AREA = 4,								//< Subject area (four-value method)
		/// <summary>
		/// A ByValTStr of size 4 holds at most 3 characters after room is left for the terminator.
		/// </summary>
		AIP_EXIF_MAX_SUBSECTIME_LEN = 4,							//< Sub second time
		/// <summary>
		/// An Exif GPS coordinate is three rationals (degrees, minutes, seconds), so each
		/// coordinate array embeds exactly three AIP_ExifRational entries.
		/// </summary>
		AIP_EXIF_LONGITUDE_AND_LATITUDE_LEN = 3,					//< GPS latitude and longitude information
		AIP_EXIF_GPS_TIMESTAMP_LEN = 3,								//< GPS timestamp information
		AIP_EXIF_MAX_BYTE_LEN = 256,								//< Max byte size
	}

	#endregion

	#region Structure

	public struct AIP_Point
	{
		public int X;
		public int Y;
	};

	/// <summary>
	/// Unlike AIP_Point, every field is unsigned, so a trim rectangle cannot carry negative
	/// coordinates.
	/// </summary>
	public struct AIP_Rect
	{
		public uint x;
		public uint y;
		public uint width;
		public uint height;
	};

	/// <summary>
	/// Passed by ref, so the marshaler copies it out before the call and back in after it, because
	/// the string field makes it non-blittable.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct AIP_Image
	{
		public AIP_ImageType Type;
		/// <summary>
		/// Marshaled as a pointer to a null-terminated UTF-16 string, allocated for the call.
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		public string File;
		/// <summary>
		/// Only the address crosses; the marshaler copies none of the pixel bytes it points to.
		/// </summary>
		public System.IntPtr Buf;
		public AIP_FileFormat FileFormat;
		public AIP_MemFormat MemFormat;
		public uint Width;
		public uint Height;
	};

	public struct AIP_Resize
	{
		public AIP_ResizeType type;
		public uint width;
		public uint height;
	};

	public struct AIP_EditParam
	{
		public AIP_Rect trim;
		public AIP_Resize resize;
		public AIP_RotationType rotation;
	};

	/// <summary>
	/// A 1-byte bool, then 4-byte uints, then a fixed 4-slot array; the native side always sees
	/// four slots, whatever subjectAreaNum holds.
	/// </summary>
	public struct AIP_SubjectArea
	{
		/// <summary>
		/// Without U1 the bool would marshal as a 4-byte Win32 BOOL and shift every later field;
		/// the same marking recurs in each Exif wrapper.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		public uint subjectAreaNum;
		/// <summary>
		/// When sent to native code, a managed array whose length differs from SizeConst makes the
		/// marshaler throw instead of padding or truncating it.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_MAX_SUBJECT_AREA)]
		public uint[] subjectArea;
	};

	/// <summary>
	/// The ByValTStr buffer is always 256 characters inline, so the byte count travels separately
	/// in size.
	/// </summary>
	public struct AIP_ExifUnsignedChar
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		/// <summary>
		/// This struct has no StructLayout, so the default Ansi character set applies: 256 one-byte
		/// characters, with longer text cut to 255 plus a terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)ConstValues.AIP_EXIF_MAX_ASCII_LEN)]
		public string value;
		public uint size;
	};

	public struct AIP_ExifChar
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)ConstValues.AIP_EXIF_MAX_ASCII_LEN)]
		public string value;
	};

	public struct AIP_ExifChar_DATETIME
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		/// <summary>
		/// Holds at most 19 characters, which fits the sample format on useTimeStamp exactly.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)ConstValues.AIP_EXIF_MAX_DATETIME_LEN)]
		public string value;
		[MarshalAs(UnmanagedType.U1)]
		public bool useTimeStamp; 				// <! Time stamp format -> Exif: 2007:12:13 01:02:34, TimeStamp: 2007/12/13 01:02:34
	};

	public struct AIP_ExifChar_SUBSECTIME
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)ConstValues.AIP_EXIF_MAX_SUBSECTIME_LEN)]
		public string value;
	};

	/// <summary>
	/// Each rational is one flag byte, padding to 4-byte alignment, then two 32-bit halves, so the
	/// value is numerator divided by denominator.
	/// </summary>
	public struct AIP_ExifRational
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		public uint numerator;
		public uint denominator;
	};

	public struct AIP_ExifSRational
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		public int numerator;
		public int denominator;
	};

	public struct AIP_ExifUnsignedInt
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		public uint value;
	};

	/// <summary>
	/// Unlike the string wrappers, the bytes live outside the struct; size and pointer together
	/// describe a buffer that must stay allocated while native code reads it.
	/// </summary>
	public struct AIP_ExifByteArray
	{
		[MarshalAs(UnmanagedType.U1)]
		public bool isValid;
		public uint size;
		/// <summary>
		/// A pointer to the bytes on the native side. Mono cannot marshal a byte[] struct field.
		/// </summary>
		public System.IntPtr byteArray;
	};

	/// <summary>
	/// Field order here must match the native record field for field, because sequential layout
	/// assigns offsets by declaration order; reordering, inserting or dropping a field moves every
	/// later member.
	/// </summary>
	public struct AIP_Exif
	{
	    public AIP_ExifUnsignedInt imageWidth;
	    public AIP_ExifUnsignedInt imageLength;
	    public AIP_ExifChar imageDescription;
	    public AIP_ExifChar make;
	    public AIP_ExifChar model;
	    public AIP_ExifChar software;
		public AIP_ExifUnsignedInt orientation;
		public AIP_ExifChar_DATETIME dateTime;
		public AIP_ExifRational exposureTime;
		public AIP_ExifRational fNumber;
		public AIP_ExifUnsignedInt photographicSensitivity;
		public AIP_ExifChar_DATETIME dateTimeOriginal;
		public AIP_ExifChar_DATETIME dateTimeDigitized;
		public AIP_ExifSRational shutterSpeedValue;
		public AIP_ExifRational apertureValue;
		public AIP_ExifSRational brightnessValue;
		public AIP_ExifSRational exposureBiasValue;
		public AIP_ExifRational maxApertureValue;
		public AIP_ExifRational subjectDistance;
		public AIP_ExifUnsignedInt meteringMode;
		public AIP_ExifUnsignedInt lightSource;
		public AIP_ExifUnsignedInt flash;
		public AIP_ExifRational focalLength;
		public AIP_SubjectArea subjectArea;
		public AIP_ExifByteArray makerNote;
		public AIP_ExifByteArray userComment;
		public AIP_ExifChar_SUBSECTIME subSecTime;
		public AIP_ExifChar_SUBSECTIME subSecTimeOriginal;
		public AIP_ExifChar_SUBSECTIME subSecTimeDigitized;
		public AIP_ExifRational focalPlaneXResolution;
		public AIP_ExifRational focalPlaneYResolution;
		public AIP_ExifUnsignedInt focalPlaneResolutionUnit;
		public AIP_ExifUnsignedInt customRendered;
		public AIP_ExifUnsignedInt exposureMode;
		public AIP_ExifUnsignedInt whiteBalance;
		public AIP_ExifRational digitalZoomRatio;
		public AIP_ExifUnsignedInt focalLengthIn35mmFilm;
		public AIP_ExifUnsignedInt sceneCaptureType;
		public AIP_ExifUnsignedInt contrast;
		/// <summary>
		/// A bare one-byte bool between two wrapper structs, so the marshaler inserts padding
		/// before thumb_Orientation.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool isFcd;
		public AIP_ExifUnsignedInt thumb_Orientation;
		public AIP_ExifUnsignedInt thumb_YCbCrPositioning;
	};

	/// <summary>
	/// The four coordinate arrays and timeStamp must each be created with exactly three elements
	/// before the struct is passed to native code.
	/// </summary>
	public struct AIP_Exif_GPS
	{
		public AIP_ExifUnsignedChar versionID;
		public AIP_ExifChar latitudeRef;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_LONGITUDE_AND_LATITUDE_LEN)]
		public AIP_ExifRational[] latitude;
		public AIP_ExifChar longitudeRef;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_LONGITUDE_AND_LATITUDE_LEN)]
		public AIP_ExifRational[] longitude;
		/// <summary>
		/// An enum field marshals as a 4-byte int, so it occupies the same space as a uint.
		/// </summary>
		public AIP_EXIF_GPSALTITUDEREF altitudeRef;
		public AIP_ExifRational altitude;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_GPS_TIMESTAMP_LEN)]
		public AIP_ExifRational[] timeStamp;
		public AIP_ExifChar satellites;
		public AIP_ExifChar status;
		public AIP_ExifChar measureMode;
		public AIP_ExifRational dop;
		public AIP_ExifChar speedRef;
		public AIP_ExifRational speed;
		public AIP_ExifChar trackRef;
		public AIP_ExifRational track;
		public AIP_ExifChar imgDirectionRef;
		public AIP_ExifRational imgDirection;
		public AIP_ExifChar mapDatum;
		public AIP_ExifChar destLatitudeRef;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_LONGITUDE_AND_LATITUDE_LEN)]
		public AIP_ExifRational[] destLatitude;
		public AIP_ExifChar destLongitudeRef;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ConstValues.AIP_EXIF_LONGITUDE_AND_LATITUDE_LEN)]
		public AIP_ExifRational[] destLongitude;
		public AIP_ExifChar destBearingRef;
		public AIP_ExifRational destBearing;
		public AIP_ExifChar destDistanceRef;
		public AIP_ExifRational destDistance;
		public AIP_ExifUnsignedChar processingMethod;
		public AIP_ExifUnsignedChar areaInformation;
		public AIP_ExifChar dateStamp;
		public AIP_EXIF_GPSDIFFERENTIAL differential;
		public AIP_ExifRational hPositioningError;
	};

	/// <summary>
	/// Filled by AIPBP_GetImageInfo, which receives it by ref, so the nested Exif and GPS fields
	/// arrive already unpacked.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct AIP_ImageInfo
	{
		public AIP_FileFormat fileFormat;
		public uint width;
		public uint height;
		[MarshalAs(UnmanagedType.U1)]
		public bool hasExif;
		public AIP_Exif exif;
		public AIP_Exif_GPS gps;
	};

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct AIP_LicenseFileInfo
	{
		public uint RemainingDays;		///!< Remaining license days
	};

	#endregion

	/// <summary>
	/// Every method maps a managed name with an AIPBP_ prefix to a native export named by
	/// EntryPoint; renaming the C# method is harmless, but EntryPoint must match the export.
	/// </summary>
	public class SDKC_BPWrapper
	{
		/// <summary>
		/// The path is sent as UTF-16, and info comes back through the by-ref copy-back.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_GetImageInfo", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_GetImageInfo([MarshalAs(UnmanagedType.LPWStr)] string imageFile, ref AIP_ImageInfo info);

		/// <summary>
		/// exif and gps go out as full copies, so every fixed array inside them must already have
		/// its declared length.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_SaveImage", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_SaveImage(ref AIP_Image inImage, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, AIP_FileFormat fileFormat, ref AIP_Exif exif, ref AIP_Exif_GPS gps);

		/// <summary>
		/// Reads from a path rather than an AIP_Image, and writes its result into outImage,
		/// including Buf, on return.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_ResizeImageFast", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_ResizeImageFast([MarshalAs(UnmanagedType.LPWStr)] string imageFile, ref AIP_Image outImage, ref AIP_Resize resize);

		/// <summary>
		/// The trim, resize and rotation settings travel together in one AIP_EditParam.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_EditImage", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_EditImage(ref AIP_Image inImage, ref AIP_Image outImage, ref AIP_EditParam editParam);

		/// <summary>
		/// A fresh AIP_Exif_GPS has null arrays; give them their declared lengths before the call,
		/// since the struct is also marshaled in.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_GetExifInfo", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_GetExifInfo([MarshalAs(UnmanagedType.LPWStr)] string imageFile, ref AIP_Exif exif, ref AIP_Exif_GPS gps);

		/// <summary>
		/// Works file to file; the two flags marshal as single bytes, matching the U1 bools in the
		/// structs.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_CompressImage", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_CompressImage([MarshalAs(UnmanagedType.LPWStr)] string inFile, [MarshalAs(UnmanagedType.LPWStr)] string outFile, uint quality, [MarshalAs(UnmanagedType.U1)] bool forceCompressionProgressive, [MarshalAs(UnmanagedType.U1)] bool forceCompressionAdobe);

		/// <summary>
		/// Same shape as AIPBP_ResizeImageFast, with an extra unsigned quality value passed by
		/// value.
		/// </summary>
		[DllImport("ffaipbp.dll", EntryPoint = "AIP_ResizeImageFastWithQuality", CharSet = CharSet.Unicode)]
		public static extern int AIPBP_ResizeImageFastWithQuality([MarshalAs(UnmanagedType.LPWStr)] string imageFile, ref AIP_Image outImage, ref AIP_Resize resize, uint jpegQuality);
	}
}
