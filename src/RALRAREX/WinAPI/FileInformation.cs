/*
 * Declares, field by field in sequential layout, the record that GetFileInformationByHandle fills
 * with a file's attributes, times, size, link count and index.
 */
using System.Runtime.InteropServices;

namespace RALRAREX.WinAPI
{
    public static partial class WindowsAPI
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct BY_HANDLE_FILE_INFORMATION
        {
            public uint FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public uint VolumeSerialNumber;
            /// <summary>
            /// The 64-bit size is FileSizeHigh shifted left 32 bits plus FileSizeLow, so High 1
            /// with Low 0 gives 4294967296 bytes.
            /// </summary>
            public uint FileSizeHigh;
            public uint FileSizeLow;
            public uint NumberOfLinks;
            public uint FileIndexHigh;
            public uint FileIndexLow;
        }
    }
}
