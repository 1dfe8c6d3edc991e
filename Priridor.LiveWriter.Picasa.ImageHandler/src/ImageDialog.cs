/*
 * Shows a modal dialog where the user chooses how an album image goes into a post: as the album's
 * embedded slideshow, or as the image itself with wrapping, margins and a link target. The
 * constructor stores the image, bag and album and fills the combo boxes. UpdateControls then
 * restores earlier choices from the bag's SelectedSettings and from the image's saved sizes,
 * wrapping and margins. While the user edits, the slideshow radio button and the margins list turn
 * related controls on and off. On Done, GenerateHtml writes the chosen mode and the HTML built by
 * the album or image into the bag, and DialogResult tells the caller whether to use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    /// <summary>
    /// Summary description for ImageDialog.
    /// </summary>
    public class ImageDialog : System.Windows.Forms.Form
    {

        #region UI elements
        /// <summary>
        /// These display strings are also the values GetImageWrapping compares against, so renaming
        /// one changes what it returns unless both places agree.
        /// </summary>
        private const string TEXT_WRAPPING_LEFT = "left";
        private const string TEXT_WRAPPING_RIGHT = "right";
        private const string TEXT_WRAPPING_INLINE = "inline";
        /// <summary>
        /// The margin texts are only shown to the user; code tests the margins list by position (0
        /// is no margins) in UpdateControls and ComboBoxMarginsSelectedIndexChanged, so their order
        /// matters and their wording does not.
        /// </summary>
        private const string TEXT_NO_MARGINS = "no margins";
        private const string TEXT_CUSTOM_MARGINS = "custom margins";

        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Both size lists hold boxed int items, which GenerateHtml reads back through
        /// SelectedItem.ToString() and Convert.ToInt32.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxPreviewResolution;
        /// <summary>
        /// Filled from the image only when the saved mode is LinkUrl, and GenerateHtml reads its
        /// text only in that mode.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxLinkUrl;
        private System.Windows.Forms.ComboBox comboBoxLinkResolution;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonDone;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBox3;
        private LinkLabel linkLabel;
        private GroupBox groupBoxLinks;
        /// <summary>
        /// The slideshow and image buttons sit in groupBox2 and the five link buttons in
        /// groupBoxLinks, so WinForms keeps two separate exclusive groups.
        /// </summary>
        private RadioButton radioButtonSlideshow;
        private RadioButton radioButtonImage;
        private RadioButton radioButtonLinkSlideshow;
        private RadioButton radioButtonLinkDisabled;
        private RadioButton radioButtonLinkPicture;
        private RadioButton radioButtonLinkAlbum;
        private RadioButton radioButtonLinkUrl;
        private ComboBox comboBoxWrapping;
        /// <summary>
        /// The designer gives the four margin boxes the default minimum of 0, a maximum of 50 and a
        /// step of 5.
        /// </summary>
        private NumericUpDown numericLeft;
        private NumericUpDown numericBottom;
        private NumericUpDown numericRight;
        private NumericUpDown numericTop;
        private ComboBox comboBoxMargins;
        private Label labelTop;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label1;
        #endregion

        // Public
        public InformationBag ImageProperties { get { return _bag; } }

        #region LiveWriter variables

        /// <summary>
        /// InitializeComponent adds nothing to this designer container, so it stays null; Dispose
        /// checks for that.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Supplies the album link, the slideshow link and the embedded slideshow HTML.
        /// </summary>
        private PicasaAlbum _album = null;
        private PicasaImage _image = null;
        /// <summary>
        /// Shared with the caller. SelectedSettings is read from it on entry, and SelectedSettings
        /// and Message are written to it on Done; ImageProperties exposes the same object.
        /// </summary>
        private InformationBag _bag = null;

        //Settings for situation
        public enum DialogSettings
        {
            /// <summary>
            /// Values are powers of two, but UpdateControls and GenerateHtml only compare for
            /// equality and store one value at a time, so they are never combined.
            /// </summary>
            SlideshowPreview = 1,
            NoLink = 2,
            LinkPicture = 4,
            LinkAlbum = 8,
            LinkSlideshow = 16,
            /// <summary>
            /// Each value corresponds to exactly one radio button, and UpdateControls and
            /// GenerateHtml must map them the same way.
            /// </summary>
            LinkUrl = 32
        }
        #endregion

        /// <summary>
        /// The caller owns the bag and album; the bag is written back in GenerateHtml, and album
        /// must not be null because its link is read below.
        /// </summary>
        public ImageDialog(PicasaImage img, InformationBag bag, PicasaAlbum album)
        {
            // Must run first, because every control used below is created inside it.
            InitializeComponent();

            #region LiveWriter set variables

            // The image may be null. UpdateControls then skips every image-based restore, and Done
            // closes the dialog as cancelled.
            _image = img;
            _album = album;
            _bag = bag;

            #endregion

            // UI fill comboboxes
            this.comboBoxLinkResolution.Items.AddRange(new object[] { 72, 144, 288, 400, 600, 800 });
            // Item order must match the indexes returned by GetIndex; adding or reordering a size
            // means changing both.
            this.comboBoxPreviewResolution.Items.AddRange(new object[] { 72, 144, 288, 400, 600, 800 });
            // Left, right, inline: UpdateControls selects indexes 0, 1 and 2 in exactly this
            // order.
            this.comboBoxWrapping.Items.AddRange(new object[] { TEXT_WRAPPING_LEFT, TEXT_WRAPPING_RIGHT, TEXT_WRAPPING_INLINE });
            this.comboBoxMargins.Items.AddRange(new object[] { TEXT_NO_MARGINS, TEXT_CUSTOM_MARGINS });

            // select first
            comboBoxWrapping.SelectedIndex = 0;
            // Selecting index 0 fires ComboBoxMarginsSelectedIndexChanged, which zeroes and
            // disables the margin boxes before UpdateControls restores saved values.
            comboBoxMargins.SelectedIndex = 0;

            // The same text is what linkLabel_LinkClicked opens, so the label must hold the bare
            // link.
            linkLabel.Text = album.AlbumLink;
            
            // Runs after the combo boxes are filled, because it sets SelectedIndex values that
            // need the items present.
            UpdateControls();
            
        }

        /// <summary>
        /// Restores the previous choices from the bag and image; a stored setting of 0 matches no
        /// branch and leaves the designer defaults (image preview, link album).
        /// </summary>
        private void UpdateControls()
        {
            // reselect dialog options
            if (_bag.SelectedSettings == DialogSettings.SlideshowPreview)
                radioButtonSlideshow.Checked = true;
            else if (_bag.SelectedSettings == DialogSettings.LinkAlbum)
                radioButtonLinkAlbum.Checked = true;
            else if (_bag.SelectedSettings == DialogSettings.LinkPicture)
                radioButtonLinkPicture.Checked = true;
            else if (_bag.SelectedSettings == DialogSettings.LinkSlideshow)
                radioButtonLinkSlideshow.Checked = true;
            else if (_bag.SelectedSettings == DialogSettings.LinkUrl)
                radioButtonLinkUrl.Checked = true;
            else if (_bag.SelectedSettings == DialogSettings.NoLink)
                radioButtonLinkDisabled.Checked = true;

            // With no image only the radio buttons are restored; the resolution combo boxes keep
            // no selection.
            if (_image != null)
            {
                // Zero means the resolution was never saved, so the first size (72) is shown.
                if (_image.LinkResolution != 0)
                {
                    // For example, a saved 400 selects index 3, while an unlisted size such as 500
                    // falls back to index 0 (72).
                    comboBoxLinkResolution.SelectedIndex = GetIndex(_image.LinkResolution);
                }
                else
                {
                    comboBoxLinkResolution.SelectedIndex = 0;
                }

                if (_image.PreviewResolution != 0)
                {
                    comboBoxPreviewResolution.SelectedIndex = GetIndex(_image.PreviewResolution);
                }
                else
                {
                    comboBoxPreviewResolution.SelectedIndex = 0;
                }
                // link url
                if (_image.LinkUrl != null && _bag.SelectedSettings == DialogSettings.LinkUrl)
                {
                    textBoxLinkUrl.Text = _image.LinkUrl;
                }

                // wrapping
                if (_image.Wrapping.Setting == PicasaImage.TextWrapping.CONST_LEFT)
                    comboBoxWrapping.SelectedIndex = 0;
                else if (_image.Wrapping.Setting == PicasaImage.TextWrapping.CONST_RIGHT)
                    comboBoxWrapping.SelectedIndex = 1;
                else
                    comboBoxWrapping.SelectedIndex = 2;

                // margins
                if (_image.Margin.Top == 0 && _image.Margin.Bottom == 0 && _image.Margin.Left == 0 && _image.Margin.Right == 0)
                {
                    // The index is already 0 from the constructor, so no change event fires here;
                    // that is why the boxes are disabled directly.
                    comboBoxMargins.SelectedIndex = 0;
                    numericTop.Enabled = false ;
                    numericRight.Enabled = false;
                    numericLeft.Enabled = false;
                    numericBottom.Enabled = false;
                }
                else
                {
                    // The handler fired by this selection enables the boxes but does not reset
                    // them, so the values set below survive.
                    comboBoxMargins.SelectedIndex = 1;
                    numericTop.Enabled = true;
                    numericRight.Enabled = true;
                    numericLeft.Enabled = true;
                    numericBottom.Enabled = true;

                    // A saved margin above the boxes' Maximum of 50 makes assigning Value throw
                    // ArgumentOutOfRangeException.
                    numericTop.Value = _image.Margin.Top;
                    numericBottom.Value = _image.Margin.Bottom;
                    numericLeft.Value = _image.Margin.Left;
                    numericRight.Value = _image.Margin.Right;
                }
            }
        }

        /// <summary>
        /// Maps a size to its position in the resolution lists; an unknown size falls back to index
        /// 0 (72).
        /// </summary>
        private int GetIndex(int resolution)
        {
            switch (resolution)
            {
                case 72:
                    return 0;
                case 144:
                    return 1;
                case 288:
                    return 2;
                case 400:
                    return 3;
                case 600:
                    return 4;
                case 800:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose call, not from the finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numericLeft = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.numericBottom = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numericRight = new System.Windows.Forms.NumericUpDown();
            this.labelTop = new System.Windows.Forms.Label();
            this.numericTop = new System.Windows.Forms.NumericUpDown();
            this.comboBoxMargins = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxWrapping = new System.Windows.Forms.ComboBox();
            this.comboBoxPreviewResolution = new System.Windows.Forms.ComboBox();
            this.radioButtonSlideshow = new System.Windows.Forms.RadioButton();
            this.radioButtonImage = new System.Windows.Forms.RadioButton();
            this.groupBoxLinks = new System.Windows.Forms.GroupBox();
            this.textBoxLinkUrl = new System.Windows.Forms.TextBox();
            this.comboBoxLinkResolution = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButtonLinkDisabled = new System.Windows.Forms.RadioButton();
            this.radioButtonLinkPicture = new System.Windows.Forms.RadioButton();
            this.radioButtonLinkAlbum = new System.Windows.Forms.RadioButton();
            this.radioButtonLinkSlideshow = new System.Windows.Forms.RadioButton();
            this.radioButtonLinkUrl = new System.Windows.Forms.RadioButton();
            this.buttonDone = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericTop)).BeginInit();
            this.groupBoxLinks.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.numericLeft);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.numericBottom);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.numericRight);
            this.groupBox2.Controls.Add(this.labelTop);
            this.groupBox2.Controls.Add(this.numericTop);
            this.groupBox2.Controls.Add(this.comboBoxMargins);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.comboBoxWrapping);
            this.groupBox2.Controls.Add(this.comboBoxPreviewResolution);
            this.groupBox2.Controls.Add(this.radioButtonSlideshow);
            this.groupBox2.Controls.Add(this.radioButtonImage);
            this.groupBox2.Location = new System.Drawing.Point(8, 68);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(280, 148);
            this.groupBox2.TabIndex = 27;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Preview settings";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(225, 98);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 23);
            this.label5.TabIndex = 42;
            this.label5.Text = "&Left";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericLeft
            // 
            this.numericLeft.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericLeft.Location = new System.Drawing.Point(225, 121);
            this.numericLeft.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericLeft.Name = "numericLeft";
            this.numericLeft.Size = new System.Drawing.Size(40, 20);
            this.numericLeft.TabIndex = 41;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(182, 98);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 23);
            this.label4.TabIndex = 40;
            this.label4.Text = "&Bottom";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericBottom
            // 
            this.numericBottom.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericBottom.Location = new System.Drawing.Point(182, 121);
            this.numericBottom.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericBottom.Name = "numericBottom";
            this.numericBottom.Size = new System.Drawing.Size(39, 20);
            this.numericBottom.TabIndex = 39;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(138, 98);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 23);
            this.label3.TabIndex = 38;
            this.label3.Text = "&Right";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericRight
            // 
            this.numericRight.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericRight.Location = new System.Drawing.Point(138, 121);
            this.numericRight.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericRight.Name = "numericRight";
            this.numericRight.Size = new System.Drawing.Size(38, 20);
            this.numericRight.TabIndex = 37;
            // 
            // labelTop
            // 
            this.labelTop.Location = new System.Drawing.Point(92, 98);
            this.labelTop.Name = "labelTop";
            this.labelTop.Size = new System.Drawing.Size(40, 23);
            this.labelTop.TabIndex = 36;
            this.labelTop.Text = "&Top";
            this.labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numericTop
            // 
            this.numericTop.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericTop.Location = new System.Drawing.Point(92, 121);
            this.numericTop.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericTop.Name = "numericTop";
            this.numericTop.Size = new System.Drawing.Size(40, 20);
            this.numericTop.TabIndex = 35;
            // 
            // comboBoxMargins
            // 
            this.comboBoxMargins.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMargins.FormattingEnabled = true;
            this.comboBoxMargins.Location = new System.Drawing.Point(90, 77);
            this.comboBoxMargins.Name = "comboBoxMargins";
            this.comboBoxMargins.Size = new System.Drawing.Size(175, 21);
            this.comboBoxMargins.TabIndex = 34;
            this.comboBoxMargins.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMarginsSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(90, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 23);
            this.label1.TabIndex = 33;
            this.label1.Text = "text wrapping";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxWrapping
            // 
            this.comboBoxWrapping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWrapping.FormattingEnabled = true;
            this.comboBoxWrapping.Location = new System.Drawing.Point(200, 47);
            this.comboBoxWrapping.Name = "comboBoxWrapping";
            this.comboBoxWrapping.Size = new System.Drawing.Size(65, 21);
            this.comboBoxWrapping.TabIndex = 32;
            // 
            // comboBoxPreviewResolution
            // 
            this.comboBoxPreviewResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPreviewResolution.ItemHeight = 13;
            this.comboBoxPreviewResolution.Location = new System.Drawing.Point(200, 18);
            this.comboBoxPreviewResolution.Name = "comboBoxPreviewResolution";
            this.comboBoxPreviewResolution.Size = new System.Drawing.Size(65, 21);
            this.comboBoxPreviewResolution.TabIndex = 20;
            // 
            // radioButtonSlideshow
            // 
            this.radioButtonSlideshow.Location = new System.Drawing.Point(7, 17);
            this.radioButtonSlideshow.Name = "radioButtonSlideshow";
            this.radioButtonSlideshow.Size = new System.Drawing.Size(79, 24);
            this.radioButtonSlideshow.TabIndex = 30;
            this.radioButtonSlideshow.Text = "slideshow";
            this.radioButtonSlideshow.CheckedChanged += new System.EventHandler(this.radioButtonSlideshow_CheckedChanged);
            // 
            // radioButtonImage
            // 
            this.radioButtonImage.Checked = true;
            this.radioButtonImage.Location = new System.Drawing.Point(90, 18);
            this.radioButtonImage.Name = "radioButtonImage";
            this.radioButtonImage.Size = new System.Drawing.Size(58, 24);
            this.radioButtonImage.TabIndex = 31;
            this.radioButtonImage.TabStop = true;
            this.radioButtonImage.Text = "image";
            // 
            // groupBoxLinks
            // 
            this.groupBoxLinks.Controls.Add(this.textBoxLinkUrl);
            this.groupBoxLinks.Controls.Add(this.comboBoxLinkResolution);
            this.groupBoxLinks.Controls.Add(this.label2);
            this.groupBoxLinks.Controls.Add(this.radioButtonLinkDisabled);
            this.groupBoxLinks.Controls.Add(this.radioButtonLinkPicture);
            this.groupBoxLinks.Controls.Add(this.radioButtonLinkAlbum);
            this.groupBoxLinks.Controls.Add(this.radioButtonLinkSlideshow);
            this.groupBoxLinks.Controls.Add(this.radioButtonLinkUrl);
            this.groupBoxLinks.Location = new System.Drawing.Point(8, 222);
            this.groupBoxLinks.Name = "groupBoxLinks";
            this.groupBoxLinks.Size = new System.Drawing.Size(280, 173);
            this.groupBoxLinks.TabIndex = 26;
            this.groupBoxLinks.TabStop = false;
            this.groupBoxLinks.Text = "Image hyperlink settings";
            // 
            // textBoxLinkUrl
            // 
            this.textBoxLinkUrl.Location = new System.Drawing.Point(78, 125);
            this.textBoxLinkUrl.Multiline = true;
            this.textBoxLinkUrl.Name = "textBoxLinkUrl";
            this.textBoxLinkUrl.Size = new System.Drawing.Size(195, 40);
            this.textBoxLinkUrl.TabIndex = 26;
            // 
            // comboBoxLinkResolution
            // 
            this.comboBoxLinkResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLinkResolution.ItemHeight = 13;
            this.comboBoxLinkResolution.Location = new System.Drawing.Point(200, 45);
            this.comboBoxLinkResolution.Name = "comboBoxLinkResolution";
            this.comboBoxLinkResolution.Size = new System.Drawing.Size(65, 21);
            this.comboBoxLinkResolution.TabIndex = 25;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(112, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 21);
            this.label2.TabIndex = 22;
            this.label2.Text = "Link Resolution:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioButtonLinkDisabled
            // 
            this.radioButtonLinkDisabled.Location = new System.Drawing.Point(7, 19);
            this.radioButtonLinkDisabled.Name = "radioButtonLinkDisabled";
            this.radioButtonLinkDisabled.Size = new System.Drawing.Size(104, 24);
            this.radioButtonLinkDisabled.TabIndex = 31;
            this.radioButtonLinkDisabled.Text = "no link";
            // 
            // radioButtonLinkPicture
            // 
            this.radioButtonLinkPicture.Location = new System.Drawing.Point(7, 45);
            this.radioButtonLinkPicture.Name = "radioButtonLinkPicture";
            this.radioButtonLinkPicture.Size = new System.Drawing.Size(90, 24);
            this.radioButtonLinkPicture.TabIndex = 32;
            this.radioButtonLinkPicture.Text = "link picture";
            // 
            // radioButtonLinkAlbum
            // 
            this.radioButtonLinkAlbum.Checked = true;
            this.radioButtonLinkAlbum.Location = new System.Drawing.Point(7, 71);
            this.radioButtonLinkAlbum.Name = "radioButtonLinkAlbum";
            this.radioButtonLinkAlbum.Size = new System.Drawing.Size(104, 24);
            this.radioButtonLinkAlbum.TabIndex = 33;
            this.radioButtonLinkAlbum.TabStop = true;
            this.radioButtonLinkAlbum.Text = "link album";
            // 
            // radioButtonLinkSlideshow
            // 
            this.radioButtonLinkSlideshow.Location = new System.Drawing.Point(7, 97);
            this.radioButtonLinkSlideshow.Name = "radioButtonLinkSlideshow";
            this.radioButtonLinkSlideshow.Size = new System.Drawing.Size(104, 24);
            this.radioButtonLinkSlideshow.TabIndex = 34;
            this.radioButtonLinkSlideshow.Text = "link slideshow";
            // 
            // radioButtonLinkUrl
            // 
            this.radioButtonLinkUrl.Location = new System.Drawing.Point(7, 123);
            this.radioButtonLinkUrl.Name = "radioButtonLinkUrl";
            this.radioButtonLinkUrl.Size = new System.Drawing.Size(104, 24);
            this.radioButtonLinkUrl.TabIndex = 35;
            this.radioButtonLinkUrl.Text = "link url";
            // 
            // buttonDone
            // 
            this.buttonDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDone.Location = new System.Drawing.Point(8, 405);
            this.buttonDone.Name = "buttonDone";
            this.buttonDone.Size = new System.Drawing.Size(72, 22);
            this.buttonDone.TabIndex = 25;
            this.buttonDone.Text = "Done!";
            this.buttonDone.Click += new System.EventHandler(this.buttonDone_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(88, 405);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 22);
            this.buttonCancel.TabIndex = 28;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.linkLabel);
            this.groupBox3.Location = new System.Drawing.Point(8, 1);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(280, 58);
            this.groupBox3.TabIndex = 29;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Album";
            // 
            // linkLabel
            // 
            this.linkLabel.Location = new System.Drawing.Point(8, 16);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(264, 40);
            this.linkLabel.TabIndex = 0;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // ImageDialog
            // 
            this.AcceptButton = this.buttonDone;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(296, 433);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBoxLinks);
            this.Controls.Add(this.buttonDone);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ImageDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Image Properties";
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericTop)).EndInit();
            this.groupBoxLinks.ResumeLayout(false);
            this.groupBoxLinks.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Also reached through AcceptButton when Enter is pressed.
        /// </summary>
        private void buttonDone_Click(object sender, System.EventArgs e)
        {
            // These asserts only act in debug builds; the check below handles the same case in
            // every build.
            Debug.Assert(_image != null, "Image is null");
            Debug.Assert(_bag != null, "InformationBag is null");

            if (_image == null || _bag == null)
            {

                #region LiveWriter (error message)

                // Without an image or bag nothing can be generated, so the dialog closes as
                // cancelled and the bag is left untouched.
                DialogResult = DialogResult.Cancel;
                Close();
                #endregion
            }
            else
            {
                #region LiveWriter - ok to send message to editor
                // ok to continue
                GenerateHtml();
                // Set only after GenerateHtml so the caller sees OK only with Message and
                // SelectedSettings already written.
                DialogResult = DialogResult.OK;
                Close();
                #endregion
            }
        }

        /// <summary>
        /// Writes the chosen mode to SelectedSettings and the resulting HTML to Message; both
        /// preview and link sizes need a selected item or SelectedItem is null.
        /// </summary>
        private void GenerateHtml()
        {
            // get preview size (edited with resolution)
            int previewSize = Convert.ToInt32(comboBoxPreviewResolution.SelectedItem.ToString());
            // Height is two thirds of the width, rounded; for 400 that is 266.67, giving 267.
            int heightPreviewSize = Convert.ToInt32(previewSize / 1.5);
            
            #region Slideshow embeded in blog

            // The slideshow path leaves wrapping, margins and link resolution on the image as they
            // were.
            if (radioButtonSlideshow.Checked)
            {
                // Slideshow mode stores only the preview size on the image. The album gets the
                // width and two-thirds height, so 600 gives 600 by 400 and 800 gives 800 by 533.
                _bag.SelectedSettings = DialogSettings.SlideshowPreview;

                // send message to editor
                _bag.Message = _album.GetEmbeddedHtml(previewSize, heightPreviewSize);

                // Stored so that UpdateControls reselects this size the next time the dialog
                // opens.
                _image.PreviewResolution = previewSize;
            }
            #endregion

            #region Image
            else
            {
                // Wrapping and margins are stored on the image before the HTML is built, so the
                // formatting calls below can use the new values.
                _image.Wrapping.Setting = GetImageWrapping();
                SetImageMargins();

                // SelectedItem is set here because UpdateControls selects an index whenever an
                // image exists, and this branch is reached only with one. The no-link branch reads
                // the value but never uses it.
                int linkSize = Convert.ToInt32(comboBoxLinkResolution.SelectedItem.ToString());

                #region link to album
                // Only one button in groupBoxLinks can be checked. Each branch records its mode
                // and passes a different third argument: the album link, null for link picture,
                // the typed url or the slideshow link.
                if (radioButtonLinkAlbum.Checked)
                {
                    // set select settings
                    _bag.SelectedSettings = DialogSettings.LinkAlbum;

                    // send message to editor
                    _bag.Message = _image.GetFormattedLink(previewSize, linkSize, _album.AlbumLink);
                }
                #endregion

                #region link to picture
                else if (radioButtonLinkPicture.Checked)
                {
                    // set selected settings
                    _bag.SelectedSettings = DialogSettings.LinkPicture;

                    // send message to editor
                    _bag.Message = _image.GetFormattedLink(previewSize, linkSize, null);
                }

                #endregion

                #region link to specified url
                else if (radioButtonLinkUrl.Checked)
                {
                    // set selected settings
                    _bag.SelectedSettings = DialogSettings.LinkUrl;

                    // send message to editor
                    _bag.Message = _image.GetFormattedLink(previewSize, linkSize, textBoxLinkUrl.Text);
                }
                #endregion

                #region link to slideshow
                else if (radioButtonLinkSlideshow.Checked)
                {
                    // set selected settings
                    _bag.SelectedSettings = DialogSettings.LinkSlideshow;

                    // send message to editor
                    _bag.Message = _image.GetFormattedLink(previewSize, linkSize, _album.AlbumSlideshowLink);
                }
                #endregion

                #region no link
                else if (radioButtonLinkDisabled.Checked)
                {
                    // set selected settings
                    _bag.SelectedSettings = DialogSettings.NoLink;

                    // send message to editor
                    _bag.Message = _image.GetFormattedImage(previewSize);
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Disabled boxes still hold their values; "no margins" has already set them to 0 via the
        /// margins handler.
        /// </summary>
        private void SetImageMargins()
        {
            // Each decimal Value is cast to int, dropping any fraction; the 0 to 50 range fits
            // easily.
            _image.Margin.Top = (int) numericTop.Value;
            _image.Margin.Left = (int) numericLeft.Value;
            _image.Margin.Bottom = (int) numericBottom.Value;
            _image.Margin.Right = (int) numericRight.Value;
        }

        /// <summary>
        /// Returns 0 for left, 1 for right, 2 for inline; UpdateControls reads these same numbers
        /// back.
        /// </summary>
        private int GetImageWrapping()
        {
            // Matches on display text, so the order of the list does not affect this method,
            // unlike the index-based restore in UpdateControls.
            if (comboBoxWrapping.SelectedItem.ToString() == TEXT_WRAPPING_INLINE)
            {
                return PicasaImage.TextWrapping.CONST_INLINE;
            }
            else if (comboBoxWrapping.SelectedItem.ToString() == TEXT_WRAPPING_LEFT)
            {
                return PicasaImage.TextWrapping.CONST_LEFT;
            }
            else if (comboBoxWrapping.SelectedItem.ToString() == TEXT_WRAPPING_RIGHT)
            {
                return PicasaImage.TextWrapping.CONST_RIGHT;
            }
            else
                return PicasaImage.TextWrapping.CONST_LEFT;
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Nothing on the bag or image is written on this path, so earlier choices stay as they
            // were. The Escape key reaches here through CancelButton.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Opens the album address with the shell's default handler for it.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //link to the album
            Process.Start(linkLabel.Text);
        }

        /// <summary>
        /// Wired only to the slideshow button, but it also runs when that button is unchecked
        /// because image was chosen, so it tests radioButtonImage.
        /// </summary>
        private void radioButtonSlideshow_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonImage.Checked)
            {
                // Enabling the group box makes the link radio buttons, link size list and url box
                // usable again.
                groupBoxLinks.Enabled = true ;
                EnableWrappingGroup(true);
                // The margins choice then disables the four margin boxes again under "no margins".
                ComboBoxMarginsSelectedIndexChanged(comboBoxMargins, EventArgs.Empty);
            }
            else
            {
                // Slideshow mode ignores link, wrapping and margin settings, so those controls are
                // greyed out. The preview size list stays enabled because the slideshow uses it.
                groupBoxLinks.Enabled = false;
                EnableWrappingGroup(false);
            }
        }

        /// <summary>
        /// Turns wrapping and margin controls on or off together. Enabling also turns on the margin
        /// boxes whatever the margins choice is, so callers must recheck that choice afterwards.
        /// </summary>
        private void EnableWrappingGroup(bool enable)
        {
            comboBoxMargins.Enabled = enable;
            comboBoxWrapping.Enabled = enable;
            numericBottom.Enabled = enable;
            numericLeft.Enabled = enable;
            numericRight.Enabled = enable;
            numericTop.Enabled = enable;
        }

        /// <summary>
        /// Runs on user selection and at construction, and radioButtonSlideshow_CheckedChanged also
        /// calls it directly. It ignores sender and reads comboBoxMargins itself.
        /// </summary>
        private void ComboBoxMarginsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is "no margins": values are reset so a hidden margin is not saved by
            // SetImageMargins.
            if (comboBoxMargins.SelectedIndex == 0)
            {
                // Zero lies inside the boxes' 0 to 50 range, so these assignments cannot throw.
                numericTop.Value = 0;
                numericRight.Value = 0;
                numericLeft.Value = 0;
                numericBottom.Value = 0;

                numericTop.Enabled = false;
                numericRight.Enabled = false;
                numericLeft.Enabled = false;
                numericBottom.Enabled = false;
            }
            else
            {
                // Custom keeps whatever the boxes hold, so switching away from no margins starts
                // every side at zero.
                numericTop.Enabled = true;
                numericRight.Enabled = true;
                numericLeft.Enabled = true;
                numericBottom.Enabled = true;
            }
        }
     }
}
