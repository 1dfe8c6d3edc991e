/*
 * A clickable tile for one Photoset, showing its title in bold above its description. A click on
 * either label or the layout panel flips Selected and then raises CheckChangeEvent with the tile
 * and its new state. Setting Selected repaints the tile, and the paint handler fills a light-gray
 * rounded rectangle when selected and only outlines one when not.
 */
namespace WindowsLiveWriter.Friendly.Flickr
{
    using FlickrNet;
    using Telnofen.Tools;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// The bool is the tile's selection state after the click.
    /// </summary>
    public delegate void SetsCheckChangeHandler(SetsFrm sender, bool selected);

    /// <summary>
    /// An album tile in the upload form's album panel; built like GroupsFrm, with the album's
    /// title and description instead of the group's name, count and limit.
    /// </summary>
    public class SetsFrm : UserControl
    {
        private SetsCheckChangeHandler myCheckChangeEvent;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label1;
        private Label label2;
        private Photoset mySet;
        private bool mySelected;

        public event SetsCheckChangeHandler CheckChangeEvent
        {
            // Synchronized locks the instance, so concurrent subscribers can't lose one another's
            // handlers during the Combine/Remove read-modify-write.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.myCheckChangeEvent = (SetsCheckChangeHandler)Delegate.Combine(this.myCheckChangeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.myCheckChangeEvent = (SetsCheckChangeHandler)Delegate.Remove(this.myCheckChangeEvent, value);
            }
        }

        public SetsFrm(Photoset set)
        {
            this.InitializeComponent();
            // User painting with double buffering lets the rounded background be drawn without
            // flicker.
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            base.UpdateStyles();
            this.mySet = set;
            this.label1.Text = this.mySet.Title;
            this.label2.Text = this.mySet.Description;
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // A click anywhere on the tile toggles it; listeners get the new state.
            this.Selected = !this.Selected;
            // Selected is already flipped, so listeners read the new state. Setting Selected from
            // code raises no event.
            if (this.myCheckChangeEvent != null)
            {
                this.myCheckChangeEvent(this, this.Selected);
            }
        }

        private void SetsFrm_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (this.mySelected)
            {
                using (SolidBrush brush = new SolidBrush(Color.LightGray))
                {
                    // Width-1 and Height-1 keep the right and bottom edges inside the client area,
                    // and 5 is the corner radius.
                    TelnofenGraphics.FillRoundRectange(e.Graphics, brush, new Rectangle(0, 0, this.Width - 1, this.Height - 1), 5);
                }
            }
            else
            {
                using (Pen pen = new Pen(Color.LightGray))
                {
                    TelnofenGraphics.DrawRoundRectange(e.Graphics, pen, new Rectangle(0, 0, this.Width - 1, this.Height - 1), 5);
                }
            }
        }

        /// <summary>
        /// All three click sources share label1_Click, so a click anywhere on the tile toggles it.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel2.SuspendLayout();
            base.SuspendLayout();
            this.label1.AutoEllipsis = true;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font(this.Font, FontStyle.Bold);
            this.label1.Name = "label1";
            this.label1.Click += new EventHandler(this.label1_Click);
            this.label2.AutoEllipsis = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Name = "label2";
            this.label2.Click += new EventHandler(this.label1_Click);
            this.tableLayoutPanel2.BackColor = Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Padding = new Padding(4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Click += new EventHandler(this.label1_Click);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.Controls.Add(this.tableLayoutPanel2);
            base.DoubleBuffered = true;
            base.Name = "SetsFrm";
            base.Size = new System.Drawing.Size(200, 48);
            base.Paint += new PaintEventHandler(this.SetsFrm_Paint);
            this.tableLayoutPanel2.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        public Photoset Set
        {
            get
            {
                return this.mySet;
            }
        }

        public bool Selected
        {
            get
            {
                return this.mySelected;
            }
            set
            {
                this.mySelected = value;
                // Without Invalidate the tile would keep showing its old fill or outline until
                // some other repaint.
                this.Invalidate();
            }
        }
    }
}
