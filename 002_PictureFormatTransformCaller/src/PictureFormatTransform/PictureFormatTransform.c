/* PictureFormatTransform: 像素格式转换 (PictureFormatTransformCaller 的原生库)
 * DIB = 24 位 B,G,R，行按 4 字节对齐；Gray8 行宽 W，Gray8Aligned 行按 4 字节对齐；Gray16 为小端 16 位。
 * C# 中 [MarshalAs(UnmanagedType.I1)] bool 参数对应 unsigned char。YUV 用 BT.601 全范围。 */
#include <math.h>
#include <string.h>

typedef unsigned char uchar;
typedef unsigned short ushort;

#define DIB_STRIDE(w) ((((w) * 3) + 3) & ~3)
#define GRAY_STRIDE(b, w) ((b) ? (((w) + 3) & ~3) : (w))

static uchar clamp8(double d)
{
    return d <= 0 ? 0 : d >= 255 ? 255 : (uchar)(d + 0.5);
}

static uchar luma(int r, int g, int b)
{
    return clamp8(0.299 * r + 0.587 * g + 0.114 * b);
}

static void yuv_to_bgr(int y, int u, int v, uchar *p)
{
    p[0] = clamp8(y + 1.772 * (u - 128));
    p[1] = clamp8(y - 0.344136 * (u - 128) - 0.714136 * (v - 128));
    p[2] = clamp8(y + 1.402 * (v - 128));
}

/* YUV422 打包：每 2 像素 4 字节，表中为 Y0、U、Y1、V 的字节位置，顺序 YUYV、YVYU、VYUY、UYVY */
static const int s_anYUV422[4][4] = { { 0, 1, 2, 3 }, { 0, 3, 2, 1 }, { 1, 2, 3, 0 }, { 1, 0, 3, 2 } };

void YUV422Packed_To_DIB(int nType, uchar *puchYUV, uchar *puchDIB, int nWidth, int nHeight)
{
    const int *pnPos = s_anYUV422[nType & 3];
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            uchar *pPair = puchYUV + (size_t)y * nWidth * 2 + (x & ~1) * 2;
            yuv_to_bgr(pPair[pnPos[(x & 1) * 2]], pPair[pnPos[1]], pPair[pnPos[3]], puchDIB + (size_t)y * DIB_STRIDE(nWidth) + x * 3);
        }
    }
}

void YUV422Packed_To_Gray8(uchar bGrayAligned, int nType, uchar *puchYUV, uchar *puchGray, int nWidth, int nHeight)
{
    const int *pnPos = s_anYUV422[nType & 3];
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            puchGray[(size_t)y * GRAY_STRIDE(bGrayAligned, nWidth) + x] = puchYUV[(size_t)y * nWidth * 2 + (x & ~1) * 2 + pnPos[(x & 1) * 2]];
        }
    }
}

/* YUV420 半平面：Y 平面之后为交错的 UV (NV12) 或 VU (NV21) 平面 */
void YUV420SP_To_DIB(int nType, uchar *puchYUV, uchar *puchDIB, int nWidth, int nHeight)
{
    uchar *puchUV = puchYUV + (size_t)nWidth * nHeight;
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            uchar *pC = puchUV + (size_t)(y / 2) * nWidth + (x & ~1);
            yuv_to_bgr(puchYUV[(size_t)y * nWidth + x], pC[nType ? 1 : 0], pC[nType ? 0 : 1], puchDIB + (size_t)y * DIB_STRIDE(nWidth) + x * 3);
        }
    }
}

void YUV420SP_To_Gray8(uchar bGrayAligned, int nType, uchar *puchYUV, uchar *puchGray, int nWidth, int nHeight)
{
    (void)nType;
    for (int y = 0; y < nHeight; y++)
    {
        memcpy(puchGray + (size_t)y * GRAY_STRIDE(bGrayAligned, nWidth), puchYUV + (size_t)y * nWidth, nWidth);
    }
}

void DIB_To_Gray8(uchar bGrayAligned, uchar *puchDIB, uchar *puchGray, int nWidth, int nHeight)
{
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            uchar *p = puchDIB + (size_t)y * DIB_STRIDE(nWidth) + x * 3;
            puchGray[(size_t)y * GRAY_STRIDE(bGrayAligned, nWidth) + x] = luma(p[2], p[1], p[0]);
        }
    }
}

void Gray8_To_DIB(uchar bGrayAligned, uchar *puchGray, uchar *puchDIB, int nWidth, int nHeight)
{
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            memset(puchDIB + (size_t)y * DIB_STRIDE(nWidth) + x * 3, puchGray[(size_t)y * GRAY_STRIDE(bGrayAligned, nWidth) + x], 3);
        }
    }
}

