using System;
using System.IO;
using System.Text;

namespace RALRAREX.Common
{
    //--------------------
    /// <summary>
    /// A static class for path utilities
    /// </summary>
    public static class PathUtil
    {
        /// <summary>
        /// make a relative path from two absolute paths
        /// </summary>
        /// <param name="basePath">A base absolute path</param>
        /// <param name="absPath">An absolute path to make relative</param>
        /// <returns>A converted relative path</returns>
        public static string MakeRelativePath(string basePath, string absPath)
        {
            // do not process when path or base empty
            if (basePath == null || absPath == null || absPath.Length < 2) return absPath;

            // the path is not absolute
            if (absPath[0] != Path.DirectorySeparatorChar && absPath[0] != Path.AltDirectorySeparatorChar && absPath[1] != Path.VolumeSeparatorChar)
                return absPath;

            // split absolute path
            var pathIdent   = basePath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            // Both paths are split on either separator and compared component by component,
            // ignoring case. So "C:\A/b" and "c:\a\B" share every component.
            var refIdent    = absPath .Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            var maxCount    = Math.Min(pathIdent.Length, refIdent.Length);
            var count       = 0;
            while (count < maxCount && string.Equals(pathIdent[count], refIdent[count], StringComparison.InvariantCultureIgnoreCase)) count++;

            // With no common first component, as with different drives, absPath comes back
            // unchanged.
            if (count == 0) return absPath;

            // make relative path
            var sb = new StringBuilder();
            if (count < pathIdent.Length)
            {
                sb.Append("..");
                // There is one ".." for each base component not shared: "C:\a\b\c" against
                // "C:\a\x" gives "..\..\x". Output always uses DirectorySeparatorChar.
                for (var i = count; ++i < pathIdent.Length;) sb.Append(Path.DirectorySeparatorChar).Append("..");
            }
            else if (count == refIdent.Length) // complete same path
                return ".";

            // When absPath is an ancestor of basePath, only the ".." part is returned.
            if (count < refIdent.Length)
            {
                // The separator goes only between the ".." part and the rest. When base is a
                // prefix, "C:\a" against "C:\a\b\c" gives "b\c".
                if (count < pathIdent.Length) sb.Append(Path.DirectorySeparatorChar);

                sb.Append(refIdent[count]);
                for (var i = count; ++i < refIdent.Length;) sb.Append(Path.DirectorySeparatorChar).Append(refIdent[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Combine a relative path to base path
        /// </summary>
        /// <param name="basePath">The base path</param>
        /// <param name="relPath">A relative path</param>
        /// <param name="takeBasePathParent">When relative path not starts '.', calculate relative from bass path parent</param>
        /// <returns>a combined path</returns>
        public static string CombineRelativePath(string basePath, string relPath, bool takeBasePathParent = false)
        {
            // if relative path is empty, return base path
            if (string.IsNullOrEmpty(relPath)) return basePath;

            // return relative path if absolute path is specified
            if (relPath[0] == Path.DirectorySeparatorChar || relPath[0] == Path.AltDirectorySeparatorChar) return relPath;
            // A second char equal to the volume separator also counts as absolute.
            if (relPath.Length > 1 && relPath[1] == Path.VolumeSeparatorChar) return relPath;

            // if base path is empty return relative path
            if (string.IsNullOrEmpty(basePath)) return relPath;

            // normalize path
            var baseLen     = basePath.Length;
            if (takeBasePathParent)
            {
                var lastSep = basePath.LastIndexOfAny(new[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}, baseLen-1);
                // This cuts the base back to its parent, e.g. "C:\a\b.txt" becomes "C:\a". A
                // separator at index 0 leaves an empty base that stands for the root. A separator
                // right after another separator, as in a leading UNC double separator, is never
                // cut. A base with no separator stays whole.
                if (lastSep == 0 || (lastSep > 0 && basePath[lastSep-1] != basePath[lastSep])) baseLen = lastSep;
            }
            else if (basePath[baseLen - 1] == Path.DirectorySeparatorChar || basePath[baseLen - 1] == Path.AltDirectorySeparatorChar) baseLen--;
            var relPos      = 0;
            // Each leading "../" (either separator) drops one base component, so "C:\a\b" with
            // "..\..\x" gives "C:\x". Dropping stops when no separator is left or it follows
            // another separator, and the remaining ".." stay in the result.
            while (baseLen > 0 && relPath.Length >= relPos+3 && relPath[relPos] == '.' && relPath[relPos+1] == '.' && 
                (relPath[relPos+2] == Path.DirectorySeparatorChar || relPath[relPos+2] == Path.AltDirectorySeparatorChar))
            {
                var prevSep = basePath.LastIndexOfAny(new[]{Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}, baseLen-1);
                if (prevSep < 0 || (prevSep > 0 && basePath[prevSep-1] == basePath[prevSep])) break;
                baseLen     = prevSep;
                relPos     += 3;
            }

            // The capacity is exact: the kept base, one separator and the unconsumed part of
            // relPath.
            var sb          = new StringBuilder(baseLen + 1 + relPath.Length - relPos);

            // make absolute path
            sb.Append(basePath, 0, baseLen);
            // The separator is always added, so with baseLen 0 the result is rooted: "\a" with
            // "..\x" gives "\x".
            sb.Append(Path.DirectorySeparatorChar);
            sb.Append(relPath, relPos, relPath.Length-relPos);

            return sb.ToString();
        }

        /// <summary>
        /// compare two path string is equal, and don't care for upper/lower case chars (case insensitive)
        /// </summary>
        /// <param name="pathA">path A</param>
        /// <param name="pathB">path B</param>
        /// <returns>return true when two paths are equal</returns>
        public static bool AreEqual(string pathA, string pathB)
        {
            return string.Equals(pathA, pathB, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// compare two path string and don't care for upper/lower case chars (case insensitive)
        /// </summary>
        /// <param name="pathA">path A</param>
        /// <param name="pathB">path B</param>
        /// <returns>negative: A sorts before pathB, 0: A is equal pathB, positive: A sorts after pathB</returns>
        public static int Compare(string pathA, string pathB)
        {
            // Case folding here follows the current culture, unlike AreEqual, which uses the
            // invariant culture.
            return string.Compare(pathA, pathB, true);
        }

        /// <summary>
        /// calculate directory level from root [rootDir calcualte no level (-1)]
        /// </summary>
        /// <param name="path">a path to calclulate the directory level</param>
        /// <returns>directory level from root [-1: invalid]</returns>
        public static int DirectoryLevel(string path)
        {
            // at least "C:\" starts must [\\...UNC...\ starts also 3, "/" root of Unix]
            if (path.Length < 2 || (path.Length < 3 || path[1] != Path.VolumeSeparatorChar || path[2] != Path.DirectorySeparatorChar) &&
                (path[0] != Path.DirectorySeparatorChar || path[1] != Path.DirectorySeparatorChar) && path[0] != '/') return -1;

            // -1 when path has no directory separator
            var offset      = path.LastIndexOf(Path.DirectorySeparatorChar);
            // Only DirectorySeparatorChar is counted, so a path written only with the other
            // separator gives -1 here.
            if (offset < 0) return -1;

            // check directory level
            int level       = 0;
            while (--offset > 0 && 0 <= (offset = path.LastIndexOf(Path.DirectorySeparatorChar, offset, offset + 1))) level++;

            // With '\' as separator, "C:\f" gives 0, "C:\a\b\f" gives 2 and "\\srv\share\f" gives
            // 2.
            return level;
        }

        /// <summary>
        /// Fold continuous "**/" to one or Fold continuous "**" to one
        /// </summary>
        /// <param name="pattern">An pattern string to convert</param>
        /// <returns>A converted pattern string</returns>
        public static string NormalizePattern(string pattern)
        {
            return NormalizePattern(pattern, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Fold continuous "**/" to one or Fold continuous "**" to one
        /// </summary>
        /// <param name="pattern">An pattern string to convert</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>A converted pattern string</returns>
        public static string NormalizePattern(string pattern, char pathSeparator)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                // find first meta char
                for (var pos = pattern.IndexOf('*'); 0 <= pos; pos = pattern.IndexOf('*', pos+1))
                {
                    // there is no following pattern character
                    if (pos+2 >= pattern.Length) break;
                    // A candidate needs at least two chars after the first '*', and pos now sits
                    // on the second.
                    pos++;

                    // not wild card
                    if (pattern[pos] != '*') continue;

                    // the next must be '/' or '*'
                    var next = pattern[pos+1];
                    if (next != pathSeparator && next != '*') continue;
                    if (next == pathSeparator && (pos + 3 >= pattern.Length || pattern[pos+2] != '*' || pattern[pos+3] != '*')) continue;

                    // start to rewrite patthern
                    next                = '*';
                    // This copies up to and including the first '*'. Priming next with '*' makes
                    // the run handling below apply at pos right away.
                    var sb              = new StringBuilder(pattern, 0, pos, pattern.Length);
                    while (pos < pattern.Length)
                    {
                        // "***/**" (repeated '*')
                        if (next == '*' && pattern[pos] == '*')
                        {
                            // move to next '/'
                            while (pos+1 < pattern.Length && pattern[pos+1] == '*') pos++;

                            // skip "/**"
                            if (pos + 3 < pattern.Length && pattern[pos+1] == pathSeparator && pattern[pos+2] == '*' && pattern[pos+3] == '*')
                            {
                                pos += 3;
                                continue;
                            }
                        }

                        // next is the last char written, so any later run of two or more stars
                        // also becomes "**".
                        next            = pattern[pos++];
                        sb.Append(next);
                    }

                    // Earlier stars did not qualify, so returning after the first rewrite loses
                    // nothing.
                    return sb.ToString();
                }
            }

            // return original pattern
            return pattern;
        }

        /// <summary>
        /// Convert posix glob pattern to regular expression
        /// </summary>
        /// <param name="pattern">An pattern string to match</param>
        /// <returns>Converted regular expression string</returns>
        public static string ConvertGlobToRegExp(string pattern)
        {
            return ConvertGlobToRegExp(pattern, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Convert posix glob pattern to regular expression
        /// </summary>
        /// <param name="pattern">An pattern string to match</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>Converted regular expression string</returns>
        public static string ConvertGlobToRegExp(string pattern, char pathSeparator)
        {
            if (string.IsNullOrEmpty(pattern)) return pattern;

            int         len = pattern.Length;
            StringBuilder sb = new StringBuilder(pattern.Length + 14);

            // A bare file-name pattern must follow a separator. With '/', "*.txt" becomes
            // "\/[^\/]*\.txt$" and matches only a last component that has a separator before it.
            if (IsFileNamePattern(pattern, pathSeparator))
            {
                // '\' and '/' get a backslash so the separator is taken literally.
                if (pathSeparator == '\\' || pathSeparator == '/') sb.Append('\\');
                sb.Append(pathSeparator);
            }

            for (int i = 0; i < len; i++)
            {
                char        ch = pattern[i];
                switch (ch)
                {
                // Brackets and braces are escaped too, so glob classes and alternatives are
                // matched as plain text.
                case '$':
                case '(': case ')':
                case '+':
                case '.':
                case '/':
                case '[': case '\\': case ']':
                case '^':
                case '{': case '|': case '}':
                    // escape original regexp words
                    sb.Append('\\');
                    break;
                case '?':
                    // glob's '?' == regexp's one char except '.' and separator
                    sb.Append("[^.");
                    if (pathSeparator == '\\' || pathSeparator == '/') sb.Append('\\');
                    sb.Append(pathSeparator);
                    sb.Append("]");
                    continue;
                case '*':
                    int         orgPos = i;
                    for (; i+1 < len && pattern[i+1] == '*'; i++) {}
                    // A run of two or more stars becomes ".*", which crosses separators. A single
                    // star stays within one component but, unlike '?', may match '.'.
                    if (i == orgPos)
                    {
                        sb.Append("[^");                                    // glob's '*' == regexp's '[^/]*'
                        if (pathSeparator == '\\' || pathSeparator == '/') sb.Append('\\');
                        sb.Append(pathSeparator);
                        sb.Append("]*");
                        continue;
                    }
                    sb.Append(".*");                                        // glob's '**' == regexp's '.*'
                    continue;
                }
                sb.Append(ch);
            }
            // No '^' is added, so the match may start anywhere and only the end is anchored.
            sb.Append('$');   // do full matching
            return sb.ToString();
        }

        /// <summary>
        /// pattarn is file name match (has not path separator)
        /// </summary>
        /// <param name="pattern">pattern</param>
        /// <returns>true when pattern is file matching [no '/' on patten and no "**"]</returns>
        public static bool IsFileNamePattern(string pattern)
        {
            return IsFileNamePattern(pattern, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// pattarn is file name match (has not path separator)
        /// </summary>
        /// <param name="pattern">pattern</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>true when pattern is file matching [no '/' on patten and no "**"]</returns>
        public static bool IsFileNamePattern(string pattern, char pathSeparator)
        {
            // pattern must has no path separator and no "**"
            if (pattern.LastIndexOf(pathSeparator) < 0)
            {
                // This checks the char after each '*', so a '*' at the end passes. Only
                // pathSeparator is looked for, not the alternate separator.
                for (var index = pattern.IndexOf('*'); 0 <= index && ++index < pattern.Length; index = pattern.IndexOf('*', index + 1))
                    if (pattern[index] == '*') return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// pattern match to path from relative (path/to/match/pattern/dir)
        /// </summary>
        /// <param name="path">path to match</param>
        /// <param name="pattern">a pattern string</param>
        /// <returns>match result</returns>
        public static MatchResult PatternMatch(string path, string pattern)
        {
            return PatternMatch(path, pattern, (pattern == null ? 0 : pattern.Length), Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// pattern match to path from relative (path/to/match/pattern/dir)
        /// </summary>
        /// <param name="path">path to match</param>
        /// <param name="pattern">a pattern string</param>
        /// <param name="patternLength">pattern length</param>
        /// <returns>match result</returns>
        public static MatchResult PatternMatch(string path, string pattern, int patternLength)
        {
            return PatternMatch(path, pattern, (pattern == null ? 0 : patternLength), Path.DirectorySeparatorChar);
        }
        
        /// <summary>
        /// pattern match to path from relative (path/to/match/pattern/dir)
        /// </summary>
        /// <param name="path">path to match</param>
        /// <param name="pattern">a pattern string</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>match result</returns>
        public static MatchResult PatternMatch(string path, string pattern, char pathSeparator)
        {
            return PatternMatch(path, pattern, (pattern == null ? 0 : pattern.Length), pathSeparator);
        }
        
        /// <summary>
        /// pattern match to path from relative (path/to/match/pattern/dir)
        /// </summary>
        /// <param name="path">path to match</param>
        /// <param name="pattern">a pattern string</param>
        /// <param name="patternLength">pattern length</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>match result</returns>
        public static MatchResult PatternMatch(string path, string pattern, int patternLength, char pathSeparator)
        {
            // the pattern is eqauled exhaustive to path
            if (path == null || path.Length == 0) return patternLength == 0 ? MatchResult.FullMatch : MatchResult.Partial;
            // path pattern over the pattern
            if (pattern == null || pattern.Length == 0 || pattern.Length < patternLength) return MatchResult.Mismatch;

            // dir patterns list for fallback (will not backtrack more than number of patterns)
            MatchResult         result  = MatchResult.Mismatch;
            // Each frame holds the pattern position just past a '*' run and the path position it
            // last resumed from. Retrying a frame lets that '*' absorb one more path char.
            FallbackFrame[]     fallback= null;
            int                 fallPos = -1;

            // compare fellow the pattern
            int                 i = 0, j = 0;
            // the path is not absolute -> there will be partial matching
            if (pattern[0] != pathSeparator && (1 == patternLength || (pattern[0] != '*' || pattern[1] != '*') && pattern[1] != Path.VolumeSeparatorChar))
            {
                // Only relative patterns get frame 0 at {0,0}: no leading separator, no leading
                // "**", no volume separator as second char. Retrying frame 0 restarts the whole
                // pattern after the next separator, so "bc/d" fully matches "a/bc/d".
                fallback        = new FallbackFrame[4];
                fallPos         = 0;
            }

            while (true)
            {
                var mismatched  = false;
                // i stops at patternLength, which may be shorter than pattern.
                for (; i < patternLength && j < path.Length; i++, j++)
                {
                    // is it widecard '*'
                    if (pattern[i] == '*')
                    {
                        // ooo/ooo/*"
                        if (++i == patternLength)
                        {
                            // is it matching to the directory remained the end of this 
                            while (path[j] != pathSeparator)
                                // here is the terminal of the pattern. so this is matching for quit
                                if (++j == path.Length)
                                    return MatchResult.FullMatch;

                            // partial match when '*' matched to num of chars
                            mismatched  = true;
                            break;
                        }

                        // "oooo/ooo/**oo"
                        // if we can move while '**' to directory matching, this can be full match
                        if (pattern[i] == '*')
                        {
                            result  |= MatchResult.Partial;
                            // '**/' or '/**/' matched so this can be submatch if it is not quit at this directory
                            while (pattern[i] == '*')
                                if (++i == patternLength)
                                    return MatchResult.FullMatch;

                            // try to match to the next pattern character
                            // skip matching and adjust one directory when second widecard is '/'
                            // this means any directory matched with "**/" or "/**/"
                            if (pattern[i] == pathSeparator && 0 < j && path[j-1] == pathSeparator)
                                j--;
                            // don't care for '?'
                            else if (pattern[i] != '?')
                            {
                                // skip until path has directory separator or quit path
                                while (!AreEqual(path[j], pattern[i]))
                                    if (++j == path.Length)
                                    {
                                        mismatched  = true; // finish this [partial flag is set]
                                        break;
                                    }
                            }
                        }
                        // try to match to the next pattern character
                        else if (pattern[i] != '?')
                        {
                            // compare until '/' or path terminated
                            while (!AreEqual(path[j], pattern[i]))
                            {
                                // terminated at the separator
                                if (path[j] == pathSeparator)
                                {
                                    // A single '*' never spans a separator.
                                    mismatched  = true;
                                    break;
                                }
                                // move to next char
                                if (++j == path.Length)
                                {
                                    // recognize the next one [no matching direcotry] is directory
                                    if (pattern[i] == pathSeparator) result  |= MatchResult.Partial;
                                    // The path ended inside a component where the pattern still
                                    // expects a separator, so deeper paths may match.
                                    mismatched  = true;
                                    break;
                                }
                            }
                        }
                        if (mismatched) break;

                        // record the fall back point
                        ++fallPos;
                        // The array grows by four when full. For absolute patterns fallback is
                        // still null here and nothing is copied.
                        if (fallback == null || fallPos == fallback.Length)
                        {
                            FallbackFrame[] newFallback= new FallbackFrame[fallPos+4];
                            if (0 < fallPos) Array.Copy(fallback, newFallback, fallPos);
                            fallback= newFallback;
                        }
                        // i is past the star run and j is the path char compared with pattern[i]
                        // right below.
                        fallback[fallPos].PatternPos = i;
                        fallback[fallPos].PathPos    = j;
                    }

                    // found difference between pattern
                    if (pattern[i] == '?')
                    {
                        // '?' not match '/' nor '*'
                        if (path[j] == pathSeparator || path[j] == '*')
                        {
                            mismatched  = true;
                            break;
                        }
                    }
                    else if (!AreEqual(pattern[i], path[j]))
                    {
                        mismatched  = true;
                        break;
                    }
                }

                // If the path ends first, the result is a full match only when the pattern ends
                // too. A pending separator in the pattern adds Partial. SubMatch does not return
                // here; the frames below are still retried.
                if (!mismatched)
                {
                    // path matching
                    if (j == path.Length)
                    {
                        // path is ended, though pattern left
                        if (i != patternLength)
                            return pattern[i] == pathSeparator ? result|MatchResult.Partial : result;

                        return MatchResult.FullMatch;
                    }
                    // pattern is end, check next path char and return submatched
                    else if (i == patternLength)
                    {
                        // "aaa/ooo/ooo" -> "aaa/ooo" : [sub match]
                        // "aaaooo/ooo"  -> "aaa/oo"  : [mismatch]
                        // "aaaooo/ooo"  -> "aaa/ooo" : [petail match]
                        if ((path[j] == pathSeparator || path[j-1] == pathSeparator)) result |= MatchResult.SubMatch;
                    }
                }

                // retrieve fallback point and fallback once as partial match
                do
                {
                    // not have fallback
                    if (fallPos < 0) return result;

                    // Frames are retried newest first, and a spent frame is popped. Flags gathered
                    // so far stay in result and are returned once no frame is left.
                    j   = fallback[fallPos].PathPos;
                    i   = fallback[fallPos].PatternPos;

                    // move to the next check point
                    if (i == 0) while (path[j] != pathSeparator && ++j<path.Length) {}
                    // The '*' takes one more path char, and past the end the frame is spent. A
                    // frame for a single '*' (pattern[i-2] not '*') is also dropped on reaching a
                    // separator, while a "**" frame goes on across it.
                    if (++j >= path.Length) { fallPos--; continue; }

                    // found next point
                    if (path[j] == pathSeparator && 0 < i && (i == 1 || pattern[i-2] != '*')) { fallPos--; continue; }

                    break;
                }
                while(true);
                // Storing the new start makes the next retry of this frame move one char further.
                fallback[fallPos].PathPos = j;
            }
        }

        private struct FallbackFrame
        {
            public int PathPos;
            public int PatternPos;
        }

        /// <summary>
        /// glob matching result [0b0000_0FSP]
        /// </summary>
        [Flags]
        public enum MatchResult : byte
        {
            Mismatch    = 0x00,
            /// <summary>
            /// Set when the path ended where the pattern continues with a separator, or once any
            /// "**" was reached.
            /// </summary>
            Partial     = 0x01,
            /// <summary>
            /// Set when the pattern ended at a separator boundary with path left over.
            /// </summary>
            SubMatch    = 0x02,
            FullMatch   = 0x04,
        }

        /// <summary>
        /// this function returns whether the given pattern will match the path
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="pattern">A pattern to check</param>
        /// <returns>the give pattern matched</returns>
        public static bool IsFullMatch(string path, string pattern)
        {
            return (PatternMatch(path, pattern) & MatchResult.FullMatch) != 0;
        }

        /// <summary>
        /// this function returns whether the given pattern will match the path
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="pattern">A pattern to check</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>the give pattern matched</returns>
        public static bool IsFullMatch(string path, string pattern, char pathSeparator)
        {
            return (PatternMatch(path, pattern, pathSeparator) & MatchResult.FullMatch) != 0;
        }

        /// <summary>
        /// this function returns whether the given pattern will match the path partially
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="pattern">A pattern to check</param>
        /// <returns>The give pattern matched</returns>
        public static bool IsPartialMatch(string path, string pattern)
        {
            // FullMatch is always returned with no other flag, so this holds for a non-full result
            // carrying Partial.
            return (PatternMatch(path, pattern) & (MatchResult.Partial | MatchResult.FullMatch)) == MatchResult.Partial;
        }

        /// <summary>
        /// this function returns whether the given pattern will match the path partially
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="pattern">A pattern to check</param>
        /// <param name="pathSeparator">directory separator</param>
        /// <returns>The give pattern matched</returns>
        public static bool IsPartialMatch(string path, string pattern, char pathSeparator)
        {
            return (PatternMatch(path, pattern, pathSeparator) & (MatchResult.Partial | MatchResult.FullMatch)) == MatchResult.Partial;
        }

        /// <summary>
        /// compare a character is equal or is not with upper/lower care
        /// </summary>
        /// <param name="a">first character to compare</param>
        /// <param name="b">second character to compare</param>
        /// <returns>true when the two chars are same (without case)</returns>
        private static bool AreEqual(char a, char b)
        {
            return a == b || char.ToLowerInvariant(a) == char.ToLowerInvariant(b);
        }
    }
    //--------------------
}
