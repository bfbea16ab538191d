/*
 * Stand-in for the bit-image library BitImage.dll that the printer service object (004, CBitImage.cs)
 * imports for PrintBitmap, PrintMemoryBitmap and SetBitmap. Built as libBitImage.so and mapped for
 * Mono by a <dllmap> in DorteTorPointOfServicePosPrinter.dll.config.
 *
 * DIB_LoadFile reads an uncompressed BMP (1, 4, 8, 24 or 32 bits), scales it to lWidth dots (0 keeps
 * its width; the height keeps the aspect) and stores a handle at the start of the caller's buffer
 * (and the red plane's handle, or NULL, in the second buffer). ConvertDLLBitimage turns the handle
 * into the 1-bit raster the token builders send with GS v 0 / GS 8 L (rows of (Widths+7)/8 bytes,
 * most significant bit leftmost, 1 = dot printed) in a DLLBITIMAGE:
 * Widths, Heights, lDataLen, lOffset (int each), then pData, pData2Color.
 * lOffset carries the alignment as RJDevices.cs reads it through POSAC1: BLP_LEFT (-1) selects
 * ESC a 2 (right), BLP_CENTER (-2) ESC a 1 (centre), any other value ESC a 0 (left), and a
 * positive value is a dot offset (ESC \).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    int w, h;
    unsigned char px[];                 /* one byte a dot, 1 = ink */
} DIB;

typedef struct {
    int Widths, Heights, lDataLen, lOffset;
    unsigned char *pData, *pData2Color;
} DLLBITIMAGE;

#define POSAC1_BLP_LEFT (-1)            /* prints right-justified (ESC a 2) */
#define POSAC1_BLP_CENTER (-2)          /* ESC a 1 */
#define ALIGN_LEFT (-1)                 /* PrinterBitmapLeft/Center/Right as the SO passes them */
#define ALIGN_CENTER (-2)
#define ALIGN_RIGHT (-3)

static uint32_t le(const unsigned char *p, int n)
{
    uint32_t v = 0;
    while (n--) v = (v << 8) | p[n];
    return v;
}

