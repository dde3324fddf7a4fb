/*
 * Drives the main window as a user would: opening a sample file, checking node texts and tags,
 * selecting a node for its details, and stepping through matches with the find dialog. The
 * assembly attribute runs these tests one at a time, so Application.OpenForms holds only the
 * dialog of the test running.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChunkyViewer.Tests {
  /// <summary>
  /// Opening, inspecting and finding, through the main window.
  /// </summary>
  public class ViewTests {
    static TreeView Tree(ChunkyView view) {
      // Single fails unless the window holds exactly one TreeView.
      return view.Controls.OfType<TreeView>().Single();
    }

    [Fact]
    public void OpenFillsTreeWithEveryChunk() {
      using (ChunkyView view = new ChunkyView()) {
        view.OpenFile(ChunkyFile.Sample(3));
        TreeNodeCollection nodes = Tree(view).Nodes;
        // Nameless chunks show a trailing space after the ID.
        Assert.Equal(new[] { "FOLD MODL model", "DATA TAIL " }, nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.Equal(new[] { "DATA INFO info", "FOLD EMPT " }, nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        // The node holds the very Chunk object from LoadedChunkyFile, not a copy.
        Assert.Same(view.LoadedChunkyFile.Chunks[1], nodes[1].Tag);
      }
    }

    [Fact]
    public void SelectingNodeShowsChunkDetails() {
      using (ChunkyView view = new ChunkyView()) {
        view.OpenFile(ChunkyFile.Sample(3));
        // Show creates the window, so setting SelectedNode below raises AfterSelect.
        view.Show();
        TreeView tree = Tree(view);
        tree.SelectedNode = tree.Nodes[0].Nodes[0];
        string details = view.Controls.OfType<TextBox>().Single().Text;
        // Position 70 is the 36-byte version 3 file header (16-byte signature, two 4-byte fields
        // and three more) plus MODL's 34-byte header.
        Assert.Equal(
          "Type: DATA\r\nID: INFO\r\nVersion: 1\r\nSize: 1000\r\nMin Version: 2\r\nFlags: 7\r\n" +
          "Name: info\r\nHeader Size: 33\r\n\r\nPosition: 70\r\nTotal Header Size: 33\r\n" +
          "Total Data Size: 1000\r\nHeader Overhead: 3%", details);
      }
    }

    [Fact]
    public void FindNextSelectsEachMatchAndOpeningResetsSearch() {
      using (ChunkyView view = new ChunkyView()) {
        string path = ChunkyFile.Sample(3);
        view.OpenFile(path);
        view.Show();
        MenuItem findEntry = view.Menu.MenuItems[1].MenuItems[0];
        // Clicking twice shows the same dialog again, so the Single below finds exactly one.
        findEntry.PerformClick();
        findEntry.PerformClick();
        FindHeaderOverhead dialog = Application.OpenForms.OfType<FindHeaderOverhead>().Single();
        Button findNext = dialog.Controls.OfType<Button>().Single(b => b.Text == "Find Next");
        TreeView tree = Tree(view);

        findNext.PerformClick();
        Assert.Equal("FOLD EMPT ", tree.SelectedNode.Text);
        // Reaching EMPT expanded its parent MODL.
        Assert.True(tree.Nodes[0].IsExpanded);
        Assert.StartsWith("Type: FOLD\r\nID: EMPT", view.Controls.OfType<TextBox>().Single().Text);
        // Reopening resets the search, so the next Find Next finds EMPT again instead of going on
        // to TAIL.
        view.OpenFile(path);
        findNext.PerformClick();
        Assert.Equal("FOLD EMPT ", tree.SelectedNode.Text);
        findNext.PerformClick();
        Assert.Equal("DATA TAIL ", tree.SelectedNode.Text);
      }
    }
  }
}
