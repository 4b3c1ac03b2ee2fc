/*
 * Walks one or more root directories depth-first and hands each file that passes the attribute,
 * size and pattern filters to a ScanStorage. The constructor splits exclude patterns into two
 * kinds: directory patterns stop descent into matching subdirectories, and file patterns only drop
 * individual files. Scan brackets the walk with StartScanning, then calls StopScanning after a
 * cancellation or FinalizeScanning otherwise, from a finally block. Directories that throw while
 * being read are reported to the monitor as warnings, and the walk goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using RALRAREX.Common;
using System.Linq;

namespace RALRAREX.DeDuplicator
{
    public class DirectoryScanner
    {
        readonly ScanStorage _storage;
        /// <summary>
        /// Lower-cased directory parts of exclude patterns that end in a separator followed only by
        /// asterisks; null when there are none.
        /// </summary>
        readonly string[] _excludeDirPatterns;
        /// <summary>
        /// Remaining lower-cased exclude patterns, matched against full file paths; null when there
        /// are none.
        /// </summary>
        readonly string[] _excludeFilePatterns;
        /// <summary>
        /// Include patterns are kept as given, not lower-cased; null means every file passes this
        /// check.
        /// </summary>
        readonly string[] _includePatterns;
        readonly bool _excludeHidden;
        readonly bool _excludeSystem;
        /// <summary>
        /// A file is recorded only when its length is strictly greater than this, so 0 drops empty
        /// files.
        /// </summary>
        readonly long _excludeSmallLength;

        public DirectoryScanner(ScanStorage storage, string[] includePatterns, string[] excludePatterns, bool excludeHidden, bool excludeSystem, long excludeSmallLength)
        {
            _storage = storage;
            _excludeHidden = excludeHidden;
            _excludeSystem = excludeSystem;
            _excludeSmallLength = excludeSmallLength;
            // An empty array becomes null, so Scan needs only one null check to see whether
            // include filtering applies.
            _includePatterns = (includePatterns != null && 0 < includePatterns.Length) ? includePatterns : null;

            _excludeDirPatterns = null;
            _excludeFilePatterns = null;

            if (excludePatterns != null && 0 < excludePatterns.Length)
            {
                var patDir = new HashSet<string>();
                var patFile = new HashSet<string>();

                for (int idx = 0; idx < excludePatterns.Length; idx++)
                {
                    // Lower-casing here lets patterns that differ only in case collapse into one
                    // HashSet entry.
                    var pattern = excludePatterns[idx].ToLowerInvariant();
                    var p = pattern.LastIndexOf(Path.DirectorySeparatorChar);

                    // A pattern whose last separator is followed by two or more asterisks and
                    // nothing else names a whole directory. With a backslash separator, c:\temp\**
                    // and c:\temp\*** both yield c:\temp, while c:\temp\**.bak stays a file
                    // pattern.
                    if (0 <= p && p + 2 < pattern.Length && pattern[p + 1] == '*' && pattern[p + 2] == '*')
                    {
                        var j = p + 2;
                        // Skips any further asterisks; j reaches the end only if nothing but
                        // asterisks follows the separator.
                        while (++j < pattern.Length && pattern[j] == '*')
                            ;

                        if (j == pattern.Length)
                        {
                            patDir.Add(pattern.Substring(0, p));
                            continue;
                        }
                    }

                    // Patterns without a separator, or with text after the asterisks, filter
                    // individual files only.
                    patFile.Add(pattern);
                }

                if (0 < patDir.Count)
                    _excludeDirPatterns = patDir.ToArray();

                if (0 < patFile.Count)
                    _excludeFilePatterns = patFile.ToArray();
            }
        }

        public void Scan(CancellationToken ct, IProgressMonitor monitor, params string[] paths)
        {
            // Returns before StartScanning, so an empty call leaves the storage untouched.
            if (paths == null || 0 == paths.Length)
                return;

            _storage.StartScanning();

            DirectoryInfo subDir;
            FileInfo subFile;

            try
            {
                // Despite its name this is a stack, so the most recently found directory is
                // visited next, giving a depth-first walk.
                var pathQueue = new Stack<string>();
                string[] includeDirPatterns = null;

                if (_excludeDirPatterns != null)
                    includeDirPatterns = new string[_excludeDirPatterns.Length];

                foreach (var rootDir in paths)
                {
                    int includeDirCount = 0;
                    if (_excludeDirPatterns != null)
                    {
                        foreach (var pattern in _excludeDirPatterns)
                        {
                            // A pattern that PatternMatch reports as a sub- or full match for the
                            // root is left out for this root, so naming a root explicitly
                            // overrides a directory exclusion that covers it.
                            if ((PathUtil.PatternMatch(rootDir, pattern) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) == 0)
                                includeDirPatterns[includeDirCount++] = pattern;
                        }
                    }
                    pathQueue.Push(rootDir);
                    // Cancellation ends the walk of this root and makes each remaining root exit
                    // at once, because this condition is checked first.
                    while (!ct.IsCancellationRequested && 0 < pathQueue.Count)
                    {
                        var parentDir = pathQueue.Pop();
                        var di = new DirectoryInfo(parentDir);
                        // Missing roots, and directories that vanished after being pushed, are
                        // skipped silently.
                        if (!di.Exists)
                            continue;

                        try
                        {

                            if (monitor != null && monitor.IsUpdateRequested())
                                monitor.Report($"Scan directory {parentDir}", float.NaN);

                            // An exception during enumeration abandons the rest of this directory,
                            // but the walk continues with the next directory on the stack.
                            foreach (var fsi in di.EnumerateFileSystemInfos())
                            {
                                if (ct.IsCancellationRequested)
                                    return;

                                // Temporary, offline and reparse-point entries are skipped,
                                // whether files or directories, so symbolic links and junctions
                                // are neither followed nor recorded.
                                if (0 != (fsi.Attributes & (FileAttributes.Temporary | FileAttributes.ReparsePoint | FileAttributes.Offline)))
                                    continue;

                                if (fsi.Attributes.HasFlag(FileAttributes.System) && _excludeSystem)
                                    continue;

                                if (fsi.Attributes.HasFlag(FileAttributes.Hidden) && _excludeHidden)
                                    continue;

                                if (monitor != null && monitor.IsUpdateRequested())
                                    monitor.Report($"Scan directory {parentDir}", float.NaN);


                                if ((subDir = fsi as DirectoryInfo) != null)
                                {
                                    var fullName = subDir.FullName;
                                    var includeDirIndex = includeDirCount;
                                    // Counts down through the patterns that apply to this root.
                                    // The index ends below zero only when no pattern is a full
                                    // match, and only then is the subdirectory pushed.
                                    while (--includeDirIndex >= 0 && !PathUtil.IsFullMatch(fullName, includeDirPatterns[includeDirIndex]))
                                        ;
                                    if (includeDirIndex < 0)
                                        pathQueue.Push(fullName);
                                }
                                else if ((subFile = fsi as FileInfo) != null && _excludeSmallLength < subFile.Length)
                                {
                                    // A file reaches this point only if it is longer than the size
                                    // threshold. It is recorded only if it fully matches at least
                                    // one include pattern and no exclude file pattern.
                                    var fullName = fsi.FullName;
                                    if (_includePatterns != null)
                                    {
                                        var includeFileIndex = _includePatterns.Length;
                                        while (--includeFileIndex >= 0 && !PathUtil.IsFullMatch(fullName, _includePatterns[includeFileIndex]))
                                            ;
                                        if (includeFileIndex < 0)
                                            continue;
                                    }
                                    if (_excludeFilePatterns != null)
                                    {
                                        var excludeFileIndex = _excludeFilePatterns.Length;
                                        while (--excludeFileIndex >= 0 && !PathUtil.IsFullMatch(fullName, _excludeFilePatterns[excludeFileIndex]))
                                            ;
                                        if (0 <= excludeFileIndex)
                                            continue;
                                    }
                                    _storage.AddFileRecord(subFile);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception message goes to the monitor as a warning; without a
                            // monitor the failure passes silently.
                            if (monitor != null)
                                monitor.Warn(ex.Message);
                        }
                    }
                }
            }
            finally
            {
                // Runs after a normal finish, after a cancellation return, or while an exception
                // escapes the walk; only cancellation selects StopScanning.
                if (ct.IsCancellationRequested)
                    _storage.StopScanning();
                else
                {
                    _storage.FinalizeScanning();

                    // During the walk progress is reported as NaN because the total is unknown;
                    // 100 is sent only on completion.
                    if (monitor != null)
                        monitor.Report("Scan directories completed", 100);
                }
            }
        }

    }
}
