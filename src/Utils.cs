/*
 * Path and file-name helpers: extension extraction and mapping to content types, quoting with
 * doubled inner quotes, and comparisons that rank paths by directory-segment lengths, file-name
 * stem length and image resolution.
 */
using System;
using System.Text;
using System.IO;

namespace RALRAREX.DeDuplicator
{
  static class Utils
  {
    public static string GetExtension(string name)
    {
      // The last dot anywhere in the string is used, so "a.tar.gz" gives "gz", "name." gives an
      // empty string, and a name with no dot gives null.
      var lastDot = name.LastIndexOf('.');
      if (lastDot >= 0)
        return name.Substring(lastDot + 1);
      else
        return null; // no extension
    }

    public static FileContentType GetFileContentTypeByExtension(string ext)
    {
      if (!String.IsNullOrEmpty(ext))
      {
        // Matching ignores case, and null, empty and unlisted extensions all fall through to
        // Other.
        switch (ext.ToLowerInvariant())
        {
          case "png":
          case "jpg":
          case "jpeg":
          case "gif":
          case "bmp":
            return FileContentType.Image;

          case "mp3":
          case "m4a":
          case "m4b":
          case "m4p":
          case "mogg":
          case "ogg":
          case "oga":
          case "wma":
          case "wav":
          case "flac":
          case "cda":
          case "aa":
          case "aac":
          case "aax":
            return FileContentType.Audio;

          case "avi":
          case "mov":
          case "mkv":
          case "wmv":
          case "webm":
          case "mp2":
          case "mpg":
          case "mpeg":
          case "mpe":
          case "mp4":
          case "m4v":
          case "flv":
            return FileContentType.Video;

          case "exe":
          case "dll":
          case "drv":
          case "sys":
            return FileContentType.Executable;
        }
      }
      return FileContentType.Other;
    }

    public static string QuoteString(string value)
    {
      if (value == null)
        return null;
      var sb = new StringBuilder();
      sb.Append('"');
      foreach (char ch in value)
      {
        // Each inner quote is doubled, so a"b becomes "a""b", and an empty string becomes two
        // quotes.
        if (ch == '"')
          sb.Append(ch);
        sb.Append(ch);
      }
      sb.Append('"');
      return sb.ToString();
    }

    public static int CompareFirstLongerPath(string pathX, string pathY)
    {
      int idxx, idxy;

      // Skips a drive root such as C:\ (start index 2) or the leading double separator of a UNC
      // path (start index 1), so the first segment is measured from that separator.
      idxx = pathX.Length > 2 && pathX[1] == Path.VolumeSeparatorChar && pathX[2] == Path.DirectorySeparatorChar ? 2
           : pathX.Length > 1 && pathX[0] == Path.DirectorySeparatorChar && pathX[1] == Path.DirectorySeparatorChar ? 1
           : 0;
      idxy = pathY.Length > 2 && pathY[1] == Path.VolumeSeparatorChar && pathY[2] == Path.DirectorySeparatorChar ? 2
           : pathY.Length > 1 && pathY[0] == Path.DirectorySeparatorChar && pathY[1] == Path.DirectorySeparatorChar ? 1
           : 0;
      // Walks the directory segments of both paths in step and returns the length difference of
      // the first pair that differs, so C:\abc\f against C:\ab\g gives 4 - 3 = 1. The segment
      // after the last separator is never compared, and 0 results when the lengths match until
      // either path runs out of separators.
      while (idxx + 1 < pathX.Length && idxy + 1 < pathY.Length)
      {
        var nx = pathX.IndexOf(Path.DirectorySeparatorChar, idxx + 1);
        if (nx < 0)
          break;
        var ny = pathY.IndexOf(Path.DirectorySeparatorChar, idxy + 1);
        if (ny < 0)
          break;
        if (nx - idxx != ny - idxy)
          return nx - idxx - ny + idxy;
        idxx = nx;
        idxy = ny;
      }
      return 0;
    }

    public static int CompareLongerFileName(string pathX, string pathY)
    {
      // With no separator, LastIndexOf returns -1 and the name starts at 0; the stem ends at the
      // first dot after that, so report.v2.txt counts 6.
      var idxx = 1 + pathX.LastIndexOf(Path.DirectorySeparatorChar);
      var lenx = pathX.IndexOf('.', idxx);
      if (lenx < 0)
        lenx = pathX.Length;
      var idxy = 1 + pathY.LastIndexOf(Path.DirectorySeparatorChar);
      var leny = pathY.IndexOf('.', idxy);
      if (leny < 0)
        leny = pathY.Length;
      return lenx - idxx - leny + idxy;
    }

    public static int CompareImageResolution(int r1x, int r1y, int r2x, int r2y)
    {
      // Width decides, and height only breaks ties: 1920x1080 against 1920x1200 yields -120.
      if (r1x != r2x)
        return r1x - r2x;
      else
        return r1y - r2y;
    }
  }
}
