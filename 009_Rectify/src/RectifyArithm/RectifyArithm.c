/*
 * RectifyArithm: 畸变校正算法库 (RectifyArithmCLI.cs 通过 DllImport("RectifyArithm.dll") 调用).
 *
 * 图像缓存: 首行在前. "Gray" 每行 W 字节; "GrayAligned" 及 Bitmap 8 位数据每行补齐到 4 的倍数;
 * DIB 24 位每像素 B,G,R, 每行补齐到 4 的倍数.
 *
 * 校正矩阵: 每个输出像素两个 float (源图 x, 源图 y), 共 W*H 个, 首行在前.
 *
 * 校正字符串 (countRectifyMatrix, 已去掉 <GridSize>/<CenOff>): "(X,Y),(x,y);(X,Y),(x,y);..."
 * (X,Y) 为小点在校正后图像中的理想位置 (加上偏移 fOffX,fOffY 即输出像素坐标), (x,y) 为其在原图中的位置.
 *
 * QR点标定字符串 (getCalibrationStringOfQRDot 写出, 本库自定格式, 数字用 '.' 小数点):
 *   <Resolution>r</Resolution><ViewRange>top,btm,left,right</ViewRange><Points>X,Y,x,y;X,Y,x,y;...</Points>
 *   r: 分辨率 (像素/mm);
 *   ViewRange: 原图四角对应的标定板物理范围 (mm, y 向上, top > btm);
 *   Points: 每个小点的标定板坐标 (X,Y) (mm, x 向右, y 向上, 原点为最靠近图像中心的小点) 及图像坐标 (x,y) (像素).
 *   缺少 <Resolution> 时由相邻小点的像素距离与物理距离之比估计.
 */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char s_szLastError[256] = "";

static void setError(const char *szMsg)
{
    strncpy(s_szLastError, szMsg, sizeof(s_szLastError) - 1);
}

const char *getLastError(void)
{
    return s_szLastError;
}

/* 高斯消元解 n 元线性方程组 A x = b (A 按行存放, 会被改写), 奇异时返回 0 */
static int solve(double *A, double *b, int n)
{
    for (int c = 0; c < n; c++)
    {
        int p = c;
        for (int r = c + 1; r < n; r++)
            if (fabs(A[r * n + c]) > fabs(A[p * n + c]))
                p = r;
        if (fabs(A[p * n + c]) < 1e-12)
            return 0;
        for (int k = 0; k < n; k++)
        {
            double t = A[c * n + k]; A[c * n + k] = A[p * n + k]; A[p * n + k] = t;
        }
        double t = b[c]; b[c] = b[p]; b[p] = t;
        for (int r = 0; r < n; r++)
        {
            if (r == c)
                continue;
            double f = A[r * n + c] / A[c * n + c];
            for (int k = c; k < n; k++)
                A[r * n + k] -= f * A[c * n + k];
            b[r] -= f * b[c];
        }
    }
    for (int c = 0; c < n; c++)
        b[c] /= A[c * n + c];
    return 1;
}

/* ---------------- 映射拟合: 理想点 (X,Y) -> 实测点 (x,y) ---------------- */

typedef struct
{
    int nType;              /* 3: 三次多项式, 1: 单应 */
    double dCx, dCy, dS;    /* 理想点归一化 */
    double dQx, dQy, dQs;   /* 实测点归一化 */
    double adX[10], adY[10];
    double adH[9];
} Mapping;

static void monomials(double u, double v, double *m)
{
    m[0] = 1; m[1] = u; m[2] = v; m[3] = u * u; m[4] = u * v; m[5] = v * v;
    m[6] = u * u * u; m[7] = u * u * v; m[8] = u * v * v; m[9] = v * v * v;
}

static void normalizer(const double *pd, int n, double *pdCx, double *pdCy, double *pdS)
{
    double sx = 0, sy = 0, sd = 0;
    for (int i = 0; i < n; i++)
    {
        sx += pd[2 * i];
        sy += pd[2 * i + 1];
    }
    *pdCx = sx / n;
    *pdCy = sy / n;
    for (int i = 0; i < n; i++)
        sd += hypot(pd[2 * i] - *pdCx, pd[2 * i + 1] - *pdCy);
    *pdS = sd > 0 ? sd / n : 1;
}

/* 最小二乘单应 adH (3x3, adH[8]=1): 把 pdFrom 的点映射到 pdTo 的点 (两者均已归一化) */
static int fitHomography(const double *pdFrom, const double *pdTo, int n, double *adH)
{
    double A[64] = { 0 }, b[8] = { 0 };
    for (int i = 0; i < n; i++)
    {
        double u = pdFrom[2 * i], v = pdFrom[2 * i + 1], x = pdTo[2 * i], y = pdTo[2 * i + 1];
        double r1[8] = { u, v, 1, 0, 0, 0, -x * u, -x * v };
        double r2[8] = { 0, 0, 0, u, v, 1, -y * u, -y * v };
        for (int j = 0; j < 8; j++)
        {
            for (int k = 0; k < 8; k++)
                A[j * 8 + k] += r1[j] * r1[k] + r2[j] * r2[k];
            b[j] += r1[j] * x + r2[j] * y;
        }
    }
    if (!solve(A, b, 8))
        return 0;
    memcpy(adH, b, sizeof(b));
    adH[8] = 1;
    return 1;
}

