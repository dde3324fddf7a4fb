/*
 * Shows a loaded chunky file as a tree of chunks next to a read-only text box with the selected
 * chunk's fields. OpenFile builds a LoadChunky, swaps it in only if loading succeeded, resets the
 * find dialog and rebuilds the tree with AddNodes, which puts each Chunk in its node's Tag.
 * Selecting a node, by the user or through ExpandToNode, raises AfterSelect, which reads the Chunk
 * back from the Tag and fills the details. The find dialog is created once, given this form, and
 * kept until the form is disposed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace ChunkyViewer {
  /// <summary>
  /// The main window: the chunk tree of the loaded file on the left, the selected chunk's values on
  /// the right.
  /// </summary>
  public class ChunkyView : System.Windows.Forms.Form {
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem menuItemFile;
    private System.Windows.Forms.MenuItem menuItemOpen;
    private System.Windows.Forms.MenuItem menuItemSearch;
    private System.Windows.Forms.MenuItem menuItemFindOverhead;
    private System.Windows.Forms.TreeView treeView1;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.TextBox textBoxDetails;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;

    /// <summary>
    ///    Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Starts as an empty LoadChunky, so LoadedChunkyFile is not null before a file is opened; only
    /// a successful OpenFile replaces it.
    /// </summary>
    private LoadChunky m_loadedChunkyFile;
    /// <summary>
    /// Created once in the constructor with this form passed in, and reused for every search.
    /// </summary>
    private FindHeaderOverhead m_findDialog;

    public ChunkyView() {
      InitializeComponent();
      m_loadedChunkyFile = new LoadChunky();
      m_findDialog = new FindHeaderOverhead(this);
    }

    /// <summary>
    /// The file now shown; an empty tree until a file is opened.
    /// </summary>
    public LoadChunky LoadedChunkyFile {
      get { return m_loadedChunkyFile; }
    }

    /// <summary>
    ///    Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null )
          components.Dispose();
        // The find dialog is not in components, so it is disposed here along with the form.
        m_findDialog.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    ///    Required method for Designer support - do not modify
    ///    the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuItemFile = new System.Windows.Forms.MenuItem();
      this.menuItemOpen = new System.Windows.Forms.MenuItem();
      this.menuItemSearch = new System.Windows.Forms.MenuItem();
      this.menuItemFindOverhead = new System.Windows.Forms.MenuItem();
      this.treeView1 = new System.Windows.Forms.TreeView();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.textBoxDetails = new System.Windows.Forms.TextBox();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItemFile,
                                                                              this.menuItemSearch});
      // 
      // menuItemFile
      // 
      this.menuItemFile.Index = 0;
      this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                 this.menuItemOpen});
      this.menuItemFile.Text = "&File";
      // 
      // menuItemOpen
      // 
      this.menuItemOpen.Index = 0;
      this.menuItemOpen.Text = "&Open...";
      this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
      // 
      // menuItemSearch
      // 
      this.menuItemSearch.Index = 1;
      this.menuItemSearch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                   this.menuItemFindOverhead});
      this.menuItemSearch.Text = "&Search";
      // 
      // menuItemFindOverhead
      // 
      this.menuItemFindOverhead.Index = 0;
      this.menuItemFindOverhead.Text = "Find Header Overhead...";
      this.menuItemFindOverhead.Click += new System.EventHandler(this.menuItemFindOverhead_Click);
      // 
      // treeView1
      // 
      this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
      this.treeView1.HideSelection = false;
      this.treeView1.Name = "treeView1";
      this.treeView1.Size = new System.Drawing.Size(280, 433);
      this.treeView1.TabIndex = 0;
      this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(280, 0);
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(3, 433);
      this.splitter1.TabIndex = 1;
      this.splitter1.TabStop = false;
      // 
      // textBoxDetails
      // 
      this.textBoxDetails.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxDetails.Location = new System.Drawing.Point(283, 0);
      this.textBoxDetails.Multiline = true;
      this.textBoxDetails.Name = "textBoxDetails";
      this.textBoxDetails.ReadOnly = true;
      this.textBoxDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.textBoxDetails.Size = new System.Drawing.Size(357, 433);
      this.textBoxDetails.TabIndex = 2;
      this.textBoxDetails.Text = "";
      this.textBoxDetails.WordWrap = false;
      // 
      // ChunkyView
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(640, 433);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.textBoxDetails,
                                                                  this.splitter1,
                                                                  this.treeView1});
      this.Menu = this.mainMenu1;
      this.Name = "ChunkyView";
      this.Text = "Chunky Viewer";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The start of the program.
    /// </summary>
    [STAThread]
    static void Main() {
      // Runs the message loop until this window closes; the single-threaded apartment set above is
      // what WinForms and its file dialogs need.
      Application.Run(new ChunkyView());
    }

    private void menuItemOpen_Click(object sender, EventArgs e) {
      // Cancelling the dialog leaves the current file and tree as they are.
      if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
        OpenFile(openFileDialog1.FileName);
    }

    /// <summary>
    /// The dialog is made once; Close only hides it, so this shows the same one again.
    /// </summary>
    private void menuItemFindOverhead_Click(object sender, EventArgs e) {
      // Show alone would not raise a dialog that is already visible; Activate brings it to the
      // front.
      m_findDialog.Show();
      m_findDialog.Activate();
    }

    /// <summary>
    /// Loads the file and shows its chunks. A file that can't be loaded gives a message, and the
    /// file and tree shown before stay.
    /// </summary>
    public void OpenFile(string filename) {
      LoadChunky chunky;
      try {
        // Loading into a local first means a throw leaves the field, title and tree untouched.
        chunky = new LoadChunky(filename);
      } catch (Exception ex) {
        MessageBox.Show(this, ex.Message, "Open");
        return;
      }
      m_loadedChunkyFile = chunky;
      Text = "Chunky Viewer - " + Path.GetFileName(filename);
      // The search's position lies in the old tree.
      m_findDialog.Reset();
      // The old text described a chunk of the previous file.
      textBoxDetails.Text = "";
      // BeginUpdate holds off redrawing while the whole tree is rebuilt, and EndUpdate must follow
      // to show it.
      treeView1.BeginUpdate();
      treeView1.Nodes.Clear();
      AddNodes(treeView1.Nodes, m_loadedChunkyFile.Chunks);
      treeView1.EndUpdate();
    }

    private void AddNodes(TreeNodeCollection nodes, ArrayList chunks) {
      // Children can be null, which ends the recursion down that branch.
      if (chunks == null)
        return;
      foreach (Chunk chunk in chunks) {
        ChunkHeader header = chunk.Header;
        // A chunk with no name leaves a trailing space, e.g. "DATA TAIL ".
        TreeNode node = new TreeNode(String.Format("{0} {1} {2}", header.Type, header.ID, header.Name));
        // AfterSelect and ExpandToNode find their way back from a node to its chunk through this
        // Tag.
        node.Tag = chunk;
        nodes.Add(node);
        AddNodes(node.Nodes, chunk.Children);
      }
    }

    /// <summary>
    /// Expands the tree down to the chunk's node and selects it, so the details show it.
    /// </summary>
    public void ExpandToNode(Chunk chunk) {
      // The stack runs from the top-level chunk down to chunk, outermost on top, so each pop goes
      // one level deeper; for EMPT in the sample it pops MODL, then EMPT.
      Stack path = m_loadedChunkyFile.GetTreeStack(chunk);
      TreeNodeCollection nodes = treeView1.Nodes;
      TreeNode found = null;
      while (path.Count > 0) {
        Chunk step = (Chunk)path.Pop();
        foreach (TreeNode node in nodes) {
          if (node.Tag == step) {
            found = node;
            break;
          }
        }
        // Every level on the path is expanded, the target's own node included, and its children
        // become the next collection searched.
        found.Expand();
        nodes = found.Nodes;
      }
      // Setting SelectedNode raises AfterSelect, which fills in the details; an empty stack leaves
      // found null, which clears the selection.
      treeView1.SelectedNode = found;
    }

    private void treeView1_AfterSelect(object sender, TreeViewEventArgs e) {
      // Every node gets a Chunk as its Tag in AddNodes, so this cast holds for any selected node.
      Chunk chunk = (Chunk)e.Node.Tag;
      ChunkHeader header = chunk.Header;
      // Header fields come first, then a blank line and the values worked out over the subtree;
      // for INFO in the version 3 sample this shows Position 70, Header Size 33 and Header
      // Overhead 3%.
      textBoxDetails.Text = String.Format(
        "Type: {0}\r\nID: {1}\r\nVersion: {2}\r\nSize: {3}\r\nMin Version: {4}\r\nFlags: {5}\r\n" +
        "Name: {6}\r\nHeader Size: {7}\r\n\r\nPosition: {8}\r\nTotal Header Size: {9}\r\n" +
        "Total Data Size: {10}\r\nHeader Overhead: {11}%",
        header.Type, header.ID, header.Version, header.Size, header.MinVersion, header.Flags,
        header.Name, header.HeaderSize, chunk.Position, chunk.TotalHeaderSize, chunk.TotalDataSize,
        chunk.HeaderOverheadPercentage);
    }
  }
}
