using System;
using System.IO;
using System.Text;

namespace ChunkyViewer.Tests {
  /// <summary>
  /// Writes small chunky files for the tests: every chunk has MinVersion 2 and Flags 7 where the
  /// file's version carries them.
  /// </summary>
  static class ChunkyFile {
    public static byte[] Chunk(uint version, string type, string id, string name, params byte[][] body) {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);
      int size = 0;
      foreach (byte[] part in body)
        size += part.Length;
      writer.Write(Encoding.ASCII.GetBytes(type + id));
      writer.Write(1u);
      writer.Write(size);
      writer.Write(name == null ? 0 : name.Length + 1);
      if (version >= 2)
        writer.Write(2);
      if (version >= 3)
        writer.Write(7u);
      if (name != null)
        writer.Write(Encoding.ASCII.GetBytes(name + "\0"));
      foreach (byte[] part in body)
        writer.Write(part);
      return stream.ToArray();
    }

    public static string Write(uint version, params byte[][] chunks) {
      string path = Path.GetTempFileName();
      using (BinaryWriter writer = new BinaryWriter(File.Create(path))) {
        writer.Write(Encoding.ASCII.GetBytes("Relic Chunky\r\n\x1a\0"));
        writer.Write(version);
        writer.Write(1u);
        if (version >= 3) {
          writer.Write(36u);
          writer.Write(36u);
          writer.Write(1u);
        }
        foreach (byte[] chunk in chunks)
          writer.Write(chunk);
      }
      return path;
    }

    /// <summary>
    /// FOLD MODL "model" holding DATA INFO "info" (1000 bytes) and an empty FOLD EMPT, then
    /// DATA TAIL with 4 bytes.
    /// </summary>
    public static string Sample(uint version) {
      return Write(version,
        Chunk(version, "FOLD", "MODL", "model",
          Chunk(version, "DATA", "INFO", "info", new byte[1000]),
          Chunk(version, "FOLD", "EMPT", null)),
        Chunk(version, "DATA", "TAIL", null, new byte[4]));
    }
  }
}
