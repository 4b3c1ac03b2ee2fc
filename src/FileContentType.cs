namespace RALRAREX.DeDuplicator
{
  /// <summary>
  /// The FileContentType enumeration of file kinds by extension, stored by name in the catalog.
  /// </summary>
  public enum FileContentType
  {
    /// <summary>
    /// Other comes first, so it is the default value.
    /// </summary>
    Other,
    Image,
    Audio,
    Video,
    Executable,
  }
}
