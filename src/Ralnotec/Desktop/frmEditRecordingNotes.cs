/*
 * Hosts one RichTextBox that fills the form, driven by a main menu built in code. File > Import
 * loads an RTF file into the box. The Edit, View and Format items act on the box's current
 * selection or caret, and most format items toggle between a fixed value and its reset. The
 * handlers share only rtxt, so once InitializeComponent has created it they can run in any order.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
	public class frmEditRecordingNotes : Form 
	{
		private System.Windows.Forms.RichTextBox rtxt;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public frmEditRecordingNotes()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Reads the whole chosen file as text and assigns it to Rtf, replacing the box's content.
		/// Any exception from reading or from that assignment is logged and shown in a message box
		/// instead of propagating.
		/// </summary>
		private void mnuImport_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.InitialDirectory= "c:\\" ;
			openFileDialog1.Filter= "RTF files (*.rtf)|*.rtf|All files (*.*)|*.*" ;
			openFileDialog1.FilterIndex= 1 ;
			if(openFileDialog1.ShowDialog()== DialogResult.OK)
			{
				try
				{
					using (StreamReader reader = new StreamReader(openFileDialog1.FileName))
					{
						rtxt.Rtf = reader.ReadToEnd();
					}
				}
				catch(Exception ex)
				{
					string msg = "An error occured:\r\n" + ex.Message;
					ErrorLogger.Instance.WriteLogEntry(msg, ex);
					MessageBox.Show (msg);
				}
			}
		}

		/// <summary>
		/// ClearUndo right after Undo empties the buffer, so CanUndo stays false until the next
		/// edit and repeated Ctrl+Z presses revert only one step.
		/// </summary>
		private void mnuUndo_Click(object sender, System.EventArgs e)
		{
			if(rtxt.CanUndo)
			{
				rtxt.Undo();
				rtxt.ClearUndo();
			}
		}

		private void mnuCut_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectedText!="")
				rtxt.Cut();
		}

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionLength >0)
				rtxt.Copy();
		}

		private void mnuCopyRtf_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionLength >0)
				Clipboard.SetDataObject(rtxt.SelectedRtf);
		}

		/// <summary>
		/// Pastes only when the clipboard holds data available as plain text. With a selection,
		/// answering No collapses the caret to the selection's end, so the paste goes in after the
		/// selection instead of replacing it. For example, a selection starting at 4 with length 3
		/// becomes a caret at 7.
		/// </summary>
		private void mnuPaste_Click(object sender, System.EventArgs e)
		{
            if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
			{
                if (rtxt.SelectionLength > 0 && MessageBox.Show("Do you want to overwrite the currently selected text?", "Cut & Paste", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					rtxt.Select(rtxt.SelectionStart+rtxt.SelectionLength, 0);
				}
				rtxt.Paste();
			}
		}

		private void mnuDelete_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionLength>0)
				rtxt.SelectedText="";
		}

		private void mnuClear_Click(object sender, System.EventArgs e)
		{
			rtxt.Clear();
		}

		/// <summary>
		/// Selects at most the first five characters. With the text "abc" the length 3 is used
		/// instead, giving Select(0, 3).
		/// </summary>
		private void mnuSelect5_Click(object sender, System.EventArgs e)
		{
			if(rtxt.Text.Length >=5)
				rtxt.Select(0, 5);
			else rtxt.Select(0,rtxt.Text.Length );
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			rtxt.SelectAll();
		}

		private void mnuScrollToCaret_Click(object sender, System.EventArgs e)
		{
			rtxt.ScrollToCaret();
		}

		private void mnuBullet_Click(object sender, System.EventArgs e)
		{
			rtxt.SelectionBullet = !rtxt.SelectionBullet;
		}

		private void mnuAlignLeft_Click(object sender, System.EventArgs e)
		{
			rtxt.SelectionAlignment = HorizontalAlignment.Left;
		}

		private void mnuAlignRight_Click(object sender, System.EventArgs e)
		{
			rtxt.SelectionAlignment = HorizontalAlignment.Right;
		}

		private void mnuAlignCenter_Click(object sender, System.EventArgs e)
		{
			rtxt.SelectionAlignment = HorizontalAlignment.Center;
		}

		/// <summary>
		/// A selection reported as red turns black, and any other colour turns red.
		/// </summary>
		private void mnuRed_Click(object sender, System.EventArgs e)
		{
            if (rtxt.SelectionColor == Color.Red)
                rtxt.SelectionColor = Color.Black;
            else rtxt.SelectionColor = Color.Red;
		}

		private void mnuBold_Click(object sender, System.EventArgs e)
		{
			// Bold is toggled by replacing the whole style, so italic or underline on the
			// selection is dropped as well. A selection of mixed fonts takes the box's font.
			if(rtxt.SelectionFont == null)
				rtxt.SelectionFont = rtxt.Font;
			if(rtxt.SelectionFont.Bold)
				rtxt.SelectionFont = new Font (rtxt.SelectionFont, FontStyle.Regular);
			else rtxt.SelectionFont = new Font (rtxt.SelectionFont, FontStyle.Bold);
		}

		/// <summary>
		/// The three indent handlers toggle between a fixed pixel value (10, 10 and 50) and 0. Any
		/// other current value is replaced by the fixed one.
		/// </summary>
		private void mnuHang_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionHangingIndent ==10)
				rtxt.SelectionHangingIndent = 0;
			else rtxt.SelectionHangingIndent = 10;
		}

		private void mnuIndent_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionIndent ==10)
				rtxt.SelectionIndent = 0;
			else rtxt.SelectionIndent = 10;
		}

		private void mnuRightIndent_Click(object sender, System.EventArgs e)
		{
			if(rtxt.SelectionRightIndent ==50)
				rtxt.SelectionRightIndent = 0;
			else rtxt.SelectionRightIndent = 50;
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Creates and configures rtxt, then builds the menu tree. Each MenuItem is bound to its
		/// handler here, and several also get a keyboard shortcut.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			Text = "frmRichTextBoxes";

			rtxt = new RichTextBox();
			rtxt.Parent = this;
			rtxt.Text = "Enter text here.";
			rtxt.Multiline = true;
			rtxt.BorderStyle = BorderStyle.Fixed3D;
			rtxt.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			rtxt.Dock= DockStyle.Fill;
			rtxt.DetectUrls= true;
			rtxt.AutoWordSelection= true;
			rtxt.BulletIndent =10;
			rtxt.ShowSelectionMargin = true;

			Size = new Size(400,500);

			MenuItem mnuImport = new MenuItem("&Import", new EventHandler(mnuImport_Click));

			MenuItem mnuOptions = new MenuItem("&File", new MenuItem[] {mnuImport});

			MenuItem seperator = new MenuItem("-");

			MenuItem seperator2 = new MenuItem("-");

			MenuItem mnuUndo = new MenuItem("&Undo", new EventHandler(mnuUndo_Click),Shortcut.CtrlZ);
			MenuItem mnuCut = new MenuItem("Cu&t", new EventHandler(mnuCut_Click), Shortcut.CtrlX);
			MenuItem mnuCopy = new MenuItem("&Copy", new EventHandler(mnuCopy_Click), Shortcut.CtrlC);
			MenuItem mnuCopyRtf = new MenuItem("Copy &Rtf", new EventHandler(mnuCopyRtf_Click));
			MenuItem mnuPaste = new MenuItem("&Paste", new EventHandler(mnuPaste_Click), Shortcut.CtrlV);
			MenuItem mnuDelete = new MenuItem("&Delete", new EventHandler(mnuDelete_Click));
			MenuItem mnuSelectAll = new MenuItem("Select &All", new EventHandler(mnuSelectAll_Click), Shortcut.CtrlA);
			MenuItem mnuSelect5 = new MenuItem("Select First &5", new EventHandler(mnuSelect5_Click), Shortcut.Ctrl5);
			MenuItem mnuClear = new MenuItem("Clea&r", new EventHandler(mnuClear_Click));

            MenuItem mnuEdit = new MenuItem("&Edit", new MenuItem[] { mnuUndo, seperator, mnuCut, mnuCopy, mnuCopyRtf, mnuPaste, mnuDelete, seperator2, mnuSelectAll, mnuSelect5, mnuClear });
            
			MenuItem mnuScroll = new MenuItem("&Scroll to Caret", new EventHandler(mnuScrollToCaret_Click));

			MenuItem mnuView = new MenuItem("&View", new MenuItem[]{mnuScroll});

			MenuItem mnuLeft = new MenuItem("Align&Left", new EventHandler(mnuAlignLeft_Click));
			MenuItem mnuRight = new MenuItem("Align&Right", new EventHandler(mnuAlignRight_Click));
			MenuItem mnuCenter = new MenuItem("Align&Center", new EventHandler(mnuAlignCenter_Click));

			MenuItem mnuBullet = new MenuItem("&Bullet", new EventHandler(mnuBullet_Click));

			MenuItem mnuAlign = new MenuItem("&Align", new MenuItem[]{mnuLeft, mnuRight, mnuCenter});
			MenuItem mnuRed = new MenuItem("&Red", new EventHandler(mnuRed_Click));
			MenuItem mnuBold = new MenuItem("Bo&ld", new EventHandler(mnuBold_Click));

			MenuItem mnuHang = new MenuItem("&Hanging Indent", new EventHandler(mnuHang_Click));
			MenuItem mnuIndent = new MenuItem("&Indent", new EventHandler(mnuIndent_Click));
			MenuItem mnuRightIndent = new MenuItem("&Right Indent", new EventHandler(mnuRightIndent_Click));

            MenuItem mnuFormat = new MenuItem("For&mat", new MenuItem[] { mnuBullet, mnuAlign, mnuRed, mnuBold, mnuHang, mnuIndent, mnuRightIndent });


			Menu = new MainMenu(new MenuItem[] {mnuOptions, mnuEdit, mnuView, mnuFormat});


		}
		#endregion
	}
}
