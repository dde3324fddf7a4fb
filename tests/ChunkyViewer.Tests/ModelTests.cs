/*
 * Checks the loading model on files built by ChunkyFile: header fields by file version, header and
 * data totals with overhead percentages, depth-first enumeration, tree stacks, the overhead match
 * rule and rejection of bad files.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace ChunkyViewer.Tests {
  /// <summary>
  /// The rules that loading, inspecting and finding rest on.
  /// </summary>
  public class ModelTests {
    [Fact]
    public void ChunkHeadersFollowFileVersion() {
      // Version 1 headers carry neither MinVersion nor Flags, so both read as zero; 26 is 20 bytes
      // of type, ID, version, size and name length plus "model\0", and version 3 adds two 4-byte
      // fields for 34.
      ChunkHeader v1 = ((Chunk)new LoadChunky(ChunkyFile.Sample(1)).Chunks[0]).Header;
      Assert.Equal(new object[] { "FOLD", "MODL", "model", 0, 0u, 26L },
        new object[] { v1.Type, v1.ID, v1.Name, v1.MinVersion, v1.Flags, v1.HeaderSize });
      ChunkHeader v3 = ((Chunk)new LoadChunky(ChunkyFile.Sample(3)).Chunks[0]).Header;
      Assert.Equal(new object[] { "FOLD", "MODL", "model", 2, 7u, 34L },
        new object[] { v3.Type, v3.ID, v3.Name, v3.MinVersion, v3.Flags, v3.HeaderSize });
    }

    [Fact]
    public void FolderTotalsAndOverhead() {
      LoadChunky chunky = new LoadChunky(ChunkyFile.Sample(3));
      Chunk folder = (Chunk)chunky.Chunks[0];
      // MODL's 34, INFO's 33 (20 + 8 + "info\0") and the nameless EMPT's 28 add up, while only
      // INFO's 1000 body bytes count as data.
      Assert.Equal(34 + 33 + 28, folder.TotalHeaderSize);
      Assert.Equal(1000, folder.TotalDataSize);
      // 9500 / 1034 and 2800 / 32 truncate.
      Assert.Equal(9, folder.HeaderOverheadPercentage);
      Assert.Equal(87, ((Chunk)chunky.Chunks[1]).HeaderOverheadPercentage);
      // The empty folder, with 28 header bytes and no data, is expected to give 1000.
      Assert.Equal(1000, ((Chunk)folder.Children[1]).HeaderOverheadPercentage);
    }

    [Fact]
    public void EnumeratorWalksDepthFirstAndTreeStackLeadsDown() {
      LoadChunky chunky = new LoadChunky(ChunkyFile.Sample(3));
      ArrayList ids = new ArrayList();
      IEnumerator walk = chunky.GetEnumerator();
      while (walk.MoveNext())
        ids.Add(((Chunk)walk.Current).Header.ID);
      // Pre-order: a folder comes before its children, and its children before its next sibling.
      Assert.Equal(new object[] { "MODL", "INFO", "EMPT", "TAIL" }, ids.ToArray());

      Chunk folder = (Chunk)chunky.Chunks[0];
      // ToArray lists the stack in pop order, outermost first, the order ExpandToNode walks it.
      Assert.Equal(new object[] { folder, folder.Children[1] }, chunky.GetTreeStack((Chunk)folder.Children[1]).ToArray());
      Assert.Empty(chunky.GetTreeStack(new Chunk()));
    }

    [Fact]
    public void FindOverheadIsStrictlyHigher() {
      Chunk tail = (Chunk)new LoadChunky(ChunkyFile.Sample(3)).Chunks[1];
      Assert.False(new FindOverhead(87).Compare(tail));
      // TAIL's overhead is 87, so a threshold of 87 fails and 86 passes: a match must be higher,
      // not equal.
      Assert.True(new FindOverhead(86).Compare(tail));
    }

    [Fact]
    public void LoadRejectsBadFiles() {
      string notChunky = Path.GetTempFileName();
      File.WriteAllText(notChunky, "This is plain text, not a chunky file.");
      Assert.Equal("File is not a Relic Chunky File.", Assert.Throws<Exception>(() => new LoadChunky(notChunky)).Message);

      byte[] chunk = ChunkyFile.Chunk(3, "DATA", "INFO", "info", new byte[8]);
      byte[] cutData = new byte[chunk.Length - 1];
      Array.Copy(chunk, cutData, cutData.Length);
      // Dropping the last body byte makes the data read run past the end.
      Assert.Throws<EndOfStreamException>(() => new LoadChunky(ChunkyFile.Write(3, cutData)));
      byte[] cutName = new byte[30];
      Array.Copy(chunk, cutName, cutName.Length);
      // 30 bytes keep the 28 bytes of header fields and two bytes of the name, so reading the name
      // runs out.
      Assert.Throws<EndOfStreamException>(() => new LoadChunky(ChunkyFile.Write(3, cutName)));
    }
  }
}
