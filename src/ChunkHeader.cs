/*
 * Reads one chunk header: a four-character type tag, a four-character id, version, payload size
 * and name length, then fields whose presence depends on the static FileVersion, then the name.
 * HeaderSize records how many bytes the read consumed. Because FileVersion is shared by every
 * header, it must match the file's version before any header is parsed. The parameterless
 * constructor gives the placeholder tags "ROOT".
 */
using System;
using System.IO;

namespace ChunkyViewer {
  /// <summary>
  /// This class represents the Chunkyheader
  /// </summary>
  public class ChunkHeader {
    private enum ChunkType {
      Folder,
      Data
    };
    /// <summary>
    /// Static, so every header read uses the same value until it is changed.
    /// </summary>
    public static uint FileVersion = 3;

    string      m_type;
    string      m_id;
    uint        m_version;
    uint        m_size;
    int         m_minVersion;
    uint        m_flags;
    string      m_name;
    long        m_headerSize;

    public string Type {
      get { return m_type; }
    }

    public string ID {
      get { return m_id; }
    }

    public uint Version {
      get { return m_version; }
    }

    public uint Size {
      get { return m_size; }
    }

    public int MinVersion {
      get { return m_minVersion; }
    }

    public uint Flags {
      get { return m_flags; }
    }

    public string Name {
      get { return m_name; }
    }

    public long HeaderSize {
      get { return m_headerSize; }
    }

    public ChunkHeader() {
      m_type = "ROOT";
      m_id = "ROOT";
    }

    public ChunkHeader(BinaryReader stream) {
      // Holds the start position for now; it becomes a byte count once the header has been read.
      m_headerSize = stream.BaseStream.Position;
      char[] headerChars = stream.ReadChars(4);
      // Zero characters become spaces, so a tag padded with zeros compares as a space-padded
      // string.
      for (int i = 0; i < 4; i++)
        if (headerChars[i] == 0) headerChars[i] = ' ';

      m_type = new String(headerChars);
      headerChars = stream.ReadChars(4);
      for (int i = 0; i < 4; i++)
        if (headerChars[i] == 0) headerChars[i] = ' ';

      m_id = new String(headerChars);
      m_version = stream.ReadUInt32();
      m_size = stream.ReadUInt32();
      uint nameSize = stream.ReadUInt32();

      // Older files lack this field, so it stays 0 for them.
      if (FileVersion >= 2) {
        m_minVersion= stream.ReadInt32();
      }

      if (FileVersion >= 3) {
        m_flags = stream.ReadUInt32();
      }

      if (nameSize > 0) {
        if (nameSize > stream.BaseStream.Length - stream.BaseStream.Position)
          throw new EndOfStreamException("Chunk name extends past the end of the file.");
        // The stored length includes a terminating character, which is read and discarded
        // separately.
        char[] name = stream.ReadChars( (int)nameSize-1 );
        stream.ReadChar();
        m_name = new string( name );
      } else {
        m_name = null;
      }
      // Example: a header read from offset 100 to offset 130 gives a HeaderSize of 30.
      m_headerSize = stream.BaseStream.Position - m_headerSize;
    }
  }
}