static void applyHomography(const double *adH, double u, double v, double *px, double *py)
{
    double w = adH[6] * u + adH[7] * v + adH[8];
    if (fabs(w) < 1e-12)
        w = 1e-12;
    *px = (adH[0] * u + adH[1] * v + adH[2]) / w;
    *py = (adH[3] * u + adH[4] * v + adH[5]) / w;
}

/* 最小二乘拟合 pdIdeal -> pdSeen (n 对坐标): bPoly 且点数 >=16 用三次多项式, 否则 (或多项式奇异) 用单应 */
static int fitMapping(const double *pdIdeal, const double *pdSeen, int n, int bPoly, Mapping *pm)
{
    if (n < 4)
    {
        setError("too few points");
        return 0;
    }
    double *pdU = malloc(sizeof(double) * 4 * n), *pdQ = pdU + 2 * n;
    normalizer(pdIdeal, n, &pm->dCx, &pm->dCy, &pm->dS);
    normalizer(pdSeen, n, &pm->dQx, &pm->dQy, &pm->dQs);
    for (int i = 0; i < n; i++)
    {
        pdU[2 * i] = (pdIdeal[2 * i] - pm->dCx) / pm->dS;
        pdU[2 * i + 1] = (pdIdeal[2 * i + 1] - pm->dCy) / pm->dS;
        pdQ[2 * i] = (pdSeen[2 * i] - pm->dQx) / pm->dQs;
        pdQ[2 * i + 1] = (pdSeen[2 * i + 1] - pm->dQy) / pm->dQs;
    }
    int bOK = 0;
    if (bPoly && n >= 16)
    {
        double A[100] = { 0 }, A2[100], bx[10] = { 0 }, by[10] = { 0 }, m[10];
        for (int i = 0; i < n; i++)
        {
            monomials(pdU[2 * i], pdU[2 * i + 1], m);
            for (int j = 0; j < 10; j++)
            {
                for (int k = 0; k < 10; k++)
                    A[j * 10 + k] += m[j] * m[k];
                bx[j] += m[j] * pdQ[2 * i];
                by[j] += m[j] * pdQ[2 * i + 1];
            }
        }
        memcpy(A2, A, sizeof(A));
        if (solve(A, bx, 10) && solve(A2, by, 10))
        {
            memcpy(pm->adX, bx, sizeof(bx));
            memcpy(pm->adY, by, sizeof(by));
            pm->nType = 3;
            bOK = 1;
        }
    }
    if (!bOK && fitHomography(pdU, pdQ, n, pm->adH))
    {
        pm->nType = 1;
        bOK = 1;
    }
    free(pdU);
    if (!bOK)
        setError("points are degenerate (collinear)");
    return bOK;
}

static void applyMapping(const Mapping *pm, double X, double Y, double *px, double *py)
{
    double u = (X - pm->dCx) / pm->dS, v = (Y - pm->dCy) / pm->dS, x = 0, y = 0;
    if (pm->nType == 3)
    {
        double m[10];
        monomials(u, v, m);
        for (int j = 0; j < 10; j++)
        {
            x += pm->adX[j] * m[j];
            y += pm->adY[j] * m[j];
        }
    }
    else
        applyHomography(pm->adH, u, v, &x, &y);
    *px = x * pm->dQs + pm->dQx;
    *py = y * pm->dQs + pm->dQy;
}

/* ---------------- 校正矩阵与按矩阵校正 ---------------- */

unsigned char countRectifyMatrix(const char *pchFormatedString, float *pfMatrix2f, int nWidth, int nHeight, int *pnGridSize, float fOffX, float fOffY)
{
    int nCap = 256, n = 0;
    double *pdIdeal = malloc(sizeof(double) * 2 * nCap), *pdSeen = malloc(sizeof(double) * 2 * nCap);
    const char *p = pchFormatedString ? pchFormatedString : "";
    int bOK = 1;
    while (1)
    {
        while (*p == ';' || *p == ' ' || *p == '\t' || *p == '\r' || *p == '\n')
            p++;
        if (*p == 0)
            break;
        double X, Y, x, y;
        int nUsed = 0;
        if (sscanf(p, " ( %lf , %lf ) , ( %lf , %lf )%n", &X, &Y, &x, &y, &nUsed) != 4 || nUsed == 0)
        {
            setError("cannot read rectify string");
            bOK = 0;
            break;
        }
        p += nUsed;
        if (n == nCap)
        {
            nCap *= 2;
            pdIdeal = realloc(pdIdeal, sizeof(double) * 2 * nCap);
            pdSeen = realloc(pdSeen, sizeof(double) * 2 * nCap);
        }
        pdIdeal[2 * n] = X + fOffX;
        pdIdeal[2 * n + 1] = Y + fOffY;
        pdSeen[2 * n] = x;
        pdSeen[2 * n + 1] = y;
        n++;
    }
    Mapping mp;
    if (bOK)
        bOK = fitMapping(pdIdeal, pdSeen, n, 1, &mp);
    if (bOK)
    {
        for (int r = 0; r < nHeight; r++)
        {
            for (int c = 0; c < nWidth; c++)
            {
                double x, y;
                applyMapping(&mp, c, r, &x, &y);
                pfMatrix2f[2 * ((size_t)r * nWidth + c)] = (float)x;
                pfMatrix2f[2 * ((size_t)r * nWidth + c) + 1] = (float)y;
            }
        }
    }
    free(pdIdeal);
    free(pdSeen);
    return bOK;
}

