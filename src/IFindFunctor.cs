using System;

namespace ChunkyViewer {
  /// <summary>
  /// The test that FindHeaderOverhead puts to each chunk in turn; true marks a match.
  /// </summary>
  public interface IFindFunctor {
    bool Compare(Chunk chunk);
  }
}
