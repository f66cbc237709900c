/*
 * Declares packed bitmap-header and rectangle structures for native interop, plus a progress state
 * enum and the callback delegate that receives that state with a position.
 */
using System;
using System.Runtime.InteropServices;

namespace PzlPaint
{
	/// <summary>
	/// ビットマップファイルの情報
	/// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct BITMAPFILEHEADER
    {
        public UInt16 bfType;
        /// <summary>
        /// With Pack=1 this field sits at offset 2 right after bfType, so the struct is 14 bytes
        /// with no padding.
        /// </summary>
        public UInt32 bfSize;
        public UInt16 bfReserved1;
        public UInt16 bfReserved2;
        public UInt32 bfOffBits;
    }

	/// <summary>
	/// 矩形情報
	/// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
    /// <summary>
    /// 進捗状況の状態
    /// </summary>
    public enum ProgressState
    {
        ResetProgress,
        Progress
    }

    /// <summary>
    /// 進捗状況のハンドラ
    /// </summary>
    public delegate bool ProgressHander(ProgressState state, int pos);
}
