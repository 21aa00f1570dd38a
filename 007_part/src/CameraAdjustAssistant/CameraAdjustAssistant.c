/* CameraAdjustAssistant: 相机调节辅助的图像算法
 * (清晰度, 灰度标准差, 24位转灰度, 灰度直方图及其差异度) */
#include <math.h>
#include <stdlib.h>
#include <string.h>

/* 清晰度: 图像经 nZoomOutDeg 次 2x2 平均缩小一半后, 梯度平方的均值; 越大越清晰 */
float getClarity(const unsigned char *puchGray, int nWidth, int nStride, int nHeight, int nZoomOutDeg)
{
    unsigned char *puchBuf = malloc((size_t)nWidth * nHeight);
    double dSum = 0;
    int x, y, d;
    if (puchBuf == NULL || nWidth < 2 || nHeight < 2)
    {
        free(puchBuf);
        return 0;
    }
    for (y = 0; y < nHeight; ++y)
    {
        memcpy(puchBuf + (size_t)y * nWidth, puchGray + (size_t)y * nStride, nWidth);
    }
    for (d = 0; d < nZoomOutDeg && nWidth >= 4 && nHeight >= 4; ++d)
    {
        int nW = nWidth / 2, nH = nHeight / 2;
        for (y = 0; y < nH; ++y)
        {
            const unsigned char *p0 = puchBuf + (size_t)2 * y * nWidth, *p1 = p0 + nWidth;
            for (x = 0; x < nW; ++x)
            {
                puchBuf[(size_t)y * nW + x] = (unsigned char)((p0[2 * x] + p0[2 * x + 1] + p1[2 * x] + p1[2 * x + 1] + 2) / 4);
            }
        }
        nWidth = nW;
        nHeight = nH;
    }
    for (y = 0; y < nHeight - 1; ++y)
    {
        const unsigned char *p = puchBuf + (size_t)y * nWidth;
        for (x = 0; x < nWidth - 1; ++x)
        {
            int nDx = p[x + 1] - p[x], nDy = p[x + nWidth] - p[x];
            dSum += nDx * nDx + nDy * nDy;
        }
    }
    free(puchBuf);
    return (float)(dSum / ((double)(nWidth - 1) * (nHeight - 1)));
}

/* 像素灰度的标准差 */
float countDeviation(const unsigned char *puchGray, int nWidth, int nStride, int nHeight)
{
    double dSum = 0, dSum2 = 0, dN = (double)nWidth * nHeight, dMean, dVariance;
    int x, y;
    if (dN <= 0)
    {
        return 0;
    }
    for (y = 0; y < nHeight; ++y)
    {
        const unsigned char *p = puchGray + (size_t)y * nStride;
        for (x = 0; x < nWidth; ++x)
        {
            dSum += p[x];
            dSum2 += (double)p[x] * p[x];
        }
    }
    dMean = dSum / dN;
    dVariance = dSum2 / dN - dMean * dMean;
    return (float)sqrt(dVariance > 0 ? dVariance : 0);
}

/* 24位 B,G,R (行按4字节对齐) -> 8位亮度 (BT.601) */
void DIB2Gray(const unsigned char *puchDIB, int nWidth, int nHeight, unsigned char *puchGray, int nStrideGray)
{
    int nStrideDIB = (nWidth * 3 + 3) & ~3;
    int x, y;
    for (y = 0; y < nHeight; ++y)
    {
        const unsigned char *s = puchDIB + (size_t)y * nStrideDIB;
        unsigned char *g = puchGray + (size_t)y * nStrideGray;
        for (x = 0; x < nWidth; ++x, s += 3)
        {
            g[x] = (unsigned char)((114 * s[0] + 587 * s[1] + 299 * s[2] + 500) / 1000);
        }
    }
}

/* 灰度直方图, 最高的一格为 1 */
void countHistogram(const unsigned char *puchGray, int nWidth, int nStride, int nHeight, float *pfHistogram)
{
    unsigned int anCount[256] = {0};
    unsigned int nMax = 0;
    int x, y, i;
    for (y = 0; y < nHeight; ++y)
    {
        const unsigned char *p = puchGray + (size_t)y * nStride;
        for (x = 0; x < nWidth; ++x)
        {
            ++anCount[p[x]];
        }
    }
    for (i = 0; i < 256; ++i)
    {
        if (anCount[i] > nMax)
        {
            nMax = anCount[i];
        }
    }
    for (i = 0; i < 256; ++i)
    {
        pfHistogram[i] = nMax > 0 ? (float)anCount[i] / nMax : 0;
    }
}

/* 两个直方图的差异度: 归一化后 L1 距离的一半, 0(相同)~100 */
float compareHistogram(const float *pfHistogram1, const float *pfHistogram2)
{
    double dSum1 = 0, dSum2 = 0, dDiff = 0;
    int i;
    for (i = 0; i < 256; ++i)
    {
        dSum1 += pfHistogram1[i];
        dSum2 += pfHistogram2[i];
    }
    if (dSum1 <= 0 || dSum2 <= 0)
    {
        return (dSum1 <= 0 && dSum2 <= 0) ? 0 : 100;
    }
    for (i = 0; i < 256; ++i)
    {
        dDiff += fabs(pfHistogram1[i] / dSum1 - pfHistogram2[i] / dSum2);
    }
    return (float)(50 * dDiff);
}
