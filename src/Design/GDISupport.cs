using System.Runtime.InteropServices;
using System;
using System.Drawing.Imaging;

namespace ObriRex.Navigator.Design
{
    /// <summary>
    /// Alpha flags enum
    /// </summary>
    internal enum AlphaFlags : byte
    {
        /// <summary>
        /// AC_SRC_OVER is the BlendOp value. AC_SRC_ALPHA in AlphaFormat tells AlphaBlend the
        /// source has per-pixel alpha, which Windows expects premultiplied.
        /// </summary>
        AC_SRC_OVER = 0x00,
        AC_SRC_ALPHA = 0x01,
    }

    /// <summary>
    /// Windows msg structure
    /// </summary>
    internal struct MSG
    {
        /// <summary>
        /// Handle
        /// </summary>
        public IntPtr hwnd;
        /// <summary>
        /// Message
        /// </summary>
        public int message;
        /// <summary>
        /// Wparam
        /// </summary>
        public IntPtr wParam;
        /// <summary>
        /// LParam
        /// </summary>
        public IntPtr lParam;
        /// <summary>
        /// Time
        /// </summary>
        public int time;
        /// <summary>
        /// X point cooridinate
        /// </summary>
        public int pt_x;
        /// <summary>
        /// Y point coordinate
        /// </summary>
        public int pt_y;
    }

    /// <summary>
    /// Hit test enum
    /// </summary>
    internal enum HitTest
    {
        /// <summary>
        /// Win32 WM_NCHITTEST result codes. The aliases repeat values, so two names can map to one
        /// number.
        /// </summary>
        HTERROR = (-2),
        HTTRANSPARENT = (-1),
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        HTSIZE = HTGROWBOX,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTMAXBUTTON = 9,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTREDUCE = HTMINBUTTON,
        HTZOOM = HTMAXBUTTON,
        HTSIZEFIRST = HTLEFT,
        HTSIZELAST = HTBOTTOMRIGHT,
        HTOBJECT = 19,
        HTCLOSE = 20,
        HTHELP = 21
    }

    /// <summary>
    /// Log brush structure
    /// </summary>
    internal struct LOGBRUSH
    {
        /// <summary>
        /// Field order and widths follow the Win32 LOGBRUSH layout. lbColor is a COLORREF with red
        /// in the low byte.
        /// </summary>
        public uint lbStyle;
        public uint lbColor;
        public uint lbHatch;
    }

    /// <summary>
    /// Four bytes in field order with no padding, matching the BLENDFUNCTION that AlphaBlend takes
    /// by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)] 
    internal struct BLENDFUNCTION
    {
        public byte BlendOp; 
        public byte BlendFlags; 
        public byte SourceConstantAlpha; 
        public byte AlphaFormat; 
    }
}
