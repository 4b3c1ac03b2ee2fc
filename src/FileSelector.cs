/*
 * Decides whether a file or directory path falls within the configured scan directories and
 * include and exclude patterns. Both checks first find the longest scan directory containing the
 * path, then apply include patterns, then exclude patterns. An exclude pattern ending in a
 * separator and ** covers a whole directory tree. It is ignored when the scan directory that
 * contains the path itself matches the pattern's directory part, so a scan root inside an excluded
 * tree stays in scope.
 */
using System;
using System.IO;

using RALRAREX.Common;

namespace RALRAREX.DeDuplicator
{
    public class FileSelector
    {
        public readonly string[] ScanDirectories;
        public readonly string[] ExcludePatterns;
        public readonly string[] IncludePatterns;

        public FileSelector(string[] scanDirectories, string[] includePatterns, string[] excludePatterns)
        {
            ScanDirectories = scanDirectories;
            // Empty arrays become null, which both checks treat as no restriction.
            IncludePatterns = 0 < (includePatterns?.Length ?? 0) ? includePatterns : null;
            ExcludePatterns = 0 < (excludePatterns?.Length ?? 0) ? excludePatterns : null;
        }

        public bool IsFileInvolved(string path)
        {
            // A path outside every scan directory is never involved.
            var baseScanIndex = FindBaseScanDirectory(path, path.Length);
            if (baseScanIndex < 0)
                return false;

            if (IncludePatterns != null)
            {
                var included = false;
                foreach (var pattern in IncludePatterns)
                {
                    if (PathUtil.IsFullMatch(path, pattern))
                    {
                        included = true;
                        break;
                    }
                }
                if (!included)
                    return false;
            }

            if (ExcludePatterns != null)
            {
                foreach (var pattern in ExcludePatterns)
                {
                    if (PathUtil.IsFullMatch(path, pattern))
                    {
                        // A full match on a plain pattern excludes the file. A ** pattern excludes
                        // it only when the scan directory itself fails to match the pattern's
                        // directory part, taken without the trailing separator and two asterisks.
                        if (!IsSubDirectoryPattern(pattern))
                            return false;

                        if ((PathUtil.PatternMatch(ScanDirectories[baseScanIndex], pattern, pattern.Length - 3) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) == 0)
                            return false;
                    }
                }
            }

            return true;
        }

        public bool IsDirectoryInvolved(string path)
        {
            var baseScanIndex = FindBaseScanDirectory(path, path.Length);
            if (baseScanIndex < 0)
                return false;

            if (IncludePatterns != null)
            {
                var included = false;
                foreach (var pattern in IncludePatterns)
                {
                    // A pattern without a separator constrains only file names, so it cannot rule
                    // out any directory.
                    int separatorIndex = pattern.LastIndexOf(Path.DirectorySeparatorChar);
                    if (separatorIndex < 0)
                    {
                        included = true;
                        break;
                    }

                    // Looks for ** before the last separator. In c:\data\**\*.jpg it is found at
                    // 8, so directories are matched against c:\data\. c:\docs\*.txt has none, so
                    // directories are matched against the part before its last separator; a sub-
                    // or full match is enough.
                    int index = pattern.IndexOf("**", 0, separatorIndex);
                    if (0 <= index && (PathUtil.PatternMatch(path, pattern, index) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) != 0)
                    {
                        included = true;
                        break;
                    }
                    if (index < 0 && (PathUtil.PatternMatch(path, pattern, separatorIndex) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) != 0)
                    {
                        included = true;
                        break;
                    }
                }
                if (!included)
                    return false;
            }

            if (ExcludePatterns != null)
            {
                foreach (var pattern in ExcludePatterns)
                {
                    // Plain patterns filter only files, so they are skipped for directories.
                    if (!IsSubDirectoryPattern(pattern))
                        continue;

                    if ((PathUtil.PatternMatch(path, pattern, pattern.Length - 3) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) == 0)
                        continue;

                    if ((PathUtil.PatternMatch(ScanDirectories[baseScanIndex], pattern, pattern.Length - 3) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) != 0)
                        continue;

                    return false;
                }
            }
            return true;
        }
        public static bool IsSubDirectoryPattern(string pattern)
        {
            // Needs at least three characters so the indexes stay in range; c:\x\** passes,
            // c:\x\*.txt does not.
            return 0 <= pattern.Length - 3 && pattern[pattern.Length - 3] == Path.DirectorySeparatorChar && pattern[pattern.Length - 2] == '*' && pattern[pattern.Length - 1] == '*';
        }

        private int FindBaseScanDirectory(string path, int pathLength)
        {
            // Keeps the longest scan directory that contains the path, compared without regard to
            // case.
            int result = -1;
            int longestLength = 0;
            int idx = ScanDirectories.Length;

            while (0 <= --idx)
            {
                var baseDir = ScanDirectories[idx];
                // The base must end at a separator boundary of the path: equal length, one longer
                // with a trailing separator, or shorter with a separator where they join. So
                // c:\data contains c:\data\x but not c:\database.
                if (longestLength < baseDir.Length
                    && (baseDir.Length == pathLength
                        || (baseDir.Length == pathLength + 1 && baseDir[pathLength] == Path.DirectorySeparatorChar)
                        || (baseDir.Length < pathLength && (baseDir[baseDir.Length - 1] == Path.DirectorySeparatorChar || path[baseDir.Length] == Path.DirectorySeparatorChar))))
                {
                    // Math.Min keeps the comparison inside the path when the base is one character
                    // longer.
                    if (string.Compare(baseDir, 0, path, 0, Math.Min(baseDir.Length, pathLength), ignoreCase: true) == 0)
                    {
                        result = idx;
                        longestLength = baseDir.Length;
                    }
                }
            }

            return result;
        }
    }
}
