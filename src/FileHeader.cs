using System;
using System.IO;

namespace ChunkyViewer {
  /// <summary>
  /// The FileHeader contains all that is needed to know/check before
  /// you can start to actually load the file.. i.e. verification that you
  /// have a Chunkyfile, version info. Things that are expected.
  /// </summary>
  public class FileHeader {
    string  m_signature;
    uint    m_version;
    uint    m_platform;
    uint    m_fileHeaderSize;
    uint    m_chunkHeaderSize;
    uint    m_minVersion;

    public string Signature {
      get { return m_signature; }
    }

    public uint Version {
      get { return m_version; }
    }

    public uint Platform {
      get { return m_platform; }
    }

    public uint FileHeaderSize {
      get { return m_fileHeaderSize; }
    }

    public uint ChunkHeaderSize {
      get { return m_chunkHeaderSize; }
    }

    public uint MinVersion {
      get { return m_minVersion; }
    }
    
    public FileHeader(BinaryReader stream) {
      //read signature
      char[] signature = stream.ReadChars(16);
      m_signature = new string( signature );
      if (m_signature.CompareTo("Relic Chunky\x0d\x0a\x1a") != 0) {
        throw new Exception("File is not a Relic Chunky File.");
      }
      m_version = stream.ReadUInt32();
      m_platform = stream.ReadUInt32();
      // Only version 3 and later carry these three fields. Earlier files leave them 0.
      if (m_version >= 3) {
        m_fileHeaderSize = stream.ReadUInt32();
        m_chunkHeaderSize = stream.ReadUInt32();
        m_minVersion = stream.ReadUInt32();
      }

      System.Console.WriteLine("Trying to load chunky file version {0}, platform {1}", m_version, m_platform);
    }
  } 
}
