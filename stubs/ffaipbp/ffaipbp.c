/*
 * Stand-in for the native image library ffaipbp.dll, which cannot be had: the five entry points
 * that 001_ImageLibWrapper (SDKC_BP_Wrapper.cs) calls, over libjpeg, libexif and libtiff, built as
 * libffaipbp.so (Mono maps "ffaipbp.dll" to it). Inputs JPEG, TIFF and BMP (told by their first
 * bytes); pictures in memory are top-down 24-bit RGB with no row padding (AIP_MEM_FORMAT_TD_24RGB_AL0);
 * output is JPEG. Structs are laid out as the wrapper marshals them; strings are UTF-16.
 * It returns the wrapper's AIP_ErrorCode values. No licence check: the program calls none.
 */
#include <errno.h>
#include <setjmp.h>
#include <stdbool.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <jpeglib.h>
#include <libexif/exif-data.h>
#include <tiffio.h>

enum {
	AIP_NOERR = 0, AIP_ERR_INVALID_PARAM = 10003, AIP_ERR_MEM_NEW = 11001, AIP_ERR_NULL_PTR = 11002,
	AIP_ERR_DIR_MISSING = 12001, AIP_ERR_FILE_MISSING = 12002, AIP_ERR_FILE_READ = 12004,
	AIP_ERR_FILE_WRITE = 12005, AIP_ERR_FILE_SUPPORT = 12007, AIP_ERR_IMG_EDIT = 13005,
	AIP_ERR_JPEG_ENCODE = 21001, AIP_ERR_JPEG_DECODE = 21002, AIP_ERR_TIFF_DECODE = 21004,
	AIP_ERR_BMP_DECODE = 21006
};
enum { IMAGE_TYPE_FILE = 0, IMAGE_TYPE_MEM = 1 };
enum { FORMAT_BMP = 0, FORMAT_JFIF = 1, FORMAT_EXIFJPEG = 2, FORMAT_TIFF = 3, FORMAT_EXIFTIFF = 4 };
enum { MEM_FORMAT_TD_24RGB_AL0 = 0 };
enum { RESIZE_MEET = 0, RESIZE_FIT = 1 };
#define DEFAULT_QUALITY 85

typedef struct { bool isValid; uint32_t value; } ExUInt;
typedef struct { bool isValid; char value[256]; } ExChar;
typedef struct { bool isValid; char value[20]; bool useTimeStamp; } ExDate;
typedef struct { bool isValid; char value[4]; } ExSubSec;
typedef struct { bool isValid; uint32_t numerator, denominator; } ExRat;
typedef struct { bool isValid; int32_t numerator, denominator; } ExSRat;
typedef struct { bool isValid; uint32_t subjectAreaNum, subjectArea[4]; } ExSubjectArea;
typedef struct { bool isValid; uint32_t size; void *byteArray; } ExBytes;

typedef struct {
	ExUInt imageWidth, imageLength;
	ExChar imageDescription, make, model, software;
	ExUInt orientation;
	ExDate dateTime;
	ExRat exposureTime, fNumber;
	ExUInt photographicSensitivity;
	ExDate dateTimeOriginal, dateTimeDigitized;
	ExSRat shutterSpeedValue;
	ExRat apertureValue;
	ExSRat brightnessValue, exposureBiasValue;
	ExRat maxApertureValue, subjectDistance;
	ExUInt meteringMode, lightSource, flash;
	ExRat focalLength;
	ExSubjectArea subjectArea;
	ExBytes makerNote, userComment;
	ExSubSec subSecTime, subSecTimeOriginal, subSecTimeDigitized;
	ExRat focalPlaneXResolution, focalPlaneYResolution;
	ExUInt focalPlaneResolutionUnit, customRendered, exposureMode, whiteBalance;
	ExRat digitalZoomRatio;
	ExUInt focalLengthIn35mmFilm, sceneCaptureType, contrast;
	bool isFcd;
	ExUInt thumb_Orientation, thumb_YCbCrPositioning;
} AIP_Exif;

