/*
 * Parses one chunk from a binary reader, recursing into nested chunks when the type tag is "FOLD"
 * and otherwise reading the chunk's payload bytes. After parsing, it totals header and payload
 * sizes over the whole subtree and derives a header overhead percentage from them. The
 * parameterless constructor builds an empty root that only collects top-level chunks.
 */
using System;
using System.Collections;
using System.IO;

namespace ChunkyViewer {
  /// <summary>
  /// This class represents a Chunk, not the Chunky. It can contain 
  /// subChunks, if it is a folder. It has a size and is of a certain type.
  /// </summary>
  public class Chunk {
    ChunkHeader  m_header;
    ArrayList    m_children;
    byte[]       m_data;
    
    int          m_headerOverheadPercentage;
    long         m_totalHeaderSize;
    long         m_totalDataSize;
    long         m_position;
    
    Chunk        m_parent;

    public ChunkHeader Header {
      get { return m_header; }
    }

    public ArrayList Children {
      get { return m_children; }
    }

    public byte[] Data {
      get { return m_data; }
    }

    public int HeaderOverheadPercentage {
      get { return m_headerOverheadPercentage; }
    }

    public long TotalHeaderSize {
      get { return m_totalHeaderSize; }
    }

    public long TotalDataSize {
      get { return m_totalDataSize; }
    }

    public long Position {
      get { return m_position; }
    }

    public Chunk Parent {
      get { return m_parent; }
    }

    // Basic constructor
    public Chunk() {
      m_header = new ChunkHeader();
      m_children = new ArrayList();
      m_parent = null;
    }

    public Chunk(Chunk parent, BinaryReader stream) {
      // Taken before the header is read, so Position is the offset where this chunk's header
      // starts.
      m_position = stream.BaseStream.Position;
      m_parent = parent;
      m_header = new ChunkHeader(stream);
      // Compared against the bytes left after the header, so a truncated chunk throws instead of
      // returning a short read.
      if (m_header.Size > stream.BaseStream.Length - stream.BaseStream.Position)
        throw new EndOfStreamException("Chunk extends past the end of the file.");
      if (m_header.Type == "FOLD") {
        // A folder's payload is its children, read back to back until the stream reaches the end
        // of the folder's declared size.
        long chunkEnd = stream.BaseStream.Position + m_header.Size;
        m_children = new ArrayList();
        while( stream.BaseStream.Position < chunkEnd ) {
          m_children.Add(new Chunk(this, stream));
        }
      } else {
        m_data = stream.ReadBytes( (int)m_header.Size );
      }
      m_totalHeaderSize = GetHeaderSizes();
      m_totalDataSize = GetDataSizes(); 
      // Used when the subtree has no payload bytes, where the division below would have no data to
      // measure against.
      m_headerOverheadPercentage = 1000;
      if (m_totalDataSize > 0) {
        // Integer percentage of header bytes against payload plus this chunk's own header.
        // Example: a data chunk with a 30-byte header and 70 bytes of data gives 30*100/(70+30) =
        // 30.
        m_headerOverheadPercentage = (int)((m_totalHeaderSize * 100) / (m_totalDataSize + m_header.HeaderSize));
      }
    }


    /// <summary>
    /// Sums this chunk's header size and, recursively, that of every descendant; the root from the
    /// parameterless constructor adds 0.
    /// </summary>
    public long GetHeaderSizes() {
      long size = m_header.HeaderSize;
      if (m_children != null) {
        foreach (Chunk child in m_children) {
          size += child.GetHeaderSizes();
        }
      }
      return size;
    }

    public long GetDataSizes() {
      long size = 0;
      // A folder's Size spans its children's headers and data, so it is skipped here and only the
      // children's payloads are counted through recursion.
      if (m_header.Type != "FOLD")
        size += m_header.Size;
      if (m_children != null) {
        foreach (Chunk child in m_children) {
          size += child.GetDataSizes();
        }
      }
      return size;
    }
  }
}
