// Stand-in for the kernel32 functions of src/RALRAREX/WinAPI/WindowsAPI.cs on Mono (Linux):
// the host is Windows, here the file system is reached through managed streams and libc.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RALRAREX.WinAPI
{
    /// <summary>
    /// Kernel32 functions of the file system, served by Mono
    /// </summary>
    public static partial class WindowsAPI
    {
        private const int FILE_READ_ONLY_VOLUME = 0x00080000;
        private const int FILE_SUPPORTS_HARD_LINKS = 0x00400000;
        private const ulong ST_RDONLY = 1;

        // open streams by the handle handed out, until CloseHandle
        private static readonly ConcurrentDictionary<IntPtr, FileStream> _streams = new ConcurrentDictionary<IntPtr, FileStream>();

        [DllImport("libc", EntryPoint = "stat", SetLastError = true)]
        private static extern int Stat(string path, byte[] buffer);

        [DllImport("libc", EntryPoint = "statvfs", SetLastError = true)]
        private static extern int StatVfs(string path, byte[] buffer);

        [DllImport("libc", EntryPoint = "link", SetLastError = true)]
        private static extern int Link(string existingPath, string newPath);

        /// <summary>
        /// Unlike Windows CreateFile, this ignores securityAttributes, flagsAndAttributes and
        /// templateFile, and GetFileInformationByHandle and CloseHandle know only the handles it
        /// hands out.
        /// </summary>
        public static IntPtr CreateFile(string fileName, FileAccess desiredAccess, FileShare shareMode,
            IntPtr securityAttributes, FileMode creationDisposition, uint flagsAndAttributes, IntPtr templateFile)
        {
            try
            {
                var stream = new FileStream(fileName, creationDisposition, desiredAccess, shareMode);
                var handle = stream.SafeFileHandle.DangerousGetHandle();
                _streams[handle] = stream;
                return handle;
            }
            catch (Exception)
            {
                return new IntPtr(-1);  // INVALID_HANDLE_VALUE
            }
        }

        public static bool GetFileInformationByHandle(IntPtr file, out BY_HANDLE_FILE_INFORMATION fileInformation)
        {
            // CreationTime and LastAccessTime stay zero here, while Windows fills all three times.
            fileInformation = new BY_HANDLE_FILE_INFORMATION();
            FileStream stream;
            var buffer = new byte[256];     // struct stat: st_dev, st_ino first on every 64-bit Linux
            if (!_streams.TryGetValue(file, out stream) || Stat(stream.Name, buffer) != 0)
            {
                return false;
            }

            var info = new FileInfo(stream.Name);
            var length = (ulong)stream.Length;
            var mtime = info.LastWriteTimeUtc.ToFileTimeUtc();
            var index = BitConverter.ToUInt64(buffer, 8);

            fileInformation.FileAttributes = (uint)info.Attributes;
            fileInformation.LastWriteTime.dwHighDateTime = (int)(mtime >> 32);
            fileInformation.LastWriteTime.dwLowDateTime = (int)mtime;
            fileInformation.VolumeSerialNumber = VolumeSerialNumber(Path.GetPathRoot(stream.Name));
            fileInformation.FileSizeHigh = (uint)(length >> 32);
            fileInformation.FileSizeLow = (uint)length;
            fileInformation.NumberOfLinks = RuntimeInformation.OSArchitecture == Architecture.Arm64
                ? BitConverter.ToUInt32(buffer, 20) : (uint)BitConverter.ToUInt64(buffer, 16);
            fileInformation.FileIndexHigh = (uint)(index >> 32);
            fileInformation.FileIndexLow = (uint)index;
            return true;
        }

        public static bool CloseHandle(IntPtr handle)
        {
            FileStream stream;
            if (!_streams.TryRemove(handle, out stream))
            {
                return false;
            }
            stream.Dispose();
            return true;
        }

        public static bool CreateHardLink(string fileName, string existingFileName, IntPtr securityAttributes)
        {
            return Link(existingFileName, fileName) == 0;
        }

        /// <summary>
        /// Windows reports the volume's real serial number, component length and file system flags;
        /// here the serial is a hash of the root path, the length is fixed at 255, and the flags
        /// hold only hard-link support, always set, and the read-only bit.
        /// </summary>
        public static bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out int volumeSerialNumber,
            out int maximumComponentLength, out int fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize)
        {
            volumeSerialNumber = 0;
            maximumComponentLength = 255;
            fileSystemFlags = 0;
            var buffer = new byte[256];     // struct statvfs: f_flag after nine 64-bit fields
            if (!Directory.Exists(rootPathName) || StatVfs(rootPathName, buffer) != 0)
            {
                return false;
            }

            var drive = new DriveInfo(rootPathName);
            volumeNameBuffer.Clear().Append(drive.VolumeLabel);
            fileSystemNameBuffer.Clear().Append(drive.DriveFormat);
            volumeSerialNumber = (int)VolumeSerialNumber(rootPathName);
            fileSystemFlags = FILE_SUPPORTS_HARD_LINKS | ((BitConverter.ToUInt64(buffer, 72) & ST_RDONLY) != 0 ? FILE_READ_ONLY_VOLUME : 0);
            return true;
        }

        public static int GetDriveType(string rootPathName)
        {
            return (int)new DriveInfo(rootPathName).DriveType;
        }

        // one serial number for each path root (FNV-1a of the root)
        private static uint VolumeSerialNumber(string rootPathName)
        {
            uint hash = 2166136261;
            foreach (var ch in rootPathName)
            {
                hash = (hash ^ ch) * 16777619;
            }
            return hash;
        }
    }
}
