/*
 * Names shell file operation bits that callers combine by bitwise OR, sized to the shell's 16-bit
 * FILEOP_FLAGS.
 */
using System;

namespace RALRAREX.WinAPI
{
    public static partial class ShellFileOperation
    {
        [Flags]
        public enum OperationFlags : ushort
        {
            FOF_SILENT = 0x0004,
            FOF_NOCONFIRMATION = 0x0010,
            FOF_ALLOWUNDO = 0x0040,
            FOF_WANTNUKEWARNING = 0x4000,
        }
    }
}