/* 双线性取样位置: 源图外 (超出像素边缘半个像素) 返回 0 */
static int samplePos(float fx, float fy, int nWidth, int nHeight, int *px0, int *py0, int *px1, int *py1, float *pfu, float *pfv)
{
    if (!(fx >= -0.5f && fy >= -0.5f && fx <= nWidth - 0.5f && fy <= nHeight - 0.5f))
        return 0;
    fx = fx < 0 ? 0 : (fx > nWidth - 1 ? nWidth - 1 : fx);
    fy = fy < 0 ? 0 : (fy > nHeight - 1 ? nHeight - 1 : fy);
    *px0 = (int)fx;
    *py0 = (int)fy;
    *px1 = *px0 + 1 < nWidth ? *px0 + 1 : *px0;
    *py1 = *py0 + 1 < nHeight ? *py0 + 1 : *py0;
    *pfu = fx - *px0;
    *pfv = fy - *py0;
    return 1;
}

/* 按矩阵校正: nChannels 每像素字节数, nStride 每行字节数 */
static void correctFromMtx(const unsigned char *puchSrc, unsigned char *puchDst, const float *pfMtx, int nWidth, int nHeight, int nChannels, int nStride)
{
    for (int r = 0; r < nHeight; r++)
    {
        for (int c = 0; c < nWidth; c++)
        {
            const float *pf = pfMtx + 2 * ((size_t)r * nWidth + c);
            unsigned char *puchOut = puchDst + (size_t)r * nStride + c * nChannels;
            int x0, y0, x1, y1;
            float u, v;
            if (!samplePos(pf[0], pf[1], nWidth, nHeight, &x0, &y0, &x1, &y1, &u, &v))
            {
                memset(puchOut, 0, nChannels);
                continue;
            }
            for (int k = 0; k < nChannels; k++)
            {
                float f = (1 - v) * ((1 - u) * puchSrc[(size_t)y0 * nStride + x0 * nChannels + k] + u * puchSrc[(size_t)y0 * nStride + x1 * nChannels + k])
                    + v * ((1 - u) * puchSrc[(size_t)y1 * nStride + x0 * nChannels + k] + u * puchSrc[(size_t)y1 * nStride + x1 * nChannels + k]);
                puchOut[k] = (unsigned char)(f + 0.5f);
            }
        }
    }
}

void correctFromMtxGray8(const unsigned char *puchGray, unsigned char *puchDstGray, const float *pfCorrectMatrix, int nWidth, int nHeight, unsigned char bUseCuda)
{
    correctFromMtx(puchGray, puchDstGray, pfCorrectMatrix, nWidth, nHeight, 1, (nWidth + 3) & ~3);
}

void correctFromMtxDIB(const unsigned char *puchDIB, unsigned char *puchDstDIB, const float *pfCorrectMatrix, int nWidth, int nHeight, unsigned char bUseCuda)
{
    correctFromMtx(puchDIB, puchDstDIB, pfCorrectMatrix, nWidth, nHeight, 3, (nWidth * 3 + 3) & ~3);
}

/* ---------------- 格式转换 ---------------- */

void DIB2Gray(const unsigned char *puchDIB, unsigned char *puchGray, int nWidth, int nHeight)
{
    int nStride = (nWidth * 3 + 3) & ~3;
    for (int r = 0; r < nHeight; r++)
    {
        const unsigned char *puch = puchDIB + (size_t)r * nStride;
        for (int c = 0; c < nWidth; c++)
            puchGray[(size_t)r * nWidth + c] = (unsigned char)(0.114 * puch[3 * c] + 0.587 * puch[3 * c + 1] + 0.299 * puch[3 * c + 2] + 0.5);
    }
}

void GrayAligned2Gray(const unsigned char *puchGrayAligned, unsigned char *puchGray, int nWidth, int nHeight)
{
    for (int r = 0; r < nHeight; r++)
        memcpy(puchGray + (size_t)r * nWidth, puchGrayAligned + (size_t)r * ((nWidth + 3) & ~3), nWidth);
}

void Gray2GrayAligned(const unsigned char *puchGray, unsigned char *puchGrayAligned, int nWidth, int nHeight)
{
    for (int r = 0; r < nHeight; r++)
        memcpy(puchGrayAligned + (size_t)r * ((nWidth + 3) & ~3), puchGray + (size_t)r * nWidth, nWidth);
}

