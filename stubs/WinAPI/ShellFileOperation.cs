// Stand-in for the shell32 file operation of src/RALRAREX/WinAPI/ShellFileOperation.cs on Mono (Linux):
// the host's recycle bin is the user's trash of the freedesktop.org specification.
using System;
using System.Globalization;
using System.IO;

namespace RALRAREX.WinAPI
{
    /// <summary>
    /// Shell file operations, the recycle bin is the user's trash
    /// </summary>
    public static partial class ShellFileOperation
    {
        /// <summary>
        /// delete a file, into the trash with FOF_ALLOWUNDO
        /// </summary>
        /// <param name="path">path of the file</param>
        /// <param name="flags">operation flags</param>
        /// <returns>true when the file is deleted</returns>
        public static bool Delete(string path, OperationFlags flags)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                if ((flags & OperationFlags.FOF_ALLOWUNDO) == 0)
                {
                    File.Delete(path);
                    return true;
                }

                var dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(dataHome))
                {
                    dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".local", "share");
                }
                var files = Directory.CreateDirectory(Path.Combine(dataHome, "Trash", "files")).FullName;
                var info = Directory.CreateDirectory(Path.Combine(dataHome, "Trash", "info")).FullName;

                // a free name in the trash
                var name = Path.GetFileName(path);
                var trashName = name;
                for (var i = 2; File.Exists(Path.Combine(files, trashName)) || File.Exists(Path.Combine(info, trashName + ".trashinfo")); i++)
                {
                    trashName = Path.GetFileNameWithoutExtension(name) + "." + i + Path.GetExtension(name);
                }

                File.WriteAllText(Path.Combine(info, trashName + ".trashinfo"), string.Format("[Trash Info]\nPath={0}\nDeletionDate={1}\n",
                    new Uri(Path.GetFullPath(path)).AbsolutePath, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
                try
                {
                    File.Move(path, Path.Combine(files, trashName));
                }
                catch (Exception)
                {
                    File.Delete(Path.Combine(info, trashName + ".trashinfo"));
                    throw;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
