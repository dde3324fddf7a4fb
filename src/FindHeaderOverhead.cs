/*
 * A tool window that finds, one click at a time, the next chunk in the viewer's loaded file whose
 * header overhead percentage exceeds the value in the number box. The enumerator and threshold are
 * created on the first search and kept between clicks, so each Find Next resumes after the last
 * match. A changed threshold only applies once the search runs to the end or Reset is called.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ChunkyViewer {

  public class FindHeaderOverhead : System.Windows.Forms.Form {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button buttonFind;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.NumericUpDown numericUpDown1;

    /// <summary>
    ///    Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Viewer that owns the loaded file and is asked to reveal each match.
    /// </summary>
    private ChunkyView m_viewer;
    /// <summary>
    /// Null means no search is in progress; the next click starts a new one.
    /// </summary>
    private IEnumerator m_currentItem;
    private IFindFunctor m_findFunctor;

    public FindHeaderOverhead(ChunkyView viewer) {
      InitializeComponent();
      m_viewer = viewer;
      m_currentItem = null;
    }

    /// <summary>
    ///    Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null )
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    ///    Required method for Designer support - do not modify
    ///    the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.label1 = new System.Windows.Forms.Label();
      this.buttonFind = new System.Windows.Forms.Button();
      this.buttonClose = new System.Windows.Forms.Button();
      this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(16, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(208, 23);
      this.label1.TabIndex = 1;
      this.label1.Text = "Find Chunks with overhead higher than:";
      // 
      // buttonFind
      // 
      this.buttonFind.Location = new System.Drawing.Point(336, 16);
      this.buttonFind.Name = "buttonFind";
      this.buttonFind.Size = new System.Drawing.Size(88, 24);
      this.buttonFind.TabIndex = 3;
      this.buttonFind.Text = "Find Next";
      this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
      // 
      // buttonClose
      // 
      this.buttonClose.Location = new System.Drawing.Point(336, 48);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(88, 24);
      this.buttonClose.TabIndex = 4;
      this.buttonClose.Text = "Close";
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // numericUpDown1
      // 
      this.numericUpDown1.Location = new System.Drawing.Point(240, 16);
      this.numericUpDown1.Maximum = new System.Decimal(new int[] {
                                                                   1000,
                                                                   0,
                                                                   0,
                                                                   0});
      this.numericUpDown1.Name = "numericUpDown1";
      this.numericUpDown1.Size = new System.Drawing.Size(56, 20);
      this.numericUpDown1.TabIndex = 6;
      this.numericUpDown1.Value = new System.Decimal(new int[] {
                                                                 10,
                                                                 0,
                                                                 0,
                                                                 0});
      // 
      // FindHeaderOverhead
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(440, 88);
      this.ControlBox = false;
      this.Controls.Add(this.numericUpDown1);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.buttonFind);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FindHeaderOverhead";
      this.ShowInTaskbar = false;
      this.Text = "Find Header Overhead";
      this.TopMost = true;
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Hides instead of closing, so the window and its search state remain for the next use.
    /// </summary>
    private void buttonClose_Click(object sender, EventArgs e) {
      Hide();
    }

    private void buttonFind_Click(object sender, EventArgs e) {
      FindNext();
    }
    
    private void FindNext() {
      if (m_currentItem == null) {
        // The threshold is read only here, when a new search begins; the box allows 0 to 1000.
        m_currentItem = m_viewer.LoadedChunkyFile.GetEnumerator();
        m_findFunctor = new FindOverhead((int)numericUpDown1.Value);
      }

      while(m_currentItem.MoveNext()) {
        if (m_findFunctor.Compare((Chunk)m_currentItem.Current)) {
          // Returns with the enumerator left on the match, so the next click continues after it.
          m_viewer.ExpandToNode((Chunk)m_currentItem.Current);
          return;
        }
      }
      // Cleared before the message, so the next click restarts from the first chunk with the
      // current box value.
      Reset();
      MessageBox.Show(this, "No more items found");
    }

    public void Reset() {
      m_findFunctor = null;
      m_currentItem = null;
    }
  }

  public class FindOverhead : IFindFunctor {
    private int m_minOverhead;

    public FindOverhead(int minOverhead) {
      m_minOverhead = minOverhead;
    }

    public bool Compare(Chunk chunk) {
      // Strictly greater than: with a threshold of 10, a chunk at exactly 10 percent is not
      // matched.
      if (chunk.HeaderOverheadPercentage > m_minOverhead)
        return true;
      return false;
    }
  }
}