static void copy_rows(uchar *pDst, int nDstStride, const uchar *pSrc, int nSrcStride, int nWidth, int nHeight)
{
    for (int y = 0; y < nHeight; y++)
    {
        memcpy(pDst + (size_t)y * nDstStride, pSrc + (size_t)y * nSrcStride, nWidth);
    }
}

void Gray8_To_Gray8Aligned(uchar *puchGray, uchar *puchGrayAligned, int nWidth, int nHeight)
{
    copy_rows(puchGrayAligned, GRAY_STRIDE(1, nWidth), puchGray, nWidth, nWidth, nHeight);
}

void Gray8Aligned_To_Gray8(uchar *puchGrayAligned, uchar *puchGray, int nWidth, int nHeight)
{
    copy_rows(puchGray, nWidth, puchGrayAligned, GRAY_STRIDE(1, nWidth), nWidth, nHeight);
}

void Exg_RB(uchar *puchDIB, int nWidth, int nHeight)
{
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            uchar *p = puchDIB + (size_t)y * DIB_STRIDE(nWidth) + x * 3, t = p[0];
            p[0] = p[2];
            p[2] = t;
        }
    }
}

/* 双线性去马赛克：边界处镜像取邻点（保持奇偶），得到 (x,y) 的 R,G,B */
static int raw_pixel(const uchar *pRaw, int nStride, int nWidth, int nHeight, int x, int y)
{
    x = x < 0 ? -x : x >= nWidth ? 2 * nWidth - 2 - x : x;
    y = y < 0 ? -y : y >= nHeight ? 2 * nHeight - 2 - y : y;
    return pRaw[(size_t)y * nStride + x];
}

static void demosaic(int nType, const uchar *pRaw, int nStride, int nWidth, int nHeight, int x, int y, int *pnRGB)
{
    /* R 所在的 2x2 位置，顺序 BGGR、RGGB、GRBG、GBRG */
    static const int anRX[4] = { 1, 0, 1, 0 }, anRY[4] = { 1, 0, 0, 1 };
    int nRX = anRX[nType & 3], nRY = anRY[nType & 3];
#define P(dx, dy) raw_pixel(pRaw, nStride, nWidth, nHeight, x + (dx), y + (dy))
    int nC = P(0, 0);
    int nCross = (P(-1, 0) + P(1, 0) + P(0, -1) + P(0, 1) + 2) / 4;
    int nDiag = (P(-1, -1) + P(1, -1) + P(-1, 1) + P(1, 1) + 2) / 4;
    int nH = (P(-1, 0) + P(1, 0) + 1) / 2, nV = (P(0, -1) + P(0, 1) + 1) / 2;
#undef P
    int bRRow = (y & 1) == nRY, bRCol = (x & 1) == nRX;
    if (bRRow && bRCol)
    {
        pnRGB[0] = nC; pnRGB[1] = nCross; pnRGB[2] = nDiag;
    }
    else if (!bRRow && !bRCol)
    {
        pnRGB[0] = nDiag; pnRGB[1] = nCross; pnRGB[2] = nC;
    }
    else
    {
        pnRGB[0] = bRRow ? nH : nV; pnRGB[1] = nC; pnRGB[2] = bRRow ? nV : nH;
    }
}

/* 伽马表：out = 255*(v/255)^(1/γ)，γ<=0 视为 1 */
static void gamma_lut(uchar *puchLut, float fGamma)
{
    double dInv = fGamma > 0 ? 1.0 / fGamma : 1.0;
    for (int i = 0; i < 256; i++)
    {
        puchLut[i] = clamp8(255.0 * pow(i / 255.0, dInv));
    }
}

void BayerToGray(int nType, uchar *puchRAW, int nBytesPerLine, uchar *puchGray, int nBytesPerLineGray, int nWidth, int nHeight, float fGamma)
{
    uchar auchLut[256];
    int anRGB[3];
    gamma_lut(auchLut, fGamma);
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            demosaic(nType, puchRAW, nBytesPerLine, nWidth, nHeight, x, y, anRGB);
            puchGray[(size_t)y * nBytesPerLineGray + x] = auchLut[luma(anRGB[0], anRGB[1], anRGB[2])];
        }
    }
}

void BayerToColor24(int nType, uchar bRGB, uchar *puchRAW, int nBytesPerLine, uchar *puchDIB, int nBytesPerLineDIB,
    int nWidth, int nHeight, float fGammaR, float fGammaG, float fGammaB, float fWBR, float fWBG, float fWBB)
{
    uchar auchLut[3][256];
    float afWB[3] = { fWBR, fWBG, fWBB };
    int anRGB[3];
    gamma_lut(auchLut[0], fGammaR);
    gamma_lut(auchLut[1], fGammaG);
    gamma_lut(auchLut[2], fGammaB);
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            uchar *p = puchDIB + (size_t)y * nBytesPerLineDIB + x * 3;
            demosaic(nType, puchRAW, nBytesPerLine, nWidth, nHeight, x, y, anRGB);
            for (int c = 0; c < 3; c++)
            {
                p[bRGB ? c : 2 - c] = auchLut[c][clamp8(anRGB[c] * afWB[c])];
            }
        }
    }
}

