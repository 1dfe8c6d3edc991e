/*
 * Runs a Live Writer sidebar editor that logs a user into Picasa, fills a sorted album drop-down,
 * and shows the chosen album's images in a scrolling panel, each with an insert button. Connecting
 * creates a PicasaFeedConnector whose AlbumCollectionChanged event feeds the drop-down. Choosing
 * an album loads its images, fetching them only when the album holds none yet. Per-content
 * settings are kept in an InformationBag that is rebuilt from SelectedContent.Properties on
 * content change and on login, and set to null on logout. Image double-click, insert and Edit all
 * open ImageDialog; on OK they store its properties plus the serialized image and raise
 * OnContentEdited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	public class ImageControlEditor : SmartContentEditor
	{
		/// <summary>
		/// The connect button's caption doubles as the login state: buttonConnect_Click lowercases
		/// the caption and compares it with CONST_LOGIN_LOWER.
		/// </summary>
		private const string CONST_LOGOUT = "&Logout";
		private const string CONST_LOGIN_UPPER = "&Log in";
		private const string CONST_LOGIN_LOWER = "&log in";
		/// <summary>
		/// Used only by DisplayMessage, to write status bar text.
		/// </summary>
		private ISmartContentEditorSite _statusBar;
		private Button buttonConnect;
		private TextBox textBoxPassword;
		private TextBox textBoxAccount;
		private ComboBox comboBoxAlbum;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Button buttonUpload;
		private Panel panelImages;
		private Button buttonEdit;
		private Button buttonRefresh;
		private Button buttonHelp;

		/// <summary>
		/// Assigned in ConnectToPicasa before the login attempt and set to null by Disconnect.
		/// </summary>
		private PicasaFeedConnector _con = null;
		private InformationBag _settings = null;
		private ToolTip _toolTipImage = new ToolTip();	//One tooltip serves every picture.
		

		/// <summary>
		/// The site is stored after InitializeComponent, so designer code runs before any status
		/// message can be shown.
		/// </summary>
		public ImageControlEditor(ISmartContentEditorSite contentEditorSite)
		{
			InitializeComponent();
			
			//Setting tooltips for buttons.
			ToolTip toolTipUpload = new ToolTip();
			ToolTip toolTipRefresh = new ToolTip();

			toolTipUpload.AutoPopDelay	= 5000;
			toolTipUpload.InitialDelay	= 500;
			toolTipUpload.ReshowDelay	= 500;
			toolTipUpload.ShowAlways	= true;
			toolTipUpload.SetToolTip(this.buttonUpload, "Upload images");

			toolTipRefresh.AutoPopDelay	= 5000;
			toolTipRefresh.InitialDelay	= 500;
			toolTipRefresh.ReshowDelay	= 500;
			toolTipRefresh.ShowAlways	= true;
			toolTipRefresh.SetToolTip(this.buttonRefresh, "Refresh album");

			_statusBar = contentEditorSite;
		}
		#region Component Designer generated code
		/// <summary>
		/// _toolTipImage is not held in components, so it gets its own Dispose call here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				_toolTipImage.Dispose();
			}
			base.Dispose( disposing );
		}
		private System.ComponentModel.IContainer components;
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageControlEditor));
			this.buttonConnect			= new System.Windows.Forms.Button();
			this.textBoxPassword		= new System.Windows.Forms.TextBox();
			this.textBoxAccount			= new System.Windows.Forms.TextBox();
			this.comboBoxAlbum			= new System.Windows.Forms.ComboBox();
			this.label3					= new System.Windows.Forms.Label();
			this.label4					= new System.Windows.Forms.Label();
			this.label5					= new System.Windows.Forms.Label();
			this.label6					= new System.Windows.Forms.Label();
			this.label7					= new System.Windows.Forms.Label();
			this.buttonUpload			= new System.Windows.Forms.Button();
			this.panelImages			= new System.Windows.Forms.Panel();
			this.buttonEdit				= new System.Windows.Forms.Button();
			this.buttonRefresh			= new System.Windows.Forms.Button();
			this.buttonHelp				= new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonConnect
			// 
			this.buttonConnect.FlatStyle							= System.Windows.Forms.FlatStyle.System;
			this.buttonConnect.Location								= new System.Drawing.Point(8, 101);
			this.buttonConnect.Name									= "buttonConnect";
			this.buttonConnect.Size									= new System.Drawing.Size(56, 23);
			this.buttonConnect.TabIndex								= 4;
			this.buttonConnect.Text									= CONST_LOGIN_UPPER;
			this.buttonConnect.Click								+= new System.EventHandler(this.buttonConnect_Click);
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location							= new System.Drawing.Point(8, 78);
			this.textBoxPassword.Name								= "textBoxPassword";
			this.textBoxPassword.PasswordChar						= '*';
			this.textBoxPassword.Size								= new System.Drawing.Size(160, 20);
			this.textBoxPassword.TabIndex							= 3;
			this.textBoxPassword.Text								= "";
			// 
			// textBoxAccount
			// 
			this.textBoxAccount.Location							= new System.Drawing.Point(8, 37);
			this.textBoxAccount.Name								= "textBoxAccount";
			this.textBoxAccount.Size								= new System.Drawing.Size(160, 20);
			this.textBoxAccount.TabIndex							= 1;
			this.textBoxAccount.Text								= "";
			// 
			// comboBoxAlbum
			// 
            this.comboBoxAlbum.DropDownStyle						= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlbum.Enabled								= false;
			this.comboBoxAlbum.Location								= new System.Drawing.Point(41, 151);
			this.comboBoxAlbum.Name									= "comboBoxAlbum";
			this.comboBoxAlbum.Size									= new System.Drawing.Size(145, 21);
			this.comboBoxAlbum.Sorted								= true;
			this.comboBoxAlbum.TabIndex								= 6;
			this.comboBoxAlbum.SelectedIndexChanged					+= new System.EventHandler(this.comboBoxAlbum_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Anchor										= ((AnchorStyles.Top|AnchorStyles.Right)|System.Windows.Forms.AnchorStyles.Left);
			this.label3.FlatStyle									= System.Windows.Forms.FlatStyle.System;
			this.label3.Location									= new System.Drawing.Point(8, 21);
			this.label3.Name										= "label3";
			this.label3.Size										= new System.Drawing.Size(166, 16);
			this.label3.TabIndex									= 0;
			this.label3.Text										= "Enter your &username";
			this.label3.TextAlign									= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.FlatStyle									= System.Windows.Forms.FlatStyle.System;
			this.label4.Location									= new System.Drawing.Point(8, 62);
			this.label4.Name										= "label4";
			this.label4.Size										= new System.Drawing.Size(160, 16);
			this.label4.TabIndex									= 2;
			this.label4.Text										= "Enter your &password";
			this.label4.TextAlign									= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Anchor										= ((AnchorStyles.Top|AnchorStyles.Right)|AnchorStyles.Left);
			this.label5.BackColor									= System.Drawing.Color.LightSteelBlue;
			this.label5.FlatStyle									= System.Windows.Forms.FlatStyle.System;
			this.label5.Font										= new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location									= new System.Drawing.Point(0, 0);
			this.label5.Name										= "label5";
			this.label5.Size										= new System.Drawing.Size(190, 16);
			this.label5.TabIndex									= 6;
			this.label5.Text										= "Connection";
			this.label5.TextAlign									= System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label6
			// 
			this.label6.Anchor										= ((AnchorStyles.Top|AnchorStyles.Right)|AnchorStyles.Left);
			this.label6.BackColor									= System.Drawing.Color.LightSteelBlue;
			this.label6.FlatStyle									= System.Windows.Forms.FlatStyle.System;
			this.label6.Font										= new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location									= new System.Drawing.Point(0, 131);
			this.label6.Name										= "label6";
			this.label6.Size										= new System.Drawing.Size(190, 16);
			this.label6.TabIndex									= 7;
			this.label6.Text										= "Albums / images";
			this.label6.TextAlign									= System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label7
			// 
			this.label7.Location									= new System.Drawing.Point(2, 151);
			this.label7.Name										= "label7";
			this.label7.Size										= new System.Drawing.Size(41, 23);
			this.label7.TabIndex									= 5;
			this.label7.Text										= "&Album:";
			this.label7.TextAlign									= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonUpload
			// 
			this.buttonUpload.Enabled								= false;
			this.buttonUpload.Image									= ((System.Drawing.Image)(resources.GetObject("buttonUpload.Image")));
			this.buttonUpload.ImageAlign							= System.Drawing.ContentAlignment.BottomLeft;
            this.buttonUpload.Location								= new System.Drawing.Point(136, 176);
			this.buttonUpload.Name									= "buttonUpload";
			this.buttonUpload.Size									= new System.Drawing.Size(24, 23);
			this.buttonUpload.TabIndex								= 9;
			this.buttonUpload.Click									+= new System.EventHandler(this.buttonUpload_Click);			
			// 
			// panelImages
			// 
			this.panelImages.Anchor									= ((((AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom)|System.Windows.Forms.AnchorStyles.Left)|System.Windows.Forms.AnchorStyles.Right));
			this.panelImages.AutoScroll								= true;
			this.panelImages.BorderStyle							= System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelImages.Location								= new System.Drawing.Point(1, 205);
			this.panelImages.Name									= "panelImages";
			this.panelImages.Size									= new System.Drawing.Size(187, 297);
			this.panelImages.TabIndex								= 11;
			// 
			// buttonEdit
			// 
			this.buttonEdit.Enabled									= false;
			this.buttonEdit.FlatStyle								= System.Windows.Forms.FlatStyle.System;
			this.buttonEdit.Location								= new System.Drawing.Point(14, 176);
			this.buttonEdit.Name									= "buttonEdit";
			this.buttonEdit.Size									= new System.Drawing.Size(92, 23);
			this.buttonEdit.TabIndex								= 7;
			this.buttonEdit.Text									= "&Edit properties";
			this.buttonEdit.Click									+= new System.EventHandler(this.buttonEdit_Click);			
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.Enabled								= false;
			this.buttonRefresh.Image								= ((System.Drawing.Image)(resources.GetObject("buttonRefresh.Image")));
			this.buttonRefresh.Location								= new System.Drawing.Point(109, 176);
			this.buttonRefresh.Name									= "buttonRefresh";
			this.buttonRefresh.Size									= new System.Drawing.Size(24, 23);
			this.buttonRefresh.TabIndex								= 8;
			this.buttonRefresh.Click								+= new System.EventHandler(this.buttonRefresh_Click);			
			// 
			// buttonHelp
			// 
			this.buttonHelp.Image									= ((System.Drawing.Image)(resources.GetObject("buttonHelp.Image")));
			this.buttonHelp.ImageAlign								= System.Drawing.ContentAlignment.BottomLeft;
			this.buttonHelp.Location								= new System.Drawing.Point(162, 176);
			this.buttonHelp.Name									= "buttonHelp";
			this.buttonHelp.Size									= new System.Drawing.Size(24, 23);
			this.buttonHelp.TabIndex								= 10;
			this.buttonHelp.Click									+= new System.EventHandler(this.buttonHelp_Click);			
			// 
			// ImageControlEditor
			// 
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.panelImages);
			this.Controls.Add(this.comboBoxAlbum);
			this.Controls.Add(this.buttonUpload);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxAccount);
			this.Controls.Add(this.buttonConnect);
			this.Name								= "ImageControlEditor";
			this.Size								= new System.Drawing.Size(190, 503);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Only forwards to the base; the handlers call it after replacing _settings, so Live
		/// Writer picks up the change.
		/// </summary>
		protected override void OnContentEdited()
		{
			base.OnContentEdited ();
		}

		//Open connection to Picasa and get a list of albums.
		private void ConnectToPicasa()
		{
			DisplayMessage("Trying to connect...");
			_con = new PicasaFeedConnector(this);
			// The handler is attached before Connect and GetAlbums, so albums reported while
			// loading reach the drop-down.
			_con.AlbumCollectionChanged	+= new EventHandler(AlbumCollectionChanged);
			if(_con.Connect(this.textBoxAccount.Text, this.textBoxPassword.Text))
			{
				DisplayMessage("Connected!");
				_settings		= new InformationBag(SelectedContent.Properties);	//Logging out dropped the content's bag.
				DisplayMessage("Getting list of albums...Please wait");
				_con.GetAlbums();
				DisplayMessage("Albums loaded!");
				GUIHelper.ListItems(this.comboBoxAlbum);
				// With the caption now "&Logout", the next click on this button runs Disconnect
				// instead.
				this.buttonConnect.Text		= CONST_LOGOUT;
				this.comboBoxAlbum.Enabled	= true;
				this.buttonUpload.Enabled	= true;
				this.buttonEdit.Enabled		= true;
				this.buttonRefresh.Enabled	= true;
			}
			else
			{
				// The caption stays "&Log in" and the controls stay disabled, so another click
				// retries the login.
				DisplayMessage("An error occurred");
			}
		}

		//Display a message in the status bar of Live Writer.
		private void DisplayMessage(string msg)
		{
			_statusBar.UpdateStatusBar(msg);
			Application.DoEvents();	//Important to show msg straight away.
		}

		//Connect or disconnect from the currently selected Picasa account.
		private void buttonConnect_Click(object sender, System.EventArgs e)
		{
			// Example: "&Log in" lowercases to "&log in" and matches, so it connects; "&Logout"
			// becomes "&logout", so it disconnects.
			if(this.buttonConnect.Text.ToLower().Equals(CONST_LOGIN_LOWER))
			{
				ConnectToPicasa();
			}
			else
			{
				Disconnect();
			}
		}

		//Disconnect from Picasa account and delete album info in dropdown.
		private void Disconnect()
		{
			_con			= null;
			_settings		= null;
			this.buttonConnect.Text	= CONST_LOGIN_UPPER;
			this.buttonUpload.Enabled	= false;
			// Album disposal, disabling the drop-down and clearing the panel happen only when the
			// list has items; with an empty list only the caption, Upload and status change.
			if(comboBoxAlbum.Items.Count > 0)
			{
				foreach(PicasaAlbum album in comboBoxAlbum.Items)
				{
					// Each album is disposed before Items.Clear removes the list's references to
					// it.
					album.Dispose();
				}
				comboBoxAlbum.Items.Clear();
				comboBoxAlbum.Enabled		= false;
				panelImages.Controls.Clear();
			}
			DisplayMessage("Disconnected!");
		}
		
		//Load settings for the selected content from Live Writer.
		protected override void OnSelectedContentChanged()
		{
			base.OnSelectedContentChanged();
			// Rebuilt for every newly selected content, so later edits apply to that item's
			// properties.
			_settings		= new InformationBag(SelectedContent.Properties);
			textBoxAccount.Focus();
		}

		//Occurs when the output of the connection has been changed.
		private void OutputChanged(object sender, System.EventArgs e)
		{
			// The sender must implement IConnect, or the cast throws.
			_settings.Message	= ((IConnect) sender).Output;
			OnContentEdited();
		}

		//A new album has been added, and is added to the album dropdown list.
		private void AlbumCollectionChanged(object sender, System.EventArgs e)
		{
			AlbumEventArgs a	= (AlbumEventArgs) e;
			// ToArray with a type throws if any item is not a PicasaAlbum. Because the combo is
			// Sorted, added albums are placed in order rather than appended.
			PicasaAlbum[] albums	= (PicasaAlbum[]) a.Items.ToArray(typeof(PicasaAlbum));
			if(albums != null && albums.Length > 0)
			{
				comboBoxAlbum.Items.AddRange(albums);
			
				comboBoxAlbum.DisplayMember	= "AlbumName";
				comboBoxAlbum.ValueMember	= "AlbumID";
			}
		}

		//Album has been selected. Load images.
		private void comboBoxAlbum_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PicasaAlbum album	= comboBoxAlbum.SelectedItem as PicasaAlbum;
			LoadImages(album);
		}

		//Load all images from album.
		private void LoadImages(PicasaAlbum album)
		{
			// SelectedItem is null when nothing is selected, for example right after the list is
			// cleared.
			if(album == null) return;
			int startX		= 35;
			int startY		= 5;
			// Indexing at 0 on every pass works because each Dispose shrinks the collection.
			while(panelImages.Controls.Count > 0)
				panelImages.Controls[0].Dispose();	//Disposing a control also removes it from the panel.
			Application.DoEvents();

			// The static event is handled only while this load runs and is removed at the end.
			// Removal with a new delegate works because delegates compare equal by target and
			// method.
			GFeedParser.ImageLoading += new EventHandler(GFeedParser_ImageLoading);
			DisplayMessage("Fetching images...");
			// Images already held by the album are reused; Refresh sets them to null to force a
			// fetch.
			if(album.Images == null || album.Images.Count == 0)
			{
				album.Images	= this._con.GetImages(album);
				DisplayMessage("Images successfully loaded!");
			}
			// Checked again because the fetch may also return nothing.
			if(album.Images == null || album.Images.Count == 0)
			{
				DisplayMessage("No images retrieved");
			}
			else
			{
				panelImages.SuspendLayout();
				foreach(PicasaImage pImage in album.Images)
				{
					PictureBox box		= new PictureBox();
					box.Image			= pImage.ImageItem;
					box.Tag				= pImage;
					// The box takes the thumbnail's own size.
					box.Width			= pImage.ImageItem.Width;
					box.Height			= pImage.ImageItem.Height;
					box.Location		= new Point(startX, startY);
					box.DoubleClick		+= new EventHandler(box_DoubleClick);
					box.MouseHover		+= new EventHandler(box_MouseHover);

					//Create a button for inserting images.
					Button button		= new Button();
					// The icon is read from the embedded resource "Images.insert.gif", resolved
					// against this type's namespace, once for each image.
					button.Image		= Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "Images.insert.gif"));
					button.Size			= new Size(19, 18);
					button.ImageAlign	= ContentAlignment.BottomRight;
					// Bottom-aligns the 18-pixel button with its box at x 5, left of the box at x
					// 35. Example: box at Y 5 and 144 high gives button Y 5+144-18 = 131.
					button.Location		= new Point(5, box.Location.Y + box.Height - 18);
					button.Tag			= pImage;
					button.Click		+= new EventHandler(button_Click);
					// Stacks boxes with a 10-pixel gap. Example: 5 + 144 + 10 = 159 for the next
					// box.
					startY				+= (box.Height + 10);
					panelImages.Controls.Add(box);
					panelImages.Controls.Add(button);
				}
				
				panelImages.ResumeLayout(true);
			}
			GFeedParser.ImageLoading -= new EventHandler(GFeedParser_ImageLoading);
		}

		//An image has been doubleclicked.
		private void box_DoubleClick(object sender, System.EventArgs e)
		{
			//Show dialog to modify image properties.
			PictureBox box		= (PictureBox) sender;
			PicasaImage image	= box.Tag as PicasaImage;
			if(image == null) return;
			PicasaAlbum album	= comboBoxAlbum.SelectedItem as PicasaAlbum; 
			PicasaImage clone	= (PicasaImage) image.Clone();	//Make a copy of the image, if editing is cancelled.
			ImageDialog d		= new ImageDialog(clone, this._settings, album);
			// On Cancel, _settings is left unchanged and the edited clone is discarded.
			if(d.ShowDialog(this) == DialogResult.OK)
			{
				this._settings		= d.ImageProperties;
				this._settings.Image	= clone.Serialize();	//The image has been edited. Save.
				OnContentEdited();
			}
			d.Dispose();
		}

		private void buttonUpload_Click(object sender, System.EventArgs e)
		{
			// Needs _con, which only a login sets; the Upload button is enabled only after that.
			UploadForm form				= new UploadForm(_con.Settings);
			form.AlbumAdded				+= new EventHandler(AlbumCreated);
			form.ShowDialog(this);
			form.Dispose();
		}

		private void AlbumCreated(object sender, System.EventArgs e)
		{
			AlbumEventArgs args			= (AlbumEventArgs) e;
			// Casting a null e yields null, so this guards a missing argument.
			if(args == null) return;

			// Albums created in the upload form are added without the display settings from
			// AlbumCollectionChanged.
			comboBoxAlbum.Items.AddRange((PicasaAlbum[])args.Items.ToArray(typeof(PicasaAlbum)));
		}

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			//Edit properties of selected image.
			if(_settings == null || _settings.Image == null) return;

			PicasaAlbum album = comboBoxAlbum.SelectedItem as PicasaAlbum;
			// Edits go to this copy, rebuilt from the serialized image stored in the settings.
			PicasaImage image = PicasaImage.Deserialize(_settings.Image);
			ImageDialog d = new ImageDialog(image, _settings, album);
			if(d.ShowDialog(this) == DialogResult.OK)
			{
				this._settings = d.ImageProperties;
				this._settings.Image = image.Serialize();	//The image has been edited. Save.
				OnContentEdited();
			}
			d.Dispose();
		}

		private void buttonRefresh_Click(object sender, System.EventArgs e)
		{
			//Reload images in album.
			if(comboBoxAlbum.SelectedItem == null) return;
			PicasaAlbum album	= comboBoxAlbum.SelectedItem as PicasaAlbum;
			// Clearing the cached images makes LoadImages fetch them again.
			album.Images		= null;
			LoadImages(album);
		}

		private void box_MouseHover(object sender, System.EventArgs e)
		{
			//Display tooltip for picturebox.
			PictureBox box		= sender as PictureBox;
			if(box == null) return;
			PicasaImage image	= box.Tag as PicasaImage;
			// Shows the original size, not the thumbnail size. Example: "1600 x 1200", then the
			// title on a second line.
			string tip			= String.Format("{0} x {1}\n{2}", image.OriginalWidth, image.OriginalHeight, image.Title);
			// The one shared tooltip is reassigned to whichever box is hovered.
			ToolTip tt			= _toolTipImage;
			tt.AutoPopDelay		= 5000;
			tt.InitialDelay		= 200;
			tt.ReshowDelay		= 500;
			tt.ShowAlways		= true;
			tt.SetToolTip(box, tip);
		}

		/// <summary>
		/// Follows the same flow as box_DoubleClick, working on a clone of the button's image.
		/// </summary>
		private void button_Click(object sender, EventArgs e)
		{
			//Insert picture into Live Writer.
			Button button		= sender as Button;
			if(button == null) return;
			PicasaImage image	= button.Tag as PicasaImage;
			if(image == null) return;
			PicasaAlbum album	= comboBoxAlbum.SelectedItem as PicasaAlbum; 
			PicasaImage clone	= (PicasaImage) image.Clone();	//Make a copy of the image, if editing is cancelled.
			ImageDialog d		= new ImageDialog(clone, this._settings, album);
			if(d.ShowDialog(this) == DialogResult.OK)
			{
				this._settings		= d.ImageProperties;
				this._settings.Image	= clone.Serialize();	//The image has been edited. Save.
				OnContentEdited();
			}
			d.Dispose();
		}

		private void GFeedParser_ImageLoading(object sender, EventArgs e)
		{
			//Display current loading progress of images.
			ImageLoadingEventArgs args		= e as ImageLoadingEventArgs;
			// args is null when e is not ImageLoadingEventArgs, and reading CurrentIndex then
			// throws.
			DisplayMessage(String.Format("Getting images ({0}/{1})...Please wait", args.CurrentIndex, args.MaxIndex));
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			//Show help dialog.
			HelpDialog d = new HelpDialog();
			d.ShowDialog(this);
			d.Dispose();
		}
	}
}