/* ---------------- 小点查找 ---------------- */

typedef struct
{
    int nMinX, nMinY, nMaxX, nMaxY, nArea;
    double dCx, dCy;
} Blob;

/* puchMask 非零像素的连通域 (4 邻域): 返回块数, 块的外框, 面积和中心 */
static int findBlobs(const unsigned char *puchMask, int nWidth, int nHeight, Blob **ppBlobs)
{
    size_t nSize = (size_t)nWidth * nHeight;
    unsigned char *puchSeen = calloc(nSize, 1);
    int *pnStack = malloc(sizeof(int) * nSize);
    int nCap = 64, nCount = 0;
    Blob *pBlobs = malloc(sizeof(Blob) * nCap);
    for (size_t i = 0; i < nSize; i++)
    {
        if (!puchMask[i] || puchSeen[i])
            continue;
        Blob b = { nWidth, nHeight, -1, -1, 0, 0, 0 };
        int nTop = 0;
        pnStack[nTop++] = (int)i;
        puchSeen[i] = 1;
        while (nTop > 0)
        {
            int k = pnStack[--nTop], x = k % nWidth, y = k / nWidth;
            b.nArea++;
            b.dCx += x;
            b.dCy += y;
            if (x < b.nMinX) b.nMinX = x;
            if (x > b.nMaxX) b.nMaxX = x;
            if (y < b.nMinY) b.nMinY = y;
            if (y > b.nMaxY) b.nMaxY = y;
            int anNb[4] = { x > 0 ? k - 1 : -1, x < nWidth - 1 ? k + 1 : -1, y > 0 ? k - nWidth : -1, y < nHeight - 1 ? k + nWidth : -1 };
            for (int j = 0; j < 4; j++)
            {
                if (anNb[j] >= 0 && !puchSeen[anNb[j]] && puchMask[anNb[j]])
                {
                    puchSeen[anNb[j]] = 1;
                    pnStack[nTop++] = anNb[j];
                }
            }
        }
        b.dCx /= b.nArea;
        b.dCy /= b.nArea;
        if (nCount == nCap)
        {
            nCap *= 2;
            pBlobs = realloc(pBlobs, sizeof(Blob) * nCap);
        }
        pBlobs[nCount++] = b;
    }
    free(puchSeen);
    free(pnStack);
    *ppBlobs = pBlobs;
    return nCount;
}

int getSmallPoints(const unsigned char *puchGray, int nWidth, int nHeight, int nPointWidth, int nThreshold, float *pfBuff, int nBuffLen)
{
    if (!puchGray || nWidth <= 0 || nHeight <= 0 || nPointWidth <= 0)
    {
        setError("invalid image or point width");
        return 0;
    }
    size_t nSize = (size_t)nWidth * nHeight;
    /* 局部背景: (4w+1)x(4w+1) 窗口均值, 用积分图 */
    long long *pllSum = calloc((size_t)(nWidth + 1) * (nHeight + 1), sizeof(long long));
    for (int r = 0; r < nHeight; r++)
    {
        long long llRow = 0;
        for (int c = 0; c < nWidth; c++)
        {
            llRow += puchGray[(size_t)r * nWidth + c];
            pllSum[(size_t)(r + 1) * (nWidth + 1) + c + 1] = pllSum[(size_t)r * (nWidth + 1) + c + 1] + llRow;
        }
    }
    float *pfDiff = malloc(sizeof(float) * nSize);
    unsigned char *puchMask = malloc(nSize);
    int R = 2 * nPointWidth;
    double dPos = 0, dNeg = 0;
    for (int r = 0; r < nHeight; r++)
    {
        int y0 = r - R < 0 ? 0 : r - R, y1 = r + R + 1 > nHeight ? nHeight : r + R + 1;
        for (int c = 0; c < nWidth; c++)
        {
            int x0 = c - R < 0 ? 0 : c - R, x1 = c + R + 1 > nWidth ? nWidth : c + R + 1;
            long long llS = pllSum[(size_t)y1 * (nWidth + 1) + x1] - pllSum[(size_t)y0 * (nWidth + 1) + x1]
                - pllSum[(size_t)y1 * (nWidth + 1) + x0] + pllSum[(size_t)y0 * (nWidth + 1) + x0];
            size_t k = (size_t)r * nWidth + c;
            pfDiff[k] = puchGray[k] - (float)llS / ((x1 - x0) * (y1 - y0));
            if (pfDiff[k] > nThreshold)
                dPos += pfDiff[k] - nThreshold;
            else if (pfDiff[k] < -nThreshold)
                dNeg += -pfDiff[k] - nThreshold;
        }
    }
    free(pllSum);
    /* 小点极性 (亮点或暗点) 取超出阈值总量较大的一方, 另一方是点间背景 */
    float fSign = dPos > dNeg ? 1.0f : -1.0f;
    for (size_t k = 0; k < nSize; k++)
        puchMask[k] = fSign * pfDiff[k] > nThreshold;

    Blob *pBlobs;
    int nBlobs = findBlobs(puchMask, nWidth, nHeight, &pBlobs), nCount = 0;
    int nMin = nPointWidth / 2 > 1 ? nPointWidth / 2 : 1, nMax = 2 * nPointWidth;
    for (int i = 0; i < nBlobs && nCount < nBuffLen / 2; i++)
    {
        Blob *pb = &pBlobs[i];
        int w = pb->nMaxX - pb->nMinX + 1, h = pb->nMaxY - pb->nMinY + 1;
        if (w < nMin || w > nMax || h < nMin || h > nMax || pb->nMinX == 0 || pb->nMinY == 0 || pb->nMaxX == nWidth - 1 || pb->nMaxY == nHeight - 1)
            continue;
        /* 中心: 外扩一像素的外框内同号强度差加权 */
        double dW = 0, dX = 0, dY = 0;
        for (int y = pb->nMinY - 1; y <= pb->nMaxY + 1; y++)
        {
            for (int x = pb->nMinX - 1; x <= pb->nMaxX + 1; x++)
            {
                double d = fSign * pfDiff[(size_t)y * nWidth + x];
                if (d > 0)
                {
                    dW += d;
                    dX += d * x;
                    dY += d * y;
                }
            }
        }
        pfBuff[2 * nCount] = (float)(dX / dW);
        pfBuff[2 * nCount + 1] = (float)(dY / dW);
        nCount++;
    }
    free(pBlobs);
    free(pfDiff);
    free(puchMask);
    return nCount;
}