/* 原地镜像：bFlipH 左右，bFlipV 上下；nBpp 为每像素字节数 */
static void flip(uchar *pBuf, int nWidth, int nStride, int nHeight, int nBpp, uchar bFlipH, uchar bFlipV)
{
    uchar auchTmp[4];
    for (int y = 0; bFlipH && y < nHeight; y++)
    {
        uchar *pRow = pBuf + (size_t)y * nStride;
        for (int x = 0; x < nWidth / 2; x++)
        {
            uchar *pL = pRow + x * nBpp, *pR = pRow + (nWidth - 1 - x) * nBpp;
            memcpy(auchTmp, pL, nBpp);
            memcpy(pL, pR, nBpp);
            memcpy(pR, auchTmp, nBpp);
        }
    }
    for (int y = 0; bFlipV && y < nHeight / 2; y++)
    {
        uchar *pT = pBuf + (size_t)y * nStride, *pB = pBuf + (size_t)(nHeight - 1 - y) * nStride;
        for (int i = 0; i < nWidth * nBpp; i++)
        {
            uchar t = pT[i];
            pT[i] = pB[i];
            pB[i] = t;
        }
    }
}

void FlipGray8(uchar *puchGray, int nWidth, int nStride, int nHeight, uchar bFlipH, uchar bFlipV)
{
    flip(puchGray, nWidth, nStride, nHeight, 1, bFlipH, bFlipV);
}

void FlipGray16(uchar *puchGray, int nWidth, int nStride, int nHeight, uchar bFlipH, uchar bFlipV)
{
    flip(puchGray, nWidth, nStride, nHeight, 2, bFlipH, bFlipV);
}

void FlipDIB(uchar *puchDIB, int nWidth, int nStride, int nHeight, uchar bFlipH, uchar bFlipV)
{
    flip(puchDIB, nWidth, nStride, nHeight, 3, bFlipH, bFlipV);
}

/* Gray16 取高 8 位：nShift = 有效位数 - 8 */
static void gray16_to_gray8(const uchar *pSrc, uchar *pDst, int nSrcStride, int nDstStride, int nWidth, int nHeight, int nShift)
{
    for (int y = 0; y < nHeight; y++)
    {
        const uchar *pS = pSrc + (size_t)y * nSrcStride;
        for (int x = 0; x < nWidth; x++)
        {
            int v = (pS[x * 2] | (pS[x * 2 + 1] << 8)) >> nShift;
            pDst[(size_t)y * nDstStride + x] = v > 255 ? 255 : (uchar)v;
        }
    }
}

void Gray10_To_Gray8(uchar *puchGray16, uchar *puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight)
{
    gray16_to_gray8(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight, 2);
}

void Gray12_To_Gray8(uchar *puchGray16, uchar *puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight)
{
    gray16_to_gray8(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight, 4);
}

void Gray16_To_Gray8(uchar *puchGray16, uchar *puchGray8, int nBytesPerLineGray16, int nBytesPerLineGray8, int nWidth, int nHeight)
{
    gray16_to_gray8(puchGray16, puchGray8, nBytesPerLineGray16, nBytesPerLineGray8, nWidth, nHeight, 8);
}

/* 原地左移到 16 位 */
static void shift_to_gray16(uchar *pBuf, int nStride, int nWidth, int nHeight, int nShift)
{
    for (int y = 0; y < nHeight; y++)
    {
        uchar *p = pBuf + (size_t)y * nStride;
        for (int x = 0; x < nWidth; x++)
        {
            int v = (p[x * 2] | (p[x * 2 + 1] << 8)) << nShift;
            p[x * 2] = (uchar)v;
            p[x * 2 + 1] = (uchar)(v >> 8);
        }
    }
}

void Gray10_To_Gray16(uchar *puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight)
{
    shift_to_gray16(puchGray16, nBytesPerLineGray16, nWidth, nHeight, 6);
}

void Gray12_To_Gray16(uchar *puchGray16, int nBytesPerLineGray16, int nWidth, int nHeight)
{
    shift_to_gray16(puchGray16, nBytesPerLineGray16, nWidth, nHeight, 4);
}

/* nBGR：0=R，1=G，2=B；DIB 字节顺序为 B,G,R */
void getChannel(uchar *puchDIB, uchar *puchChannelGray, int nWidth, int nHeight, int nStrideDIB, int nStrideGray, int nBGR)
{
    for (int y = 0; y < nHeight; y++)
    {
        for (int x = 0; x < nWidth; x++)
        {
            puchChannelGray[(size_t)y * nStrideGray + x] = puchDIB[(size_t)y * nStrideDIB + x * 3 + 2 - nBGR];
        }
    }
}
