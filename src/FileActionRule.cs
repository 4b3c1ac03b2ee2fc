namespace RALRAREX.DeDuplicator
{
  /// <summary>
  /// The FileActionRule enumeration of decision rules of the automation, stored by name in the catalog.
  /// </summary>
  public enum FileActionRule
  {
    /// <summary>
    /// Rules mostly come in opposite pairs over one criterion; the last four act on a pattern match
    /// or mismatch.
    /// </summary>
    RetainDeeperPath,
    RetainShallowerPath,
    RetainLongerPath,
    ShorterPath,
    RetainLongerDirectoryName,
    RetainShorterDirectoryName,
    RetainLongerFileName,
    RetainShorterFileName,
    RetainOlderCreationDate,
    RetainYoungerCreationDate,
    RetainSmallerFileLength,
    RetainLargerFileLength,
    RetainLowerImageResolution,
    RetainHigherImageResolution,
    RetainLowerImageDPI,
    RetainHigherImageDPI,
    RetainMatchPattern,
    RetainMismatchPattern,
    LinkMatchPattern,
    LinkMismatchPattern,
  }
}
