namespace MECore
{
  /// <summary>
  /// Editor mode
  /// </summary>
  public enum Mode
  {
    /// <summary>
    /// Zero is the default, so a mode that is never set reads as unspecified.
    /// </summary>
    unspecified = 0,
    expert = 1,
    normal = 2
  }
}
