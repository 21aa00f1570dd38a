/*
 * Checks the PictureFormatTransform singleton's raw-pointer pixel conversions against small
 * hand-built buffers with worked results. The conversions covered are Bayer demosaicing, packed
 * YUV 4:2:2, semi-planar YUV 4:2:0, gray row alignment, reducing and widening bit depth, flipping,
 * and channel extraction. Each test pins managed arrays with fixed, or locks a bitmap with Lock,
 * and passes IntPtrs with widths, heights and sometimes strides, so every buffer must cover stride
 * × height bytes. Bytes copies a whole bitmap's memory, row padding included, so the flip test can
 * compare raw layouts byte by byte.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using PictureFormatTransformCaller;
using Xunit;

namespace PictureFormatTransformTests
{
    public class PictureFormatTransformTests
    {
        private static readonly PictureFormatTransform s_pcPFT = PictureFormatTransform.Instance;

        private static BitmapData Lock(Bitmap pcBmp)
        {
            // Locks the whole bitmap for reading and writing in its own pixel format; every caller
            // must call UnlockBits afterwards.
            return pcBmp.LockBits(new Rectangle(0, 0, pcBmp.Width, pcBmp.Height), ImageLockMode.ReadWrite, pcBmp.PixelFormat);
        }

        // 读出或写入位图的全部字节（含行尾填充），返回行宽
        private static int Bytes(Bitmap pcBmp, ref byte[] auchData, bool bWrite)
        {
            // Reading allocates Stride × Height bytes; writing copies auchData.Length bytes, so
            // the array must not be longer than that. The flip test writes back an array it read,
            // which meets this.
            BitmapData pcData = Lock(pcBmp);
            if (bWrite)
            {
                Marshal.Copy(auchData, 0, pcData.Scan0, auchData.Length);
            }
            else
            {
                auchData = new byte[pcData.Stride * pcData.Height];
                Marshal.Copy(pcData.Scan0, auchData, 0, auchData.Length);
            }
            pcBmp.UnlockBits(pcData);
            // Stride is read after UnlockBits; the BitmapData object still holds the value.
            return pcData.Stride;
        }

        [Theory]
        [InlineData(PictureFormatTransform.BayerType.BGGR, "BGGR")]
        [InlineData(PictureFormatTransform.BayerType.RGGB, "RGGB")]
        [InlineData(PictureFormatTransform.BayerType.GRBG, "GRBG")]
        [InlineData(PictureFormatTransform.BayerType.GBRG, "GBRG")]
        public unsafe void BayerOfUniformColourGivesThatColourThenWhiteBalanceAndGamma(PictureFormatTransform.BayerType enumType, string strCell)
        {
            // A width of 5 in rows of 8 leaves 3 padding bytes per raw row that stay zero and are
            // never converted.
            const int W = 5, H = 4, RAW_STRIDE = 8;
            byte[] auchRaw = new byte[RAW_STRIDE * H];
            for (int y = 0; y < H; y++)
            {
                for (int x = 0; x < W; x++)
                {
                    // strCell gives the 2x2 cell in the order (0,0), (1,0), (0,1), (1,1), and
                    // "BGR".IndexOf maps B, G, R to 50, 125, 200; for BGGR, (0,0) is B = 50 and
                    // (1,1) is R = 200.
                    auchRaw[y * RAW_STRIDE + x] = (byte)(50 + 75 * "BGR".IndexOf(strCell[(y & 1) * 2 + (x & 1)]));   // R 200, G 125, B 50
                }
            }

            // A uniform scene must demosaic to one colour everywhere, edges and corners included,
            // so Run checks every pixel against (0,0) before returning that colour.
            Color Run(bool bRGB, float fGR, float fGG, float fGB, float fWBR, float fWBG, float fWBB)
            {
                using (Bitmap pcBmp = new Bitmap(W, H, PixelFormat.Format24bppRgb))
                {
                    BitmapData pcData = Lock(pcBmp);
                    fixed (byte* pRaw = auchRaw)
                    {
                        s_pcPFT.BayerToColor24(enumType, bRGB, new IntPtr(pRaw), RAW_STRIDE, pcData.Scan0, pcData.Stride, W, H, fGR, fGG, fGB, fWBR, fWBG, fWBB);
                    }
                    pcBmp.UnlockBits(pcData);
                    for (int i = 0; i < W * H; i++)
                    {
                        Assert.Equal(pcBmp.GetPixel(0, 0), pcBmp.GetPixel(i % W, i / W));
                    }
                    return pcBmp.GetPixel(0, 0);
                }
            }

            // With bRGB false and unit gains, the Color read back is R 200, G 125, B 50; bRGB true
            // swaps red and blue in the output.
            Assert.Equal(Color.FromArgb(200, 125, 50), Run(false, 1, 1, 1, 1, 1, 1));
            Assert.Equal(Color.FromArgb(50, 125, 200), Run(true, 1, 1, 1, 1, 1, 1));
            // White balance multiplies and clamps: 200 × 1.5 = 300 becomes 255, 125 × 2 = 250, and
            // 50 × 0.5 = 25.
            Assert.Equal(Color.FromArgb(255, 250, 25), Run(false, 1, 1, 1, 1.5f, 2, 0.5f));
            // A gamma of 2 gives 255 × √(200/255) ≈ 226 for red, while gammas of 0 and −1 leave
            // green and blue at 125 and 50.
            Assert.Equal(Color.FromArgb(226, 125, 50), Run(false, 2, 0, -1, 1, 1, 1));

            // Gray output rows are 8 bytes, the same stride as the raw input.
            byte[] auchGray = new byte[8 * H];
            fixed (byte* pRaw = auchRaw, pGray = auchGray)
            {
                s_pcPFT.BayerToGray(enumType, new IntPtr(pRaw), RAW_STRIDE, new IntPtr(pGray), 8, W, H, 1);
                // (4,3) is the bottom-right corner; with mode 1 it is 139, which matches 0.299 ×
                // 200 + 0.587 × 125 + 0.114 × 50 ≈ 138.9.
                Assert.Equal(139, auchGray[8 * 3 + 4]);
                s_pcPFT.BayerToGray(enumType, new IntPtr(pRaw), RAW_STRIDE, new IntPtr(pGray), 8, W, H, 2);
                Assert.Equal(188, auchGray[8 + 1]);
            }
        }

        [Fact]
        public unsafe void YuvBuffersGiveKnownColoursAndLuma()
        {
            // 三对像素：红 (Y 76, U 85, V 255)，灰 50/200，灰 10/240；两行相同
            byte[] auchY = { 76, 76, 50, 200, 10, 240 }, auchU = { 85, 128, 128 }, auchV = { 255, 128, 128 };
            // Pairs with U = V = 128 give R = G = B = Y, so only the first pair has colour.
            Color[] acExpected = { Color.FromArgb(254, 0, 0), Color.FromArgb(254, 0, 0), Color.FromArgb(50, 50, 50),
                Color.FromArgb(200, 200, 200), Color.FromArgb(10, 10, 10), Color.FromArgb(240, 240, 240) };
            // The index into this array is cast to YUV422_Type below, so the enum's values must
            // follow this order.
            string[] astrLayout = { "YUYV", "YVYU", "VYUY", "UYVY" };
            for (int nType = 0; nType < 4; nType++)
            {
                // 24 bytes hold 2 rows of 6 pixels at 2 bytes each; the gray output has 2 rows of
                // 8 bytes, since 6 rounds up to a multiple of 4.
                byte[] auchYUV = new byte[24], auchGray = new byte[16];
                for (int i = 0; i < 12; i++)
                {
                    // Each 4-byte group carries one pixel pair: two Y bytes, one U and one V.
                    int nPair = i / 4;
                    char c = astrLayout[nType][i % 4];
                    // The first Y in the layout takes the pair's first luma and the other Y the
                    // second; for VYUY, i = 1 gets auchY[0] and i = 3 gets auchY[1]. The same byte
                    // is also written 12 bytes on, which repeats the row.
                    auchYUV[i] = auchYUV[i + 12] = c == 'U' ? auchU[nPair] : c == 'V' ? auchV[nPair] : auchY[nPair * 2 + (astrLayout[nType].IndexOf('Y') == i % 4 ? 0 : 1)];
                }
                using (Bitmap pcBmp = new Bitmap(6, 2, PixelFormat.Format24bppRgb))
                {
                    BitmapData pcData = Lock(pcBmp);
                    fixed (byte* pYUV = auchYUV, pGray = auchGray)
                    {
                        s_pcPFT.YUV422Packed_To_DIB((PictureFormatTransform.YUV422_Type)nType, new IntPtr(pYUV), pcData.Scan0, 6, 2);
                        // With true, the gray output comes back in rows of 8 bytes, as the index
                        // (i / 6) * 8 below reads it.
                        s_pcPFT.YUV422Packed_To_Gray8(true, (PictureFormatTransform.YUV422_Type)nType, new IntPtr(pYUV), new IntPtr(pGray), 6, 2);
                    }
                    pcBmp.UnlockBits(pcData);
                    for (int i = 0; i < 12; i++)
                    {
                        Assert.Equal(acExpected[i % 6], pcBmp.GetPixel(i % 6, i / 6));
                        // The gray output is the Y byte unchanged, for every layout.
                        Assert.Equal(auchY[i % 6], auchGray[(i / 6) * 8 + i % 6]);
                    }
                }
            }

            // YUV420 半平面：UV 与 VU 的次序
            byte[] auch420 = { 76, 76, 76, 76, 85, 255 }, auchDIB = new byte[16];
            // Four Y bytes come first, then one interleaved chroma pair; each DIB row takes 2 × 3
            // = 6 bytes rounded up to 8, so 16 bytes hold both rows.
            fixed (byte* p420 = auch420, pDIB = auchDIB)
            {
                s_pcPFT.YUV420SP_To_DIB(PictureFormatTransform.YUV420_Type.UV, new IntPtr(p420), new IntPtr(pDIB), 2, 2);
                // UV reads 85 as U and 255 as V, giving red, which appears as the bytes 0, 0, 254
                // in blue-green-red order; this checks the row that starts at offset 8.
                Assert.Equal(new byte[] { 0, 0, 254, 0, 0, 254 }, new ArraySegment<byte>(auchDIB, 8, 6));
                s_pcPFT.YUV420SP_To_DIB(PictureFormatTransform.YUV420_Type.VU, new IntPtr(p420), new IntPtr(pDIB), 2, 2);
                // VU reads the same two bytes the other way round, giving blue-heavy pixels 255,
                // 63, 16 in the row at offset 0.
                Assert.Equal(new byte[] { 255, 63, 16, 255, 63, 16 }, new ArraySegment<byte>(auchDIB, 0, 6));
            }
        }

        [Fact]
        public unsafe void GrayDibAndAlignedConversions()
        {
            // A width of 5 makes the aligned rows 8 bytes, with 3 zero padding bytes at the end of
            // each.
            const int W = 5, H = 2;
            byte[] auchGray = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, auchAligned = new byte[8 * H], auchBack = new byte[W * H];
            fixed (byte* pGray = auchGray, pAligned = auchAligned, pBack = auchBack)
            {
                s_pcPFT.Gray8_To_Gray8Aligned(new IntPtr(pGray), new IntPtr(pAligned), W, H);
                // Padding bytes come out as 0, and the second row starts at offset 8.
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 0, 0, 0, 6, 7, 8, 9, 10, 0, 0, 0 }, auchAligned);
                s_pcPFT.Gray8Aligned_To_Gray8(new IntPtr(pAligned), new IntPtr(pBack), W, H);
                Assert.Equal(auchGray, auchBack);

                using (Bitmap pcBmp = new Bitmap(W, H, PixelFormat.Format24bppRgb))
                {
                    BitmapData pcData = Lock(pcBmp);
                    // Reads the aligned buffer, so pixel i gets gray level i + 1 in all three
                    // channels.
                    s_pcPFT.Gray8_To_DIB(true, new IntPtr(pAligned), pcData.Scan0, W, H);
                    pcBmp.UnlockBits(pcData);
                    for (int i = 0; i < W * H; i++)
                    {
                        Assert.Equal(Color.FromArgb(i + 1, i + 1, i + 1), pcBmp.GetPixel(i % W, i / W));
                    }

                    pcBmp.SetPixel(2, 1, Color.FromArgb(200, 100, 50));
                    pcData = Lock(pcBmp);
                    // false writes 5-byte rows, the layout of auchBack. The changed pixel becomes
                    // 0.299 × 200 + 0.587 × 100 + 0.114 × 50 ≈ 124, the value expected at index 7.
                    s_pcPFT.DIB_To_Gray8(false, pcData.Scan0, new IntPtr(pBack), W, H);
                    // Exg_RB swaps red and blue in place: (200, 100, 50) becomes (50, 100, 200),
                    // while gray pixels stay the same.
                    s_pcPFT.Exg_RB(pcData.Scan0, W, H);
                    pcBmp.UnlockBits(pcData);
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 124, 9, 10 }, auchBack);
                    Assert.Equal(Color.FromArgb(50, 100, 200), pcBmp.GetPixel(2, 1));
                    Assert.Equal(Color.FromArgb(10, 10, 10), pcBmp.GetPixel(4, 1));
                }
            }
        }

        [Fact]
        public unsafe void Gray10And12And16KeepTopBitsOrShiftUp()
        {
            // 2x2，Gray16 行宽 6 字节（第三个值为填充），Gray8 行宽 4 字节
            ushort[] an10 = { 0x3FF, 0x201, 0x1234, 0x0FC, 0x004, 0x1234 }, an12 = { 0xABC, 0x001, 0x1234, 0xFFF, 0x000, 0x1234 };
            // The source rows are 6 bytes, and the third ushort of each row is padding that the
            // conversions must leave alone; auch8 starts zeroed, so its unused bytes stay 0.
            byte[] auch8 = new byte[8];
            fixed (ushort* p10 = an10, p12 = an12)
            fixed (byte* p8 = auch8)
            {
                // The 10-bit values lose their low 2 bits: 0x3FF becomes 255, 0x201 becomes 128,
                // 0x0FC becomes 63, and 0x004 becomes 1.
                s_pcPFT.Gray10_To_Gray8(new IntPtr(p10), new IntPtr(p8), 6, 4, 2, 2);
                Assert.Equal(new byte[] { 255, 128, 0, 0, 63, 1, 0, 0 }, auch8);
                // The 12-bit values shift right by 4: 0xABC becomes 0xAB, 0xFFF becomes 0xFF, and
                // 0x001 becomes 0.
                s_pcPFT.Gray12_To_Gray8(new IntPtr(p12), new IntPtr(p8), 6, 4, 2, 2);
                Assert.Equal(new byte[] { 0xAB, 0, 0, 0, 0xFF, 0, 0, 0 }, auch8);
                // Reading the 10-bit data as 16-bit keeps only the top byte, so 0x3FF becomes 3
                // and 0x201 becomes 2, while the rest become 0.
                s_pcPFT.Gray16_To_Gray8(new IntPtr(p10), new IntPtr(p8), 6, 4, 2, 2);
                Assert.Equal(new byte[] { 3, 2, 0, 0, 0, 0, 0, 0 }, auch8);

                // Widens in place by shifting left 6, so 0x3FF becomes 0xFFC0 and the 0x1234
                // padding survives. This runs after the narrowing calls, because it overwrites
                // their source.
                s_pcPFT.Gray10_To_Gray16(new IntPtr(p10), 6, 2, 2);
                Assert.Equal(new ushort[] { 0xFFC0, 0x8040, 0x1234, 0x3F00, 0x0100, 0x1234 }, an10);
                // Shifts left by 4, so 0x001 becomes 0x0010 and 0xFFF becomes 0xFFF0.
                s_pcPFT.Gray12_To_Gray16(new IntPtr(p12), 6, 2, 2);
                Assert.Equal(new ushort[] { 0xABC0, 0x0010, 0x1234, 0xFFF0, 0x0000, 0x1234 }, an12);
            }
        }

        [Fact]
        public void FlipBmpMirrors8And24BitBitmapsOnly()
        {
            const int W = 3, H = 2;
            foreach (PixelFormat ePF in new[] { PixelFormat.Format8bppIndexed, PixelFormat.Format24bppRgb, PixelFormat.Format32bppArgb })
            {
                // 1, 3 or 4 bytes per pixel; the 32-bit case is expected to come back unchanged.
                int nBpp = Image.GetPixelFormatSize(ePF) / 8;
                for (int nFlip = 0; nFlip < 4; nFlip++)
                {
                    // Bit 0 of nFlip selects horizontal and bit 1 vertical, so the loop covers all
                    // four combinations.
                    bool bH = (nFlip & 1) != 0, bV = (nFlip & 2) != 0, bDone = ePF != PixelFormat.Format32bppArgb;
                    Bitmap pcBmp = new Bitmap(W, H, ePF);
                    byte[] auchOld = null, auchNew = null;
                    int nStride = Bytes(pcBmp, ref auchOld, false);
                    for (int i = 0; i < auchOld.Length; i++)
                    {
                        // At most 24 bytes are filled (stride 12 × 2 rows), so the values 1..24
                        // never wrap.
                        auchOld[i] = (byte)(i + 1);
                    }
                    Bytes(pcBmp, ref auchOld, true);
                    // Passed by ref because FlipBmp may hand back another bitmap; Dispose below
                    // applies to what it returns.
                    s_pcPFT.FlipBmp(ref pcBmp, bH, bV);
                    Bytes(pcBmp, ref auchNew, false);
                    for (int y = 0; y < H; y++)
                    {
                        for (int x = 0; x < W * nBpp; x++)
                        {
                            // Mirroring reverses whole pixels and keeps the byte order inside each
                            // pixel: for 24-bit, x = 4 (pixel 1, byte 1) maps to itself and x = 0
                            // maps to 6. Row padding beyond W × nBpp is not compared.
                            int nX = bDone && bH ? (W - 1 - x / nBpp) * nBpp + x % nBpp : x, nY = bDone && bV ? H - 1 - y : y;
                            Assert.Equal(auchOld[nY * nStride + nX], auchNew[y * nStride + x]);
                        }
                    }
                    pcBmp.Dispose();
                }
            }
        }

        [Fact]
        public void GetChannelPicksNamedChannelAndRefusesNon24BitSource()
        {
            using (Bitmap pcBmp = new Bitmap(5, 2, PixelFormat.Format24bppRgb))
            {
                // 分量 n 的值 = 100y + 10x + n + 1
                for (int i = 0; i < 10; i++)
                {
                    // With R = v, G = v + 1 and B = v + 2, channel 0 is red, 1 is green and 2 is
                    // blue; the largest value is 100 + 40 + 3 = 143.
                    int v = (i / 5) * 100 + (i % 5) * 10 + 1;
                    pcBmp.SetPixel(i % 5, i / 5, Color.FromArgb(v, v + 1, v + 2));
                }
                for (int n = 0; n < 3; n++)
                {
                    // A 1x1 placeholder that getChannel replaces with a 5x2 8-bit bitmap.
                    Bitmap pcGray = new Bitmap(1, 1, PixelFormat.Format8bppIndexed);
                    Assert.True(s_pcPFT.getChannel(pcBmp, ref pcGray, n));
                    byte[] auchGray = null;
                    int nStride = Bytes(pcGray, ref auchGray, false);
                    Assert.Equal(new Size(5, 2), pcGray.Size);
                    for (int i = 0; i < 10; i++)
                    {
                        Assert.Equal((i / 5) * 100 + (i % 5) * 10 + 1 + n, auchGray[(i / 5) * nStride + i % 5]);
                    }
                    pcGray.Dispose();
                }
            }

            Bitmap pcNone = null;
            using (Bitmap pcBmp = new Bitmap(4, 4, PixelFormat.Format32bppArgb))
            {
                // A 32-bit source is refused.
                Assert.False(s_pcPFT.getChannel(pcBmp, ref pcNone, 0));
            }
        }
    }
}