/* GPS data is neither read nor written: the block only keeps its place and size. */
typedef struct { uint32_t opaque[4704 / 4]; } AIP_Exif_GPS;

typedef struct {
	int32_t fileFormat;
	uint32_t width, height;
	bool hasExif;
	AIP_Exif exif;
	AIP_Exif_GPS gps;
} AIP_ImageInfo;

typedef struct {
	int32_t Type;
	const uint16_t *File;
	unsigned char *Buf;
	int32_t FileFormat, MemFormat;
	uint32_t Width, Height;
} AIP_Image;

typedef struct { int32_t type; uint32_t width, height; } AIP_Resize;
typedef struct { uint32_t x, y, width, height; } AIP_Rect;
typedef struct { AIP_Rect trim; AIP_Resize resize; int32_t rotation; } AIP_EditParam;

_Static_assert(sizeof(AIP_Exif) == 1448 && offsetof(AIP_Exif, customRendered) == 1368, "AIP_Exif layout");
_Static_assert(sizeof(AIP_ImageInfo) == 6168 && offsetof(AIP_ImageInfo, gps) == 1464, "AIP_ImageInfo layout");
_Static_assert(sizeof(AIP_Image) == 40 && sizeof(AIP_EditParam) == 32, "AIP_Image layout");

/* The EXIF fields read into and written from AIP_Exif: u = SHORT, l = LONG, s = ASCII, d = date. */
static const struct { ExifIfd ifd; ExifTag tag; size_t off; char kind; } exifMap[] = {
	{ EXIF_IFD_EXIF, EXIF_TAG_PIXEL_X_DIMENSION, offsetof(AIP_Exif, imageWidth), 'l' },
	{ EXIF_IFD_EXIF, EXIF_TAG_PIXEL_Y_DIMENSION, offsetof(AIP_Exif, imageLength), 'l' },
	{ EXIF_IFD_0, EXIF_TAG_IMAGE_DESCRIPTION, offsetof(AIP_Exif, imageDescription), 's' },
	{ EXIF_IFD_0, EXIF_TAG_MAKE, offsetof(AIP_Exif, make), 's' },
	{ EXIF_IFD_0, EXIF_TAG_MODEL, offsetof(AIP_Exif, model), 's' },
	{ EXIF_IFD_0, EXIF_TAG_SOFTWARE, offsetof(AIP_Exif, software), 's' },
	{ EXIF_IFD_0, EXIF_TAG_ORIENTATION, offsetof(AIP_Exif, orientation), 'u' },
	{ EXIF_IFD_0, EXIF_TAG_DATE_TIME, offsetof(AIP_Exif, dateTime), 'd' },
	{ EXIF_IFD_EXIF, EXIF_TAG_DATE_TIME_ORIGINAL, offsetof(AIP_Exif, dateTimeOriginal), 'd' },
	{ EXIF_IFD_EXIF, EXIF_TAG_DATE_TIME_DIGITIZED, offsetof(AIP_Exif, dateTimeDigitized), 'd' },
	{ EXIF_IFD_EXIF, EXIF_TAG_CUSTOM_RENDERED, offsetof(AIP_Exif, customRendered), 'u' },
};

typedef struct { uint32_t w, h; unsigned char *p; } Pixels;            /* top-down RGB */
typedef struct { char *path; unsigned char *data; size_t size; int kind; } Source;
struct JpegError { struct jpeg_error_mgr pub; jmp_buf jump; };

static void jpeg_fail(j_common_ptr c) { longjmp(((struct JpegError *)c->err)->jump, 1); }
static void jpeg_quiet(j_common_ptr c) { (void)c; }

static struct jpeg_error_mgr *jpeg_errors(struct JpegError *e)
{
	jpeg_std_error(&e->pub);
	e->pub.error_exit = jpeg_fail;
	e->pub.output_message = jpeg_quiet;
	return &e->pub;
}

