using System;
using System.Runtime.InteropServices;

namespace RALRAREX.WinAPI
{
    /// <summary>
    /// Shell32 file operations
    /// </summary>
    public static partial class ShellFileOperation
    {
        private const uint FO_DELETE = 0x0003;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public string pFrom;
            public string pTo;
            public OperationFlags fFlags;
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT fileOp);

        /// <summary>
        /// delete a file, into the recycle bin with FOF_ALLOWUNDO
        /// </summary>
        /// <param name="path">path of the file</param>
        /// <param name="flags">operation flags</param>
        /// <returns>true when the file is deleted</returns>
        public static bool Delete(string path, OperationFlags flags)
        {
            var fileOp = new SHFILEOPSTRUCT
            {
                wFunc = FO_DELETE,
                pFrom = path + '\0' + '\0',
                fFlags = flags,
            };
            return SHFileOperation(ref fileOp) == 0 && !fileOp.fAnyOperationsAborted;
        }
    }
}
