/*
 * Walks a chunk tree depth-first in pre-order. Reset places Current on the root, so the first
 * MoveNext yields the root's first child and the root itself is never returned. Without children,
 * MoveNext climbs parents until it finds a next sibling, and returns false on reaching a chunk
 * with no parent.
 */
using System;
using System.Collections;

namespace ChunkyViewer {
  /// <summary>
  /// Summary description for ChunkyEnumerator.
  /// </summary>
  public class ChunkyEnumerator : IEnumerator {
    private Chunk m_current;
    private Chunk m_rootChunk;

    public ChunkyEnumerator(Chunk rootChunk) {
      m_rootChunk = rootChunk;
      Reset();
    }

    public void Reset() {
      m_current = m_rootChunk;
    }

    public object Current {
      get { return m_current; }
    }

    public bool MoveNext() {
      if (m_current.Children != null && m_current.Children.Count > 0) {
        m_current = (Chunk)m_current.Children[0];
        return true;
      }

      while(true) {
        if (m_current.Parent == null)
          return false;

        Chunk parent = m_current.Parent;
        int pos=0;
        // Locates the current chunk among its siblings by reference, then steps one past it.
        while (pos < parent.Children.Count && m_current != parent.Children[pos])
          pos++;
        pos++;
        if (pos < parent.Children.Count) {
          m_current = (Chunk)parent.Children[pos];
          return true;
        }
        // No sibling follows, so climb one level and look for the parent's next sibling.
        m_current = parent;
      }
    }
  }
}
