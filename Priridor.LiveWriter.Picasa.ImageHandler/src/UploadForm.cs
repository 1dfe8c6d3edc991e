/*
 * Uploads local picture files to one album of the signed-in account. The album list comes from the
 * shared PicasaSettings and is kept in step with it. Creating an album posts an Atom entry, parses
 * the reply, appends the new album to both the settings and the combo box, and raises AlbumAdded.
 * An upload then posts each queued file's bytes to the album's feed address one at a time and logs
 * each result. Afterwards it clears the album's cached Images so they are fetched again.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	/// <summary>
	/// Sends picture files to one of the signed-in user's albums, or to a new album that is
	/// created first and announced through AlbumAdded.
	/// </summary>
	public class UploadForm : System.Windows.Forms.Form
	{
		private const string ALBUM_POST_URI = "http://picasaweb.google.com/data/feed/api/user/{0}";
		private const string IMAGE_POST_URI = "http://picasaweb.google.com/data/feed/api/user/{0}/albumid/{1}";
		/// <summary>
		/// {0} receives the trimmed, XML-escaped album title, and the new album is created with
		/// public access.
		/// </summary>
		private const string ALBUM_ENTRY = @"<entry xmlns='http://www.w3.org/2005/Atom' xmlns:gphoto='http://schemas.google.com/photos/2007'><title type='text'>{0}</title><summary type='text'></summary><gphoto:access>public</gphoto:access><category scheme='http://schemas.google.com/g/2005#kind' term='http://schemas.google.com/photos/2007#album'></category></entry>";

		/// <summary>
		/// This instance is shared with the caller: CreateAlbum appends to its Albums list, and
		/// UserID and AuthToken are read from it at each request.
		/// </summary>
		private PicasaSettings _settings = null;

		private Label labelAlbum;
		private ComboBox comboBoxAlbum;
		private CheckBox checkBoxNewAlbum;
		private TextBox textBoxNewAlbum;
		private Label labelImages;
		private ListBox listBoxImages;
		private Button buttonAdd;
		private Button buttonRemove;
		private TextBox textBoxLog;
		private Button buttonUpload;
		private Button buttonClose;

		/// <summary>
		/// Raised with the new album when one has been created.
		/// </summary>
		public event EventHandler AlbumAdded;

		/// <summary>
		/// The first album is preselected, so Upload works without the user touching the combo box.
		/// </summary>
		public UploadForm(PicasaSettings settings)
		{
			InitializeComponent();
			_settings = settings;
			comboBoxAlbum.DisplayMember = "AlbumName";
			comboBoxAlbum.Items.AddRange(_settings.Albums.ToArray());
			if (comboBoxAlbum.Items.Count > 0)
				comboBoxAlbum.SelectedIndex = 0;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelAlbum			= new System.Windows.Forms.Label();
			this.comboBoxAlbum		= new System.Windows.Forms.ComboBox();
			this.checkBoxNewAlbum	= new System.Windows.Forms.CheckBox();
			this.textBoxNewAlbum	= new System.Windows.Forms.TextBox();
			this.labelImages		= new System.Windows.Forms.Label();
			this.listBoxImages		= new System.Windows.Forms.ListBox();
			this.buttonAdd			= new System.Windows.Forms.Button();
			this.buttonRemove		= new System.Windows.Forms.Button();
			this.textBoxLog			= new System.Windows.Forms.TextBox();
			this.buttonUpload		= new System.Windows.Forms.Button();
			this.buttonClose		= new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelAlbum
			// 
			this.labelAlbum.Location				= new System.Drawing.Point(8, 8);
			this.labelAlbum.Name					= "labelAlbum";
			this.labelAlbum.Size					= new System.Drawing.Size(100, 21);
			this.labelAlbum.TabIndex				= 0;
			this.labelAlbum.Text					= "&Album:";
			this.labelAlbum.TextAlign				= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxAlbum
			// 
			this.comboBoxAlbum.DropDownStyle		= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlbum.Location				= new System.Drawing.Point(112, 8);
			this.comboBoxAlbum.Name					= "comboBoxAlbum";
			this.comboBoxAlbum.Size					= new System.Drawing.Size(168, 21);
			this.comboBoxAlbum.TabIndex				= 1;
			// 
			// checkBoxNewAlbum
			// 
			this.checkBoxNewAlbum.Location			= new System.Drawing.Point(8, 36);
			this.checkBoxNewAlbum.Name				= "checkBoxNewAlbum";
			this.checkBoxNewAlbum.Size				= new System.Drawing.Size(104, 20);
			this.checkBoxNewAlbum.TabIndex			= 2;
			this.checkBoxNewAlbum.Text				= "&New album";
			this.checkBoxNewAlbum.CheckedChanged	+= new System.EventHandler(this.checkBoxNewAlbum_CheckedChanged);
			// 
			// textBoxNewAlbum
			// 
			this.textBoxNewAlbum.Enabled			= false;
			this.textBoxNewAlbum.Location			= new System.Drawing.Point(112, 36);
			this.textBoxNewAlbum.Name				= "textBoxNewAlbum";
			this.textBoxNewAlbum.Size				= new System.Drawing.Size(168, 20);
			this.textBoxNewAlbum.TabIndex			= 3;
			// 
			// labelImages
			// 
			this.labelImages.Location				= new System.Drawing.Point(8, 64);
			this.labelImages.Name					= "labelImages";
			this.labelImages.Size					= new System.Drawing.Size(272, 16);
			this.labelImages.TabIndex				= 4;
			this.labelImages.Text					= "&Pictures to upload:";
			// 
			// listBoxImages
			// 
			this.listBoxImages.Location				= new System.Drawing.Point(8, 82);
			this.listBoxImages.Name					= "listBoxImages";
			this.listBoxImages.SelectionMode		= System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxImages.Size					= new System.Drawing.Size(272, 121);
			this.listBoxImages.TabIndex				= 5;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location					= new System.Drawing.Point(288, 82);
			this.buttonAdd.Name						= "buttonAdd";
			this.buttonAdd.Size						= new System.Drawing.Size(72, 23);
			this.buttonAdd.TabIndex					= 6;
			this.buttonAdd.Text						= "A&dd...";
			this.buttonAdd.Click					+= new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location				= new System.Drawing.Point(288, 111);
			this.buttonRemove.Name					= "buttonRemove";
			this.buttonRemove.Size					= new System.Drawing.Size(72, 23);
			this.buttonRemove.TabIndex				= 7;
			this.buttonRemove.Text					= "&Remove";
			this.buttonRemove.Click					+= new System.EventHandler(this.buttonRemove_Click);
			// 
			// textBoxLog
			// 
			this.textBoxLog.Location				= new System.Drawing.Point(8, 211);
			this.textBoxLog.Multiline				= true;
			this.textBoxLog.Name					= "textBoxLog";
			this.textBoxLog.ReadOnly				= true;
			this.textBoxLog.ScrollBars				= System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxLog.Size					= new System.Drawing.Size(352, 96);
			this.textBoxLog.TabIndex				= 8;
			// 
			// buttonUpload
			// 
			this.buttonUpload.Location				= new System.Drawing.Point(204, 315);
			this.buttonUpload.Name					= "buttonUpload";
			this.buttonUpload.Size					= new System.Drawing.Size(75, 23);
			this.buttonUpload.TabIndex				= 9;
			this.buttonUpload.Text					= "&Upload";
			this.buttonUpload.Click					+= new System.EventHandler(this.buttonUpload_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult			= System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location				= new System.Drawing.Point(285, 315);
			this.buttonClose.Name					= "buttonClose";
			this.buttonClose.Size					= new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex				= 10;
			this.buttonClose.Text					= "&Close";
			// 
			// UploadForm
			// 
			this.CancelButton						= this.buttonClose;
			this.ClientSize							= new System.Drawing.Size(368, 346);
			this.Controls.Add(this.labelAlbum);
			this.Controls.Add(this.comboBoxAlbum);
			this.Controls.Add(this.checkBoxNewAlbum);
			this.Controls.Add(this.textBoxNewAlbum);
			this.Controls.Add(this.labelImages);
			this.Controls.Add(this.listBoxImages);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.textBoxLog);
			this.Controls.Add(this.buttonUpload);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle					= System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox						= false;
			this.MinimizeBox						= false;
			this.Name								= "UploadForm";
			this.ShowInTaskbar						= false;
			this.StartPosition						= System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text								= "Upload images";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only one album source is editable at a time: either a new name or an existing album.
		/// </summary>
		private void checkBoxNewAlbum_CheckedChanged(object sender, EventArgs e)
		{
			textBoxNewAlbum.Enabled		= checkBoxNewAlbum.Checked;
			comboBoxAlbum.Enabled		= !checkBoxNewAlbum.Checked;
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog	= new OpenFileDialog();
			dialog.Multiselect		= true;
			dialog.Filter			= "JPEG pictures (*.jpg;*.jpeg)|*.jpg;*.jpeg|All files (*.*)|*.*";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				AddImages(dialog.FileNames);
		}

		/// <summary>
		/// Sizes are rounded up to whole KB: 1 byte gives (1+1023)/1024 = 1 KB, 2048 bytes give 2
		/// KB. The same path can be added twice and is then uploaded twice.
		/// </summary>
		private void AddImages(string[] paths)
		{
			foreach (string path in paths)
			{
				UploadImage image	= new UploadImage();
				image.Path			= path;
				image.Size			= String.Format("{0} KB", (new FileInfo(path).Length + 1023) / 1024);
				listBoxImages.Items.Add(image);
			}
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			// Always removes the first selected item, because each removal changes SelectedItems,
			// until none remain.
			while (listBoxImages.SelectedItems.Count > 0)
				listBoxImages.Items.Remove(listBoxImages.SelectedItems[0]);
		}

		private void buttonUpload_Click(object sender, EventArgs e)
		{
			// CreateAlbum returns null for a blank name or a failed request, so either case stops
			// here before any file is sent.
			PicasaAlbum album = checkBoxNewAlbum.Checked ? CreateAlbum(textBoxNewAlbum.Text) : comboBoxAlbum.SelectedItem as PicasaAlbum;
			if (album == null)
			{
				Log("Choose an album or name a new one.");
				return;
			}
			Uri location = new Uri(PicasaFeedConnector.ServiceUrl(String.Format(IMAGE_POST_URI, _settings.UserID, album.AlbumID)));
			foreach (UploadImage image in listBoxImages.Items)
			{
				string content	= null;
				bool success	= false;
				// Each file is tried on its own: a read or send exception is logged as that file's
				// failure, and the loop goes on to the next file.
				try
				{
					success = PicasaFeedConnector.MakeMultipartWebRequest(location, File.ReadAllBytes(image.Path), _settings.AuthToken, image.Name, out content);
				}
				catch (Exception exc)
				{
					content = exc.Message;
				}
				Log(success ? String.Format("{0} ({1}) uploaded to {2}", image, image.Size, album.AlbumName)
					: String.Format("{0} ({1}) failed: {2}", image, image.Size, content));
			}
			// The album's photos are fetched again the next time it is shown.
			album.Images = null;
		}

		/// <summary>
		/// Posts the new album's entry and reads the reply like an album feed; null when it fails.
		/// </summary>
		private PicasaAlbum CreateAlbum(string name)
		{
			// A blank name returns null without logging, so the caller's "Choose an album" message
			// is what the user sees.
			if (name.Trim().Length == 0) return null;
			Uri location	= new Uri(PicasaFeedConnector.ServiceUrl(String.Format(ALBUM_POST_URI, _settings.UserID)));
			string content	= null;
			if (!PicasaFeedConnector.MakeWebRequest(location, "POST", String.Format(ALBUM_ENTRY, SecurityElement.Escape(name.Trim())), _settings.AuthToken, true, out content))
			{
				Log(String.Format("Album {0} could not be created: {1}", name, content));
				return null;
			}
			XmlDocument doc	= new XmlDocument();
			doc.LoadXml(content);
			ArrayList albums = GFeedParser.ParseAlbums(doc, _settings.UserID);
			// A reply that parses to no album yields null, and nothing is added to the settings or
			// the combo box.
			if (albums.Count == 0) return null;
			_settings.Albums.AddRange(albums);
			comboBoxAlbum.Items.AddRange(albums.ToArray());
			comboBoxAlbum.SelectedItem	= albums[0];
			// Unchecking fires CheckedChanged, which enables the combo box again showing the new
			// album.
			checkBoxNewAlbum.Checked	= false;
			textBoxNewAlbum.Text		= "";
			OnAlbumAdded(new AlbumEventArgs(albums));
			return (PicasaAlbum) albums[0];
		}

		private void Log(string line)
		{
			textBoxLog.AppendText(line + "\r\n");
			// Uploads run on the UI thread, so DoEvents lets each log line appear before the next
			// file is sent.
			Application.DoEvents();
		}

		protected virtual void OnAlbumAdded(AlbumEventArgs e)
		{
			if (AlbumAdded != null)
				AlbumAdded(this, e);
		}
	}
}
