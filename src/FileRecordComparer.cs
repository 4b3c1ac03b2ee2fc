/*
 * Orders scan file records with a chain of comparison delegates, where the first non-zero result
 * decides, and adds a path filter built from match and mismatch patterns.
 */
using System;
using System.Collections.Generic;
using RALRAREX.Common;

namespace RALRAREX.DeDuplicator
{
  /// <summary>
  /// The FileRecordComparer class components compared in order.
  /// </summary>
  class FileRecordComparer : IComparer<ScanStorage.ViewFileRecord>
  {
    /// <summary>
    /// Only the first _count delegates are consulted, so this count must not exceed the array
    /// length.
    /// </summary>
    private protected int _count;
    private protected Comparison<ScanStorage.ViewFileRecord>[] _comparison;

    public FileRecordComparer(Comparison<ScanStorage.ViewFileRecord>[] comparison, int count)
    {
      _count = count;
      _comparison = comparison;
    }

    public int Compare(ScanStorage.ViewFileRecord x, ScanStorage.ViewFileRecord y)
    {
      // A count of zero makes every pair compare equal.
      for (int i = 0; i < _count; i++)
      {
        int result = _comparison[i](x, y);
        if (result != 0)
          return result;
      }
      return 0;
    }
  }

  /// <summary>
  /// The FileLinkGroupSelector class components compared in order and links only files matching or not matching patterns.
  /// </summary>
  class FileLinkGroupSelector : FileRecordComparer
  {
    private string[] _matchPatterns;
    private string[] _mismatchPatterns;

    public FileLinkGroupSelector(Comparison<ScanStorage.ViewFileRecord>[] comparison, int count, string[] matchPatterns, string[] mismatchPatterns) : base(comparison, count)
    {
      _matchPatterns = matchPatterns;
      _mismatchPatterns = mismatchPatterns;
    }

    /// <summary>
    /// Match patterns are tried first, and any hit accepts the path; otherwise a non-empty mismatch
    /// list rejects the path on a hit and accepts it when nothing matches.
    /// </summary>
    public bool AcceptPath(string path)
    {
      if (_matchPatterns != null && _matchPatterns.Length > 0)
      {
        foreach (var pattern in _matchPatterns)
          if (PathUtil.IsFullMatch(path, pattern))
            return true;
      }
      if (_mismatchPatterns != null && _mismatchPatterns.Length > 0)
      {
        foreach (var pattern in _mismatchPatterns)
          if (PathUtil.IsFullMatch(path, pattern))
            return false;
        return true;
      }

      // A path is rejected here when it matched no match pattern and there are no mismatch
      // patterns, which includes the case where both lists are null or empty.
      return false;
    }
  }
}
