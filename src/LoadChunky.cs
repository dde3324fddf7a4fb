/*
 * Opens a file read-only, reads its file header, publishes the file version to
 * ChunkHeader.FileVersion, then parses top-level chunks one after another until the end of the
 * stream, attaching each to a synthetic root. It also provides the ancestor path to a chunk and a
 * pre-order enumeration of the tree.
 */
using System;
using System.IO;
using System.Collections;

namespace ChunkyViewer {
  public class LoadChunky : IEnumerable {
    FileHeader  m_fileHeader;
    Chunk       m_rootChunk;

    public LoadChunky() {
      m_rootChunk = new Chunk();
    }


    public LoadChunky( string filename ) {
      m_rootChunk = new Chunk();
      FileStream fileStream = null;
      System.Console.WriteLine("Loading Chunky file {0}", filename);
      try {
        fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fileStream);
      
        m_fileHeader = new FileHeader(br);
        // Must come before any chunk is read, since the header layout depends on it; loading
        // another file changes it for all later reads.
        ChunkHeader.FileVersion = m_fileHeader.Version;
        while(br.BaseStream.Position < br.BaseStream.Length) {
          m_rootChunk.Children.Add(new Chunk(m_rootChunk, br));
        }
      } finally {
       // Closes the file even when parsing throws; the exception still reaches the caller.
       if (fileStream != null)
          fileStream.Close();
      }
    }

    /// <summary>
    /// Searches by reference, depth-first; on a match each level pushes itself while unwinding, so
    /// the found chunk is at the bottom and the root on top.
    /// </summary>
    private bool Rec_GetTreeStack(Chunk findChunk, Chunk currentChunk, ref Stack result) {
      if (findChunk == currentChunk) {
        result.Push(currentChunk);
        return true;
      }
      if (currentChunk.Children != null) {
        foreach(Chunk child in currentChunk.Children) {
          if (Rec_GetTreeStack(findChunk, child, ref result)) {
            result.Push(currentChunk);
            return true;
          }
        }
      }
      return false;
    }

    public Stack GetTreeStack(Chunk findChunk) {
      // 30 is only the starting capacity; deeper paths still fit.
      Stack result = new Stack(30);
      Rec_GetTreeStack(findChunk, m_rootChunk, ref result);
      // Drops the synthetic root. Example: for root, A, B the caller pops A then B; an unfound
      // chunk yields an empty stack.
      if (result.Count > 0)
        result.Pop();
      return result;
    }

    public FileHeader Header {
      get { return m_fileHeader; }
    }

    public ArrayList Chunks {
      get { return m_rootChunk.Children; }
    }

    public IEnumerator GetEnumerator() {
      return new ChunkyEnumerator(m_rootChunk);
    }
  }
}