/* The file name arrives as UTF-16 (LPWStr); backslashes become slashes as MONO_IOMAP does. */
static void to_utf8(const uint16_t *s, char *out, size_t max)
{
    size_t n = 0;
    for (; *s && n + 4 < max; s++) {
        uint16_t c = *s == '\\' ? '/' : *s;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
}

/* Returns 0, 1 (no file) or 2 (not a BMP this library reads). */
int DIB_LoadFile(void *hDib, const uint16_t *lpszDibFile, int lWidth, int bRecLetterQuality,
                 int bCapRec2Color, void *argphDib2Clr, int IsColum, int64_t *pRealWidth)
{
    char name[4096];
    unsigned char *f;
    long size;
    FILE *fp;
    int ret = 2;

    *(void **)hDib = NULL;
    *(void **)argphDib2Clr = NULL;
    *pRealWidth = 0;
    to_utf8(lpszDibFile, name, sizeof name);
    if ((fp = fopen(name, "rb")) == NULL) return 1;
    fseek(fp, 0, SEEK_END);
    size = ftell(fp);
    rewind(fp);
    f = malloc(size > 54 ? size : 54);
    if (fread(f, 1, size, fp) == (size_t)size && size >= 54 && f[0] == 'B' && f[1] == 'M') {
        uint32_t off = le(f + 10, 4), hsize = le(f + 14, 4), comp = le(f + 30, 4), colors = le(f + 46, 4);
        int w = (int32_t)le(f + 18, 4), h = (int32_t)le(f + 22, 4), bpp = le(f + 28, 2);
        int topdown = h < 0, stride, x, y, dw, dh;
        if (topdown) h = -h;
        stride = ((w * bpp + 31) / 32) * 4;
        if (hsize >= 40 && w > 0 && h > 0 && (comp == 0 || (comp == 3 && bpp == 32)) &&
            (bpp == 1 || bpp == 4 || bpp == 8 || bpp == 24 || bpp == 32) &&
            off + (uint64_t)stride * h <= (uint64_t)size) {
            const unsigned char *pal = f + 14 + hsize;
            DIB *black, *red = NULL;
            dw = lWidth > 0 ? lWidth : w;
            dh = (int)((int64_t)h * dw / w);
            if (dh < 1) dh = 1;
            black = calloc(1, sizeof(DIB) + (size_t)dw * dh);
            black->w = dw; black->h = dh;
            if (bCapRec2Color) {
                red = calloc(1, sizeof(DIB) + (size_t)dw * dh);
                red->w = dw; red->h = dh;
            }
            for (y = 0; y < dh; y++) {
                int sy = (int)((int64_t)y * h / dh);
                const unsigned char *row = f + off + (size_t)stride * (topdown ? sy : h - 1 - sy);
                for (x = 0; x < dw; x++) {
                    int sx = (int)((int64_t)x * w / dw), b, g, r, a = 255, lum;
                    if (bpp <= 8) {
                        int idx = (row[sx * bpp / 8] >> (8 - bpp - (sx * bpp) % 8)) & ((1 << bpp) - 1);
                        const unsigned char *c = pal + 4 * idx;
                        if (colors && (uint32_t)idx >= colors) c = pal;
                        b = c[0]; g = c[1]; r = c[2];
                    } else {
                        const unsigned char *c = row + sx * (bpp / 8);
                        b = c[0]; g = c[1]; r = c[2];
                        if (bpp == 32 && comp == 3) a = c[3];
                    }
                    lum = (r * 30 + g * 59 + b * 11) / 100;
                    if (a < 128) continue;                      /* transparent: paper */
                    if (red && r >= 128 && g < 128 && b < 128) red->px[y * dw + x] = 1;
                    else if (lum < 128) black->px[y * dw + x] = 1;
                }
            }
            *(void **)hDib = black;
            *(void **)argphDib2Clr = red;
            *pRealWidth = dw;
            ret = 0;
        }
    }
    free(f);
    fclose(fp);
    return ret;
}

void DIB_Delete(void *phDib)
{
    free(phDib);
}

void DeleteDLLBitimage(void *pData)
{
    DLLBITIMAGE *p = pData;
    if (p == NULL) return;
    free(p->pData);
    free(p->pData2Color);
    free(p);
}

static unsigned char *raster(const DIB *d, int fRotate)
{
    int rb = (d->w + 7) / 8, x, y;
    unsigned char *p = calloc((size_t)rb * d->h, 1);
    for (y = 0; y < d->h; y++)
        for (x = 0; x < d->w; x++) {
            int sx = fRotate ? d->w - 1 - x : x, sy = fRotate ? d->h - 1 - y : y;
            if (d->px[sy * d->w + sx]) p[y * rb + x / 8] |= 0x80 >> (x % 8);
        }
    return p;
}

/* ErrorCode 1: the image (with its offset) does not fit the printable width; 2: no image. */
void *ConvertDLLBitimage_PrintBitMap(void *hDib, void *hDib2Color, int localAlign, int DeviceWidth, int RealWidth,
                                     int fRotate, int fTurnPrint, int fPageMode, int fRecLetterQuality,
                                     int f2Color, int *ErrorCode)
{
    const DIB *d = hDib;
    DLLBITIMAGE *p;
    int limit = fTurnPrint ? (f2Color ? 831 : 1662) : DeviceWidth;

    *ErrorCode = 2;
    if (d == NULL) return NULL;
    if ((int64_t)(d->w + (localAlign > 0 ? localAlign : 0)) * (fRecLetterQuality ? 1 : 2) > limit) {
        *ErrorCode = 1;
        return NULL;
    }
    p = calloc(1, sizeof *p);
    p->Widths = d->w;
    p->Heights = d->h;
    p->lDataLen = (d->w + 7) / 8 * d->h;
    p->lOffset = localAlign == ALIGN_RIGHT ? POSAC1_BLP_LEFT : localAlign == ALIGN_CENTER ? POSAC1_BLP_CENTER
               : localAlign == ALIGN_LEFT ? 0 : localAlign;
    p->pData = raster(d, fRotate);
    if (f2Color && hDib2Color != NULL) p->pData2Color = raster(hDib2Color, fRotate);
    *ErrorCode = 0;
    return p;
}

void *ConvertDLLBitimage(void *hDib, void *hDib2Color, int localAlign, int DeviceWidth, int RealWidth,
                         int fRotate, int fTurnPrint, int fPageMode, int fRecLetterQuality, int fSetBitmap,
                         int f2Color, int *ErrorCode)
{
    return ConvertDLLBitimage_PrintBitMap(hDib, hDib2Color, localAlign, DeviceWidth, RealWidth, fRotate,
                                          fTurnPrint, fPageMode, fRecLetterQuality, f2Color, ErrorCode);
}