/* ---------------- QR点标定板 ---------------- */

/* 以最靠近 (dCx,dCy) 的点为原点, 按邻点把点排成网格 pnIJ (i 向右, j 向下); 返回排入的点序号数组 (广度优先顺序) 的长度 */
static int indexLattice(const double *pdPts, int n, double dCx, double dCy, int *pnIJ, int *pnOrder)
{
    if (n < 4)
        return 0;
    int nOrg = 0;
    for (int i = 1; i < n; i++)
        if (hypot(pdPts[2 * i] - dCx, pdPts[2 * i + 1] - dCy) < hypot(pdPts[2 * nOrg] - dCx, pdPts[2 * nOrg + 1] - dCy))
            nOrg = i;
    double dNear = 1e300, adA[2] = { 0, 0 }, adB[2] = { 0, 0 };
    for (int i = 0; i < n; i++)
        if (i != nOrg && hypot(pdPts[2 * i] - pdPts[2 * nOrg], pdPts[2 * i + 1] - pdPts[2 * nOrg + 1]) < dNear)
            dNear = hypot(pdPts[2 * i] - pdPts[2 * nOrg], pdPts[2 * i + 1] - pdPts[2 * nOrg + 1]);
    for (int i = 0; i < n; i++)
    {
        double dx = pdPts[2 * i] - pdPts[2 * nOrg], dy = pdPts[2 * i + 1] - pdPts[2 * nOrg + 1];
        if (i == nOrg || hypot(dx, dy) > dNear * 1.25)
            continue;
        if (dx > adA[0]) { adA[0] = dx; adA[1] = dy; }
        if (dy > adB[1]) { adB[0] = dx; adB[1] = dy; }
    }
    if (adA[0] <= 0 || adB[1] <= 0 || (adA[0] == adB[0] && adA[1] == adB[1]))
        return 0;
    char *pchUsed = calloc(n, 1);
    int nHead = 0, nTail = 0;
    pnOrder[nTail++] = nOrg;
    pnIJ[2 * nOrg] = pnIJ[2 * nOrg + 1] = 0;
    pchUsed[nOrg] = 1;
    static const int anDir[8] = { 1, 0, -1, 0, 0, 1, 0, -1 };
    while (nHead < nTail)
    {
        int nCur = pnOrder[nHead++];
        for (int d = 0; d < 4; d++)
        {
            int ni = pnIJ[2 * nCur] + anDir[2 * d], nj = pnIJ[2 * nCur + 1] + anDir[2 * d + 1], nBack = -1, bTaken = 0;
            for (int k = 0; k < nTail; k++)
            {
                int q = pnOrder[k];
                if (pnIJ[2 * q] == ni && pnIJ[2 * q + 1] == nj)
                    bTaken = 1;
                if (pnIJ[2 * q] == 2 * pnIJ[2 * nCur] - ni && pnIJ[2 * q + 1] == 2 * pnIJ[2 * nCur + 1] - nj)
                    nBack = q;
            }
            if (bTaken)
                continue;
            /* 预测位置: 有反向邻点时线性外推, 否则用原点处的网格向量 */
            double px, py;
            if (nBack >= 0)
            {
                px = 2 * pdPts[2 * nCur] - pdPts[2 * nBack];
                py = 2 * pdPts[2 * nCur + 1] - pdPts[2 * nBack + 1];
            }
            else
            {
                px = pdPts[2 * nCur] + anDir[2 * d] * adA[0] + anDir[2 * d + 1] * adB[0];
                py = pdPts[2 * nCur + 1] + anDir[2 * d] * adA[1] + anDir[2 * d + 1] * adB[1];
            }
            int nBest = -1;
            double dBest = dNear * 0.35;
            for (int i = 0; i < n; i++)
            {
                if (!pchUsed[i] && hypot(pdPts[2 * i] - px, pdPts[2 * i + 1] - py) < dBest)
                {
                    dBest = hypot(pdPts[2 * i] - px, pdPts[2 * i + 1] - py);
                    nBest = i;
                }
            }
            if (nBest >= 0)
            {
                pchUsed[nBest] = 1;
                pnIJ[2 * nBest] = ni;
                pnIJ[2 * nBest + 1] = nj;
                pnOrder[nTail++] = nBest;
            }
        }
    }
    free(pchUsed);
    return nTail;
}