/* UTF-16 (the wrapper's LPWStr) to a UTF-8 path. */
static char *to_utf8(const uint16_t *w)
{
	size_t n = 0;
	while (w[n]) n++;
	char *s = malloc(n * 3 + 1), *p = s;
	if (!s) return NULL;
	for (size_t i = 0; i < n; i++) {
		uint32_t c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
		if (c < 0x80) *p++ = c;
		else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
		else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
		else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
	}
	*p = 0;
	return s;
}

static void close_source(Source *s) { free(s->path); free(s->data); }

/* Reads the whole file and tells its kind (FORMAT_JFIF, FORMAT_TIFF or FORMAT_BMP) by its first bytes. */
static int open_source(const uint16_t *file, Source *s)
{
	memset(s, 0, sizeof *s);
	if (!file) return AIP_ERR_NULL_PTR;
	if (!(s->path = to_utf8(file))) return AIP_ERR_MEM_NEW;
	FILE *f = fopen(s->path, "rb");
	if (!f) return errno == ENOENT || errno == ENOTDIR ? AIP_ERR_FILE_MISSING : AIP_ERR_FILE_READ;
	int r = AIP_ERR_FILE_READ;
	long size;
	if (fseek(f, 0, SEEK_END) == 0 && (size = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0) {
		s->size = size;
		if (!(s->data = malloc(size + 1))) r = AIP_ERR_MEM_NEW;
		else if (fread(s->data, 1, size, f) == (size_t)size) r = AIP_NOERR;
	}
	fclose(f);
	if (r) return r;
	const unsigned char *d = s->data;
	if (s->size > 3 && d[0] == 0xFF && d[1] == 0xD8) s->kind = FORMAT_JFIF;
	else if (s->size > 8 && (!memcmp(d, "II*\0", 4) || !memcmp(d, "MM\0*", 4))) s->kind = FORMAT_TIFF;
	else if (s->size > 54 && d[0] == 'B' && d[1] == 'M') s->kind = FORMAT_BMP;
	else return AIP_ERR_FILE_SUPPORT;
	return AIP_NOERR;
}

static uint32_t le16(const unsigned char *p) { return p[0] | p[1] << 8; }
static uint32_t le32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* BMP: uncompressed 8 (palette), 24 or 32 bits, bottom-up or top-down. Only the size when px is NULL. */
static int read_bmp(const Source *s, uint32_t *w, uint32_t *h, Pixels *px)
{
	const unsigned char *d = s->data;
	int32_t width = le32(d + 18), height = le32(d + 22);
	uint32_t bits = le16(d + 28), compression = le32(d + 30), offset = le32(d + 10);
	if (width <= 0 || height == 0 || (bits != 8 && bits != 24 && bits != 32) || (compression != 0 && compression != 3))
		return AIP_ERR_BMP_DECODE;
	*w = width;
	*h = height < 0 ? -(int64_t)height : height;
	size_t stride = ((size_t)*w * bits + 31) / 32 * 4, palette = 14 + (size_t)le32(d + 14);
	if (offset > s->size || stride > (s->size - offset) / *h || (bits == 8 && palette + 1024 > s->size)) return AIP_ERR_BMP_DECODE;
	if (!px) return AIP_NOERR;
	if (!(px->p = malloc((size_t)*w * *h * 3))) return AIP_ERR_MEM_NEW;
	px->w = *w;
	px->h = *h;
	for (uint32_t y = 0; y < *h; y++) {
		const unsigned char *row = d + offset + stride * (height < 0 ? y : *h - 1 - y);
		unsigned char *o = px->p + (size_t)y * *w * 3;
		for (uint32_t x = 0; x < *w; x++, o += 3) {
			const unsigned char *bgr = bits == 8 ? d + palette + 4 * row[x] : row + x * (bits / 8);
			o[0] = bgr[2];
			o[1] = bgr[1];
			o[2] = bgr[0];
		}
	}
	return AIP_NOERR;
}

/* TIFF through libtiff, first page. Only the size when px is NULL. */
static int read_tiff(const Source *s, uint32_t *w, uint32_t *h, Pixels *px)
{
	TIFFSetErrorHandler(NULL);
	TIFFSetWarningHandler(NULL);
	TIFF *t = TIFFOpen(s->path, "r");
	if (!t) return AIP_ERR_TIFF_DECODE;
	int r = AIP_ERR_TIFF_DECODE;
	if (TIFFGetField(t, TIFFTAG_IMAGEWIDTH, w) && TIFFGetField(t, TIFFTAG_IMAGELENGTH, h) && *w && *h) {
		uint32_t *raster = px ? _TIFFmalloc((tmsize_t)*w * *h * 4) : NULL;
		if (!px) r = AIP_NOERR;
		else if (!raster || !(px->p = malloc((size_t)*w * *h * 3))) r = AIP_ERR_MEM_NEW;
		else if (TIFFReadRGBAImageOriented(t, *w, *h, raster, ORIENTATION_TOPLEFT, 0)) {
			for (size_t i = 0; i < (size_t)*w * *h; i++) {
				px->p[i * 3] = TIFFGetR(raster[i]);
				px->p[i * 3 + 1] = TIFFGetG(raster[i]);
				px->p[i * 3 + 2] = TIFFGetB(raster[i]);
			}
			px->w = *w;
			px->h = *h;
			r = AIP_NOERR;
		}
		if (raster) _TIFFfree(raster);
	}
	TIFFClose(t);
	return r;
}

/* JPEG through libjpeg. With px, decodes scaled down by libjpeg (1/2 .. 1/8) while still at least
 * minW x minH. Only the size when px is NULL. */
static int read_jpeg(const Source *s, uint32_t *w, uint32_t *h, Pixels *px, uint32_t minW, uint32_t minH)
{
	struct jpeg_decompress_struct c;
	struct JpegError e;
	volatile int r = AIP_ERR_JPEG_DECODE;
	c.err = jpeg_errors(&e);
	jpeg_create_decompress(&c);
	if (setjmp(e.jump)) goto done;
	jpeg_mem_src(&c, s->data, s->size);
	jpeg_read_header(&c, TRUE);
	*w = c.image_width;
	*h = c.image_height;
	if (!px) { r = AIP_NOERR; goto done; }
	c.out_color_space = JCS_RGB;
	c.scale_num = 1;
	for (c.scale_denom = 8; c.scale_denom > 1; c.scale_denom /= 2)
		if ((*w + c.scale_denom - 1) / c.scale_denom >= minW && (*h + c.scale_denom - 1) / c.scale_denom >= minH) break;
	jpeg_start_decompress(&c);
	px->w = c.output_width;
	px->h = c.output_height;
	if (!(px->p = malloc((size_t)px->w * px->h * 3))) { r = AIP_ERR_MEM_NEW; goto done; }
	while (c.output_scanline < c.output_height) {
		JSAMPROW row = px->p + (size_t)c.output_scanline * px->w * 3;
		jpeg_read_scanlines(&c, &row, 1);
	}
	jpeg_finish_decompress(&c);
	r = AIP_NOERR;
done:
	jpeg_destroy_decompress(&c);
	return r;
}

static int read_pixels(const Source *s, uint32_t *w, uint32_t *h, Pixels *px, uint32_t minW, uint32_t minH)
{
	if (s->kind == FORMAT_JFIF) return read_jpeg(s, w, h, px, minW, minH);
	return s->kind == FORMAT_TIFF ? read_tiff(s, w, h, px) : read_bmp(s, w, h, px);
}

/* Stores one value of exifMap[i] into x and marks it valid. */
static void put_field(AIP_Exif *x, size_t i, const char *text, size_t len, uint32_t number)
{
	char *field = (char *)x + exifMap[i].off;
	if (exifMap[i].kind == 's' || exifMap[i].kind == 'd') {
		size_t max = exifMap[i].kind == 's' ? sizeof x->make.value - 1 : sizeof x->dateTime.value - 1;
		len = len < max ? len : max;
		memcpy(field + 1, text, len);
		field[1 + len] = 0;
	} else {
		((ExUInt *)field)->value = number;
	}
	*(bool *)field = true;
}

/* EXIF of a JPEG (its APP1 block, through libexif). */
static bool read_jpeg_exif(const Source *s, AIP_Exif *x)
{
	ExifData *ed = exif_data_new();
	if (!ed) return false;
	exif_data_unset_option(ed, EXIF_DATA_OPTION_FOLLOW_SPECIFICATION);   /* no made-up defaults */
	exif_data_load_data(ed, s->data, s->size);
	ExifByteOrder bo = exif_data_get_byte_order(ed);
	bool found = ed->ifd[EXIF_IFD_0]->count > 0 || ed->ifd[EXIF_IFD_EXIF]->count > 0;
	for (size_t i = 0; found && i < sizeof exifMap / sizeof exifMap[0]; i++) {
		ExifEntry *en = exif_content_get_entry(ed->ifd[exifMap[i].ifd], exifMap[i].tag);
		if (!en || !en->components || !en->data) continue;
		if (en->format == EXIF_FORMAT_ASCII && (exifMap[i].kind == 's' || exifMap[i].kind == 'd'))
			put_field(x, i, (const char *)en->data, strnlen((const char *)en->data, en->size), 0);
		else if (en->format == EXIF_FORMAT_SHORT && exifMap[i].kind != 's' && exifMap[i].kind != 'd')
			put_field(x, i, NULL, 0, exif_get_short(en->data, bo));
		else if (en->format == EXIF_FORMAT_LONG && exifMap[i].kind != 's' && exifMap[i].kind != 'd')
			put_field(x, i, NULL, 0, exif_get_long(en->data, bo));
	}
	exif_data_unref(ed);
	return found;
}

/* EXIF of a TIFF (its main directory and EXIF directory, through libtiff); none without an EXIF directory. */
static bool read_tiff_exif(const Source *s, AIP_Exif *x)
{
	TIFFSetErrorHandler(NULL);
	TIFFSetWarningHandler(NULL);
	TIFF *t = TIFFOpen(s->path, "r");
	toff_t exifDir = 0;
	bool found = t && TIFFGetField(t, TIFFTAG_EXIFIFD, &exifDir);
	for (int pass = 0; found && pass < 2 && (pass == 0 || TIFFReadEXIFDirectory(t, exifDir)); pass++) {
		for (size_t i = 0; i < sizeof exifMap / sizeof exifMap[0]; i++) {
			char *text;
			uint16_t n16;
			uint32_t n32;
			if ((exifMap[i].ifd == EXIF_IFD_EXIF) != pass) continue;
			if (exifMap[i].kind == 'u') { if (TIFFGetField(t, exifMap[i].tag, &n16)) put_field(x, i, NULL, 0, n16); }
			else if (exifMap[i].kind == 'l') { if (TIFFGetField(t, exifMap[i].tag, &n32)) put_field(x, i, NULL, 0, n32); }
			else if (TIFFGetField(t, exifMap[i].tag, &text) && text) put_field(x, i, text, strlen(text), 0);
		}
	}
	if (t) TIFFClose(t);
	return found;
}

static bool read_exif(const Source *s, AIP_Exif *x)
{
	if (s->kind == FORMAT_JFIF) return read_jpeg_exif(s, x);
	return s->kind == FORMAT_TIFF && read_tiff_exif(s, x);
}

/* The valid fields of x as an APP1 EXIF block (with its "Exif" header); *size 0 when none. */
static unsigned char *make_exif(const AIP_Exif *x, unsigned int *size)
{
	unsigned char *out = NULL;
	ExifData *ed = exif_data_new();
	*size = 0;
	if (!ed) return NULL;
	exif_data_unset_option(ed, EXIF_DATA_OPTION_FOLLOW_SPECIFICATION);   /* only the given fields */
	exif_data_set_byte_order(ed, EXIF_BYTE_ORDER_INTEL);
	ExifByteOrder bo = exif_data_get_byte_order(ed);
	for (size_t i = 0; i < sizeof exifMap / sizeof exifMap[0]; i++) {
		const char *field = (const char *)x + exifMap[i].off;
		char kind = exifMap[i].kind;
		if (!*(const bool *)field) continue;
		ExifEntry *en = exif_entry_new();
		en->tag = exifMap[i].tag;
		en->format = kind == 'u' ? EXIF_FORMAT_SHORT : kind == 'l' ? EXIF_FORMAT_LONG : EXIF_FORMAT_ASCII;
		en->components = en->format == EXIF_FORMAT_ASCII ? strnlen(field + 1, kind == 's' ? 255 : 19) + 1 : 1;
		en->size = exif_format_get_size(en->format) * en->components;
		en->data = calloc(1, en->size);
		if (en->data && kind == 'u') exif_set_short(en->data, bo, ((const ExUInt *)field)->value);
		else if (en->data && kind == 'l') exif_set_long(en->data, bo, ((const ExUInt *)field)->value);
		else if (en->data) memcpy(en->data, field + 1, en->size - 1);
		exif_content_add_entry(ed->ifd[exifMap[i].ifd], en);
		exif_entry_unref(en);
	}
	if (ed->ifd[EXIF_IFD_0]->count || ed->ifd[EXIF_IFD_EXIF]->count) exif_data_save_data(ed, &out, size);
	exif_data_unref(ed);
	return out;
}

/* Encodes RGB pixels as JPEG into f, with the APP1 EXIF block when there is one. */
static int encode_jpeg(FILE *f, const Pixels *px, int quality, const unsigned char *exifData, unsigned int exifSize)
{
	struct jpeg_compress_struct c;
	struct JpegError e;
	volatile int r = AIP_ERR_JPEG_ENCODE;
	c.err = jpeg_errors(&e);
	jpeg_create_compress(&c);
	if (setjmp(e.jump)) goto done;
	jpeg_stdio_dest(&c, f);
	c.image_width = px->w;
	c.image_height = px->h;
	c.input_components = 3;
	c.in_color_space = JCS_RGB;
	jpeg_set_defaults(&c);
	jpeg_set_quality(&c, quality, TRUE);
	c.write_JFIF_header = exifSize == 0;
	jpeg_start_compress(&c, TRUE);
	if (exifSize) jpeg_write_marker(&c, JPEG_APP0 + 1, exifData, exifSize);
	while (c.next_scanline < c.image_height) {
		JSAMPROW row = px->p + (size_t)c.next_scanline * px->w * 3;
		jpeg_write_scanlines(&c, &row, 1);
	}
	jpeg_finish_compress(&c);
	r = AIP_NOERR;
done:
	jpeg_destroy_compress(&c);
	return r;
}

/* Writes RGB pixels as a JPEG file, with an EXIF block when exif is given. */
static int write_jpeg(const char *path, const Pixels *px, int quality, const AIP_Exif *exif)
{
	unsigned int exifSize = 0;
	unsigned char *exifData = exif ? make_exif(exif, &exifSize) : NULL;
	FILE *f = fopen(path, "wb");
	int r = !f ? (errno == ENOENT || errno == ENOTDIR ? AIP_ERR_DIR_MISSING : AIP_ERR_FILE_WRITE)
		: encode_jpeg(f, px, quality, exifData, exifSize);
	if (f && fclose(f) != 0 && r == AIP_NOERR) r = AIP_ERR_FILE_WRITE;
	if (f && r) remove(path);
	free(exifData);
	return r;
}

/* Box-filter resize of src into an RGB buffer of w x h. */
static void scale(const Pixels *src, unsigned char *dst, uint32_t w, uint32_t h)
{
	for (uint32_t y = 0; y < h; y++) {
		uint32_t y0 = (uint64_t)y * src->h / h, y1 = (uint64_t)(y + 1) * src->h / h;
		if (y1 <= y0) y1 = y0 + 1;
		for (uint32_t x = 0; x < w; x++) {
			uint32_t x0 = (uint64_t)x * src->w / w, x1 = (uint64_t)(x + 1) * src->w / w;
			uint64_t sum[3] = { 0, 0, 0 };
			if (x1 <= x0) x1 = x0 + 1;
			for (uint32_t sy = y0; sy < y1; sy++)
				for (uint32_t sx = x0; sx < x1; sx++)
					for (int k = 0; k < 3; k++) sum[k] += src->p[((size_t)sy * src->w + sx) * 3 + k];
			for (int k = 0; k < 3; k++) dst[((size_t)y * w + x) * 3 + k] = sum[k] / ((uint64_t)(y1 - y0) * (x1 - x0));
		}
	}
}

/* Resize of a file into outImage (a buffer or a JPEG file at the given quality). */
static int resize_image(const uint16_t *imageFile, AIP_Image *out, const AIP_Resize *resize, int quality)
{
	if (!out || !resize) return AIP_ERR_NULL_PTR;
	if (!resize->width || !resize->height || (resize->type != RESIZE_MEET && resize->type != RESIZE_FIT)) return AIP_ERR_INVALID_PARAM;
	if (out->Type == IMAGE_TYPE_MEM ? !out->Buf : !out->File) return AIP_ERR_NULL_PTR;
	if (out->Type == IMAGE_TYPE_MEM ? out->MemFormat != MEM_FORMAT_TD_24RGB_AL0
			: out->FileFormat != FORMAT_JFIF && out->FileFormat != FORMAT_EXIFJPEG) return AIP_ERR_FILE_SUPPORT;
	Source s;
	Pixels src = { 0, 0, NULL }, dst = { resize->width, resize->height, NULL };
	uint32_t w, h;
	int r = open_source(imageFile, &s);
	if (!r) r = read_pixels(&s, &w, &h, NULL, 0, 0);
	if (!r && resize->type == RESIZE_MEET) {
		double k = (double)resize->width / w < (double)resize->height / h ? (double)resize->width / w : (double)resize->height / h;
		dst.w = w * k + 0.5 < 1 ? 1 : w * k + 0.5;
		dst.h = h * k + 0.5 < 1 ? 1 : h * k + 0.5;
	}
	if (!r && out->Type == IMAGE_TYPE_MEM && (uint64_t)dst.w * dst.h > (uint64_t)out->Width * out->Height) r = AIP_ERR_INVALID_PARAM;
	if (!r) r = read_pixels(&s, &w, &h, &src, dst.w, dst.h);
	if (!r && out->Type == IMAGE_TYPE_MEM) {
		scale(&src, out->Buf, dst.w, dst.h);
	} else if (!r) {
		AIP_Exif exif;
		memset(&exif, 0, sizeof exif);
		bool hasExif = out->FileFormat == FORMAT_EXIFJPEG && read_exif(&s, &exif);
		exif.imageWidth = (ExUInt){ true, dst.w };
		exif.imageLength = (ExUInt){ true, dst.h };
		char *path = to_utf8(out->File);
		if (!(dst.p = malloc((size_t)dst.w * dst.h * 3)) || !path) r = AIP_ERR_MEM_NEW;
		else scale(&src, dst.p, dst.w, dst.h), r = write_jpeg(path, &dst, quality, hasExif ? &exif : NULL);
		free(path);
	}
	if (!r) {
		out->Width = dst.w;
		out->Height = dst.h;
	}
	free(src.p);
	free(dst.p);
	close_source(&s);
	return r;
}

int AIP_GetImageInfo(const uint16_t *imageFile, AIP_ImageInfo *info)
{
	if (!info) return AIP_ERR_NULL_PTR;
	memset(info, 0, sizeof *info);
	Source s;
	int r = open_source(imageFile, &s);
	if (!r) r = read_pixels(&s, &info->width, &info->height, NULL, 0, 0);
	if (!r) {
		info->hasExif = read_exif(&s, &info->exif);
		info->fileFormat = s.kind + (info->hasExif && s.kind != FORMAT_BMP ? 1 : 0);
	}
	close_source(&s);
	return r;
}

int AIP_ResizeImageFast(const uint16_t *imageFile, AIP_Image *outImage, AIP_Resize *resize)
{
	return resize_image(imageFile, outImage, resize, DEFAULT_QUALITY);
}

int AIP_ResizeImageFastWithQuality(const uint16_t *imageFile, AIP_Image *outImage, AIP_Resize *resize, uint32_t jpegQuality)
{
	if (jpegQuality > 100) return AIP_ERR_INVALID_PARAM;
	return resize_image(imageFile, outImage, resize, jpegQuality);
}

/* Rotation by quarter turns clockwise (low two bits), then a horizontal mirror (0x04). Trim and
 * resize are not supported: nothing asks for them. */
int AIP_EditImage(AIP_Image *inImage, AIP_Image *outImage, AIP_EditParam *editParam)
{
	if (!inImage || !outImage || !editParam) return AIP_ERR_NULL_PTR;
	if (!inImage->Buf || !outImage->Buf) return AIP_ERR_NULL_PTR;
	if (inImage->Type != IMAGE_TYPE_MEM || outImage->Type != IMAGE_TYPE_MEM || inImage->MemFormat != MEM_FORMAT_TD_24RGB_AL0) return AIP_ERR_FILE_SUPPORT;
	if (editParam->trim.width || editParam->trim.height || editParam->resize.width || editParam->resize.height
			|| editParam->rotation < 0 || editParam->rotation > 7) return AIP_ERR_INVALID_PARAM;
	uint32_t w = inImage->Width, h = inImage->Height, turns = editParam->rotation & 3;
	uint32_t ow = turns & 1 ? h : w, oh = turns & 1 ? w : h;
	if (inImage->Buf == outImage->Buf) return AIP_ERR_IMG_EDIT;
	for (uint32_t y = 0; y < oh; y++) {
		for (uint32_t x = 0; x < ow; x++) {
			uint32_t ux = editParam->rotation & 4 ? ow - 1 - x : x, sx, sy;
			switch (turns) {
			case 0: sx = ux; sy = y; break;
			case 1: sx = y; sy = h - 1 - ux; break;
			case 2: sx = w - 1 - ux; sy = h - 1 - y; break;
			default: sx = w - 1 - y; sy = ux; break;
			}
			memcpy(outImage->Buf + ((size_t)y * ow + x) * 3, inImage->Buf + ((size_t)sy * w + sx) * 3, 3);
		}
	}
	outImage->Width = ow;
	outImage->Height = oh;
	outImage->MemFormat = inImage->MemFormat;
	return AIP_NOERR;
}

/* Saves a buffer as JPEG; an Exif JPEG carries the given EXIF fields (GPS is not written). */
int AIP_SaveImage(AIP_Image *inImage, const uint16_t *imageFile, int32_t fileFormat, AIP_Exif *exif, AIP_Exif_GPS *gps)
{
	(void)gps;
	if (!inImage || !imageFile || !inImage->Buf) return AIP_ERR_NULL_PTR;
	if (inImage->Type != IMAGE_TYPE_MEM || inImage->MemFormat != MEM_FORMAT_TD_24RGB_AL0
			|| (fileFormat != FORMAT_JFIF && fileFormat != FORMAT_EXIFJPEG)) return AIP_ERR_FILE_SUPPORT;
	if (!inImage->Width || !inImage->Height) return AIP_ERR_INVALID_PARAM;
	Pixels px = { inImage->Width, inImage->Height, inImage->Buf };
	char *path = to_utf8(imageFile);
	int r = path ? write_jpeg(path, &px, DEFAULT_QUALITY, fileFormat == FORMAT_EXIFJPEG ? exif : NULL) : AIP_ERR_MEM_NEW;
	free(path);
	return r;
}
