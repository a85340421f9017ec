/*
 * Stand-in for the Windows Video for Windows API (vfw32.dll, AVIFile*), which 004's MediaBrowser calls
 * to read the frame size of an .avi file. There is no such library here: opening a file fails, so the
 * size stays unknown (empty), as the browser shows it for files it cannot read.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    internal static class Avi
    {
        public const int streamtypeVIDEO = 0x73646976; // "vids"
        const int AVIERR_FILEOPEN = unchecked((int)0x80044074);

        public struct RECT
        {
            public int right, bottom;
        }

        public struct AVISTREAMINFO
        {
            public RECT rcFrame;
        }

        public static void AVIFileInit() { }
        public static void AVIFileExit() { }
        public static int AVIFileOpen(ref int ppfile, string szFile, int uMode, int pclsidHandler) { return AVIERR_FILEOPEN; }
        public static int AVIFileGetStream(int pfile, out IntPtr ppavi, int fccType, int lParam) { ppavi = IntPtr.Zero; return AVIERR_FILEOPEN; }
        public static int AVIStreamInfo(IntPtr pAVIStream, ref AVISTREAMINFO psi, int lSize) { return AVIERR_FILEOPEN; }
        public static int AVIStreamRelease(IntPtr aviStream) { return 0; }
        public static int AVIFileRelease(int pfile) { return 0; }
    }
}