/* 由点对估计分辨率: 各点到 mm 最近点的像素距离/物理距离 的均值 */
static double estimateResolution(const double *pdMM, const double *pdPx, int n)
{
    double dSum = 0;
    int nUsed = 0;
    for (int i = 0; i < n; i++)
    {
        int nBest = -1;
        double dBest = 1e300;
        for (int j = 0; j < n; j++)
        {
            double d = hypot(pdMM[2 * i] - pdMM[2 * j], pdMM[2 * i + 1] - pdMM[2 * j + 1]);
            if (j != i && d > 0 && d < dBest)
            {
                dBest = d;
                nBest = j;
            }
        }
        if (nBest >= 0)
        {
            dSum += hypot(pdPx[2 * i] - pdPx[2 * nBest], pdPx[2 * i + 1] - pdPx[2 * nBest + 1]) / dBest;
            nUsed++;
        }
    }
    return nUsed > 0 ? dSum / nUsed : 0;
}

int getCalibrationStringOfQRDot(const unsigned char *puchGray8, int nWidth, int nStride, int nHeight, char *szBuff, int nBuffLen, int nIntevalMM)
{
    if (szBuff && nBuffLen > 0)
        szBuff[0] = 0;
    if (!puchGray8 || !szBuff || nBuffLen <= 0 || nWidth <= 0 || nHeight <= 0 || nIntevalMM <= 0)
    {
        setError("invalid parameter");
        return 0;
    }
    /* Otsu 阈值分出小点 (像素较少的一类) */
    size_t nSize = (size_t)nWidth * nHeight;
    double adHist[256] = { 0 };
    for (int r = 0; r < nHeight; r++)
        for (int c = 0; c < nWidth; c++)
            adHist[puchGray8[(size_t)r * nStride + c]]++;
    double dAll = 0, dSumB = 0, dWB = 0, dBestVar = -1;
    int nThr = 128;
    for (int t = 0; t < 256; t++)
        dAll += t * adHist[t];
    for (int t = 0; t < 256; t++)
    {
        dWB += adHist[t];
        dSumB += t * adHist[t];
        if (dWB == 0 || dWB == nSize)
            continue;
        double m0 = dSumB / dWB, m1 = (dAll - dSumB) / (nSize - dWB), v = dWB * (nSize - dWB) * (m0 - m1) * (m0 - m1);
        if (v > dBestVar)
        {
            dBestVar = v;
            nThr = t;
        }
    }
    unsigned char *puchMask = malloc(nSize);
    size_t nDark = 0;
    for (int r = 0; r < nHeight; r++)
        for (int c = 0; c < nWidth; c++)
            nDark += puchGray8[(size_t)r * nStride + c] <= nThr;
    for (int r = 0; r < nHeight; r++)
        for (int c = 0; c < nWidth; c++)
            puchMask[(size_t)r * nWidth + c] = (puchGray8[(size_t)r * nStride + c] <= nThr) == (nDark * 2 < nSize);
    Blob *pBlobs;
    int nBlobs = findBlobs(puchMask, nWidth, nHeight, &pBlobs), n = 0;
    free(puchMask);
    /* 取近圆形且面积接近中位数的块 */
    int *pnArea = malloc(sizeof(int) * (nBlobs + 1));
    for (int i = 0; i < nBlobs; i++)
    {
        Blob *pb = &pBlobs[i];
        int w = pb->nMaxX - pb->nMinX + 1, h = pb->nMaxY - pb->nMinY + 1;
        if (pb->nArea >= 4 && w <= 2 * h && h <= 2 * w && pb->nArea * 2 > w * h && pb->nMinX > 0 && pb->nMinY > 0 && pb->nMaxX < nWidth - 1 && pb->nMaxY < nHeight - 1)
            pBlobs[n++] = *pb;
    }
    for (int i = 0; i < n; i++)
        pnArea[i] = pBlobs[i].nArea;
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && pnArea[j - 1] > pnArea[j]; j--)
        {
            int t = pnArea[j]; pnArea[j] = pnArea[j - 1]; pnArea[j - 1] = t;
        }
    int nMedian = n > 0 ? pnArea[n / 2] : 0, m = 0;
    free(pnArea);
    double *pdPx = malloc(sizeof(double) * 2 * (n + 1)), *pdMM = malloc(sizeof(double) * 2 * (n + 1));
    for (int i = 0; i < n; i++)
    {
        if (pBlobs[i].nArea * 2 >= nMedian && pBlobs[i].nArea <= nMedian * 2)
        {
            pdPx[2 * m] = pBlobs[i].dCx;
            pdPx[2 * m + 1] = pBlobs[i].dCy;
            m++;
        }
    }
    free(pBlobs);
    int *pnIJ = malloc(sizeof(int) * 2 * (m + 1)), *pnOrder = malloc(sizeof(int) * (m + 1));
    int nIdx = indexLattice(pdPx, m, nWidth / 2.0, nHeight / 2.0, pnIJ, pnOrder);
    double *pdPxI = malloc(sizeof(double) * 2 * (nIdx + 1));
    Mapping mpInv;
    for (int k = 0; k < nIdx; k++)
    {
        pdMM[2 * k] = (double)pnIJ[2 * pnOrder[k]] * nIntevalMM;
        pdMM[2 * k + 1] = (double)(-pnIJ[2 * pnOrder[k] + 1]) * nIntevalMM;
        pdPxI[2 * k] = pdPx[2 * pnOrder[k]];
        pdPxI[2 * k + 1] = pdPx[2 * pnOrder[k] + 1];
    }
    int bOK = nIdx >= 4 && fitMapping(pdPxI, pdMM, nIdx, 0, &mpInv);
    if (!bOK)
        setError("calibration dot grid not found");
    else
    {
        /* 视野: 图像四角对应的板上坐标 */
        double dTop = -1e300, dBtm = 1e300, dLeft = 1e300, dRight = -1e300;
        for (int k = 0; k < 4; k++)
        {
            double x, y;
            applyMapping(&mpInv, (k & 1) ? nWidth - 1 : 0, (k & 2) ? nHeight - 1 : 0, &x, &y);
            dLeft = fmin(dLeft, x); dRight = fmax(dRight, x);
            dBtm = fmin(dBtm, y); dTop = fmax(dTop, y);
        }
        int nLen = snprintf(szBuff, nBuffLen, "<Resolution>%.6f</Resolution><ViewRange>%.4f,%.4f,%.4f,%.4f</ViewRange><Points>",
            estimateResolution(pdMM, pdPxI, nIdx), dTop, dBtm, dLeft, dRight);
        int nTail = (int)strlen("</Points>") + 1, nWritten = 0;
        char szItem[96];
        for (int k = 0; k < nIdx && nLen < nBuffLen; k++)
        {
            int nItem = snprintf(szItem, sizeof(szItem), "%s%g,%g,%.3f,%.3f", k > 0 ? ";" : "", pdMM[2 * k], pdMM[2 * k + 1], pdPxI[2 * k], pdPxI[2 * k + 1]);
            if (nLen + nItem + nTail > nBuffLen)
                break;
            memcpy(szBuff + nLen, szItem, nItem + 1);
            nLen += nItem;
            nWritten++;
        }
        if (nWritten < 4 || nLen + nTail > nBuffLen)
        {
            setError("buffer too small");
            szBuff[0] = 0;
            bOK = 0;
        }
        else
            strcat(szBuff, "</Points>");
    }
    free(pdPx);
    free(pdMM);
    free(pdPxI);
    free(pnIJ);
    free(pnOrder);
    return bOK;
}

