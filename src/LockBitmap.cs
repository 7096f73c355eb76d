/*
 * Wraps a System.Drawing Bitmap so its pixels can be read and written through a managed byte
 * array. LockBits locks the image, records its size and bits per pixel, and copies the locked
 * memory into Pixels. GetPixel and SetPixel then work out byte offsets into that copy from the row
 * stride, and UnlockBits writes the array back and releases the lock. Calls must follow that
 * order: the pixel methods need the BitmapData that LockBits stores, and changes reach the bitmap
 * only on unlock. The nested Benchmark class is a separate static timer built on DateTime.Now.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
using System.Drawing.Imaging;

public class LockBitmap
{
    private Bitmap _source = null;
    /// <summary>
    /// Start of the locked pixel memory. UnlockBits copies back to it, so it only means something
    /// between LockBits and UnlockBits.
    /// </summary>
    private IntPtr _iptr = IntPtr.Zero;
    private BitmapData _bitmapData = null;

    private byte[] _pixels;

    /// <summary>
    /// UnlockBits copies Pixels.Length bytes back, so an array assigned here should keep the locked
    /// size of Stride × Height.
    /// </summary>
    public byte[] Pixels
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _pixels;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            _pixels = value;
        }
    }

    /// <summary>
    /// Bits per pixel: 8, 24 or 32 once LockBits succeeds, and 0 before that.
    /// </summary>
    private int _depth;
    private int _width;
    private int _height;

    public int Depth
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _depth;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private set
        {
            _depth = value;
        }
    }

    public int Width
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _width;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private set
        {
            _width = value;
        }
    }

    public int Height
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _height;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private set
        {
            _height = value;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public LockBitmap(Bitmap source)
    {
        _source = source;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LockBits()
    {
        try
        {
            Width = _source.Width;
            Height = _source.Height;

            Rectangle rect = new Rectangle(0, 0, Width, Height);

            Depth = Image.GetPixelFormatSize(_source.PixelFormat);

            // Only 8, 24 and 32 bits per pixel are handled, because the byte step per pixel is
            // Depth / 8.
            if (Depth != 8 && Depth != 24 && Depth != 32)
                throw new ArgumentException((string)StringConstants.Table.Get(15488));

            // Locking in the bitmap's own format avoids any conversion, so the byte layout matches
            // Depth. ReadWrite mode lets the later copy back take effect.
            _bitmapData = _source.LockBits(rect, ImageLockMode.ReadWrite, _source.PixelFormat);

            // Size is the locked row length, padded to a multiple of four bytes, times the height,
            // e.g. 101 × 50 at 24 bits gives 304 × 50 = 15200 bytes.
            Pixels = new byte[_bitmapData.Stride * Height];
            _iptr = _bitmapData.Scan0;

            // Copies the whole locked area, row padding included, so offsets built from Stride
            // line up with the array.
            Marshal.Copy(_iptr, Pixels, 0, Pixels.Length);
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// The copy back has to come before UnlockBits on the source, because the memory at _iptr
    /// belongs to the lock and stops being valid once the lock is released.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UnlockBits()
    {
        try
        {
            Marshal.Copy(Pixels, 0, _iptr, Pixels.Length);
            _source.UnlockBits(_bitmapData);
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Reads from the managed copy, so it sees earlier SetPixel writes before UnlockBits. Bytes are
    /// stored in the order blue, green, red, then alpha.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Color GetPixel(int x, int y)
    {
        Color color = Color.Empty;

        int count = Depth / 8;
        // Row-major offset: at 32 bits with Width 100, pixel (3, 2) starts at 2 × 400 + 3 × 4 =
        // 812.
        int index = y * _bitmapData.Stride + x * count;

        // Only offsets past the end are rejected here. An x beyond Width lands in the row's padding
        // or the next row, and a negative offset throws from the array access.
        if (index > Pixels.Length - count)
            throw new IndexOutOfRangeException();

        if (Depth == 32)
        {
            byte b = Pixels[index];
            byte g = Pixels[index + 1];
            byte r = Pixels[index + 2];
            color = Color.FromArgb(Pixels[index + 3], r, g, b);
        }
        // The three-argument FromArgb takes red, green and blue and sets alpha to 255. The byte at
        // index + 2 is red.
        if (Depth == 24)
        {
            byte b = Pixels[index];
            byte g = Pixels[index + 1];
            color = Color.FromArgb(Pixels[index + 2], g, b);
        }
        // The single byte goes into red, green and blue alike, giving an opaque gray.
        if (Depth == 8)
        {
            byte c = Pixels[index];
            color = Color.FromArgb(c, c, c);
        }
        return color;
    }

    /// <summary>
    /// Writes only to the managed copy and checks no bounds, so an offset outside the array throws
    /// from the indexing itself.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetPixel(int x, int y, Color color)
    {
        int count = Depth / 8;
        int index = y * _bitmapData.Stride + x * count;

        if (Depth == 32)
        {
            Pixels[index] = color.B;
            Pixels[index + 1] = color.G;
            Pixels[index + 2] = color.R;
            Pixels[index + 3] = color.A;
        }
        if (Depth == 24)
        {
            Pixels[index] = color.B;
            Pixels[index + 1] = color.G;
            Pixels[index + 2] = color.R;
        }
        if (Depth == 8)
        {
            // Only the blue component is kept. Setting (R 200, G 100, B 50) stores 50, and
            // GetPixel later returns the gray (50, 50, 50).
            Pixels[index] = color.B;
        }
    }

    /// <summary>
    /// Its state is static, so all callers share one start time and one end time.
    /// </summary>
    public class Benchmark
    {
        private static DateTime _startDate = DateTime.MinValue;
        private static DateTime _endDate = DateTime.MinValue;

        public static TimeSpan Span
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _endDate.Subtract(_startDate);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Start()
        {
            _startDate = DateTime.Now;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void End()
        {
            _endDate = DateTime.Now;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetSeconds()
        {
            // Until End runs, the result is 0. Start and End called 1.5 seconds apart give 1.5.
            // End without Start measures from DateTime.MinValue.
            if (_endDate == DateTime.MinValue)
                return 0;

            return Span.TotalSeconds;
        }
    }
}
