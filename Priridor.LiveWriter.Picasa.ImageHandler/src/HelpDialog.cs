/*
 * Shows a fixed-size modal dialog with read-only, scrollable usage steps and one Close button.
 * Close carries DialogResult.OK and is both the accept and the cancel button, so Enter, Escape and
 * a click all close it the same way.
 */
using System;
using System.Windows.Forms;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	/// <summary>
	/// Tells how to use the editor beside the post.
	/// </summary>
	public class HelpDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lines are split with "\r\n" pairs because a multiline TextBox breaks lines only on CR
		/// LF.
		/// </summary>
		private const string HELP_TEXT =
			"1. Enter your Picasa Web user name and password and click \"Log in\".\r\n\r\n" +
			"2. Choose an album: its photos are shown as thumbnails.\r\n\r\n" +
			"3. Click the button beside a photo, or double-click the photo, to insert it. " +
			"Choose the preview size, text wrapping, margins and what the photo links to " +
			"(album, picture, URL, slideshow or no link), or show the album as a slideshow, then click \"Done!\".\r\n\r\n" +
			"4. \"Edit properties\" reopens these settings for the inserted photo.\r\n\r\n" +
			"5. The refresh button reloads the album's photos; the upload button sends pictures " +
			"to one of your albums or to a new album.\r\n\r\n" +
			"6. \"Logout\" signs you out and clears the albums.";

		private System.Windows.Forms.TextBox textBoxHelp;
		private System.Windows.Forms.Button buttonClose;

		public HelpDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBoxHelp			= new System.Windows.Forms.TextBox();
			this.buttonClose			= new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.Location				= new System.Drawing.Point(8, 8);
			this.textBoxHelp.Multiline				= true;
			this.textBoxHelp.Name					= "textBoxHelp";
			this.textBoxHelp.ReadOnly				= true;
			this.textBoxHelp.ScrollBars				= System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxHelp.Size					= new System.Drawing.Size(320, 240);
			this.textBoxHelp.TabIndex				= 0;
			this.textBoxHelp.TabStop				= false;
			this.textBoxHelp.Text					= HELP_TEXT;
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult			= System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location				= new System.Drawing.Point(253, 256);
			this.buttonClose.Name					= "buttonClose";
			this.buttonClose.Size					= new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex				= 1;
			this.buttonClose.Text					= "&Close";
			// 
			// HelpDialog
			// 
			this.AcceptButton						= this.buttonClose;
			this.CancelButton						= this.buttonClose;
			this.ClientSize							= new System.Drawing.Size(336, 287);
			this.Controls.Add(this.textBoxHelp);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle					= System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox						= false;
			this.MinimizeBox						= false;
			this.Name								= "HelpDialog";
			this.ShowInTaskbar						= false;
			this.StartPosition						= System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text								= "Picasa images - Help";
			this.ResumeLayout(false);
		}
	}
}