/* 读标定字符串: 返回点对数 (pdMM/pdPx 由 malloc 分配), 分辨率与视野 (无则为 0) */
static int parseCalibration(const char *sz, double *pdRes, double *adRange, int *pbRange, double **ppdMM, double **ppdPx)
{
    const char *p;
    *pdRes = 0;
    *pbRange = 0;
    *ppdMM = *ppdPx = NULL;
    if (!sz)
        return 0;
    if ((p = strstr(sz, "<Resolution>")) != NULL)
        sscanf(p + 12, "%lf", pdRes);
    if ((p = strstr(sz, "<ViewRange>")) != NULL)
        *pbRange = sscanf(p + 11, "%lf,%lf,%lf,%lf", &adRange[0], &adRange[1], &adRange[2], &adRange[3]) == 4;
    if ((p = strstr(sz, "<Points>")) == NULL)
        return 0;
    p += 8;
    int n = 0, nCap = 64, nUsed;
    double *pdMM = malloc(sizeof(double) * 2 * nCap), *pdPx = malloc(sizeof(double) * 2 * nCap), X, Y, x, y;
    while (sscanf(p, " %lf , %lf , %lf , %lf%n", &X, &Y, &x, &y, &nUsed) == 4)
    {
        if (n == nCap)
        {
            nCap *= 2;
            pdMM = realloc(pdMM, sizeof(double) * 2 * nCap);
            pdPx = realloc(pdPx, sizeof(double) * 2 * nCap);
        }
        pdMM[2 * n] = X; pdMM[2 * n + 1] = Y; pdPx[2 * n] = x; pdPx[2 * n + 1] = y;
        n++;
        p += nUsed;
        while (*p == ';' || *p == ' ' || *p == '\r' || *p == '\n')
            p++;
    }
    *ppdMM = pdMM;
    *ppdPx = pdPx;
    return n;
}

double getResolution(const char *szCalibrationString)
{
    double dRes, adRange[4], *pdMM, *pdPx;
    int bRange, n = parseCalibration(szCalibrationString, &dRes, adRange, &bRange, &pdMM, &pdPx);
    if (dRes <= 0)
        dRes = estimateResolution(pdMM, pdPx, n);
    free(pdMM);
    free(pdPx);
    return dRes;
}

unsigned char getPhysicalViewRange(const char *szCalibrationString, double *pdTop, double *pdBtm, double *pdLeft, double *pdRight)
{
    double dRes, adRange[4], *pdMM, *pdPx;
    int bRange;
    parseCalibration(szCalibrationString, &dRes, adRange, &bRange, &pdMM, &pdPx);
    free(pdMM);
    free(pdPx);
    if (!bRange)
    {
        setError("no view range in calibration string");
        return 0;
    }
    *pdTop = adRange[0];
    *pdBtm = adRange[1];
    *pdLeft = adRange[2];
    *pdRight = adRange[3];
    return 1;
}

/* 透视校正 (就地): 输出像素 (u,v) 对应板上 (cX+(u-(W-1)/2)/r, cY-(v-(H-1)/2)/r), 取原图中单应映射位置的双线性值 */
static void rectifyQRDot(const char *szCal, unsigned char *puchImg, int nWidth, int nStride, int nHeight, int nBytes, double dResolution, float fCenX, float fCenY)
{
    double dRes, adRange[4], *pdMM, *pdPx;
    Mapping mp, mpInv;
    int bRange, n = parseCalibration(szCal, &dRes, adRange, &bRange, &pdMM, &pdPx);
    int bOK = fitMapping(pdMM, pdPx, n, 0, &mp) && fitMapping(pdPx, pdMM, n, 0, &mpInv);
    if (dResolution > 0)
        dRes = dResolution;
    else if (dRes <= 0)
        dRes = estimateResolution(pdMM, pdPx, n);
    free(pdMM);
    free(pdPx);
    if (!bOK || dRes <= 0)
    {
        setError("invalid calibration string");
        return;
    }
    double dCx = fCenX, dCy = fCenY;
    if (fCenX == -1 && fCenY == -1)
    {
        if (bRange)
        {
            dCx = (adRange[2] + adRange[3]) / 2;
            dCy = (adRange[0] + adRange[1]) / 2;
        }
        else
            applyMapping(&mpInv, (nWidth - 1) / 2.0, (nHeight - 1) / 2.0, &dCx, &dCy);
    }
    unsigned char *puchSrc = malloc((size_t)nStride * nHeight);
    memcpy(puchSrc, puchImg, (size_t)nStride * nHeight);
    for (int v = 0; v < nHeight; v++)
    {
        for (int u = 0; u < nWidth; u++)
        {
            double x, y;
            applyMapping(&mp, dCx + (u - (nWidth - 1) / 2.0) / dRes, dCy - (v - (nHeight - 1) / 2.0) / dRes, &x, &y);
            int x0, y0, x1, y1;
            float fu, fv, f = 0;
            if (samplePos((float)x, (float)y, nWidth, nHeight, &x0, &y0, &x1, &y1, &fu, &fv))
            {
                double a00, a01, a10, a11;
                if (nBytes == 1)
                {
                    a00 = puchSrc[(size_t)y0 * nStride + x0]; a01 = puchSrc[(size_t)y0 * nStride + x1];
                    a10 = puchSrc[(size_t)y1 * nStride + x0]; a11 = puchSrc[(size_t)y1 * nStride + x1];
                }
                else
                {
                    a00 = *(unsigned short *)(puchSrc + (size_t)y0 * nStride + 2 * x0); a01 = *(unsigned short *)(puchSrc + (size_t)y0 * nStride + 2 * x1);
                    a10 = *(unsigned short *)(puchSrc + (size_t)y1 * nStride + 2 * x0); a11 = *(unsigned short *)(puchSrc + (size_t)y1 * nStride + 2 * x1);
                }
                f = (float)((1 - fv) * ((1 - fu) * a00 + fu * a01) + fv * ((1 - fu) * a10 + fu * a11) + 0.5);
            }
            if (nBytes == 1)
                puchImg[(size_t)v * nStride + u] = (unsigned char)f;
            else
                *(unsigned short *)(puchImg + (size_t)v * nStride + 2 * u) = (unsigned short)f;
        }
    }
    free(puchSrc);
}

void RectifyWithQRDotBoard(const char *szCalibrationString, unsigned char *puchGray, int nWidth, int nStride, int nHeight, double dResolution, float fCenX, float fCenY)
{
    rectifyQRDot(szCalibrationString, puchGray, nWidth, nStride, nHeight, 1, dResolution, fCenX, fCenY);
}

void RectifyWithQRDotBoard16(const char *szCalibrationString, unsigned char *puchGray16, int nWidth, int nStride, int nHeight, double dResolution, float fCenX, float fCenY)
{
    rectifyQRDot(szCalibrationString, puchGray16, nWidth, nStride, nHeight, 2, dResolution, fCenX, fCenY);
}
