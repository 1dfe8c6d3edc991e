/*
 * A selectable tile for one Flickr member group. It shows the group name, the photo count, a
 * thumbnail and, once loaded, the posting limit. A click on any part of the tile toggles Selected,
 * and the thumbnail control can also set it. Either way, every CheckChangeEvent subscriber then
 * gets the tile and its new state. Selected keeps the thumbnail's own state in step and triggers a
 * repaint, and Paint draws a filled frame when selected or an outline otherwise. SetGroupFullInfo
 * and SetPictureImage can be called from other threads, since each one routes itself to the UI
 * thread first.
 */
namespace WindowsLiveWriter.Friendly.Flickr
{
    using FlickrNet;
    using Telnofen.Tools;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    public class GroupsFrm : UserControl
    {
        /// <summary>
        /// Backing delegate for CheckChangeEvent. It is null while nobody is subscribed, so both
        /// raising handlers check it before calling.
        /// </summary>
        private GroupsCheckChangeHandler myCheckChangeEvent;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private GraphicsCom graphicsCom1;
        private Label label1;
        private Label label2;
        private Label label3;
        /// <summary>
        /// Set once in the constructor and handed back unchanged by GroupInfo.
        /// </summary>
        private MemberGroupInfo myGroup;
        /// <summary>
        /// Written only through the Selected setter and read by Paint to choose between the filled
        /// and the outlined frame.
        /// </summary>
        private bool mySelected;

        public event GroupsCheckChangeHandler CheckChangeEvent
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.myCheckChangeEvent = (GroupsCheckChangeHandler)Delegate.Combine(this.myCheckChangeEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.myCheckChangeEvent = (GroupsCheckChangeHandler)Delegate.Remove(this.myCheckChangeEvent, value);
            }
        }

        public GroupsFrm(MemberGroupInfo group)
        {
            this.InitializeComponent();
            // The frame is drawn entirely in Paint and double-buffered, so toggling selection
            // repaints without flicker.
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            base.UpdateStyles();
            this.myGroup = group;
            this.label1.Text = this.myGroup.GroupName;
            // The resource string is a format pattern, and the photo count fills its {0} slot.
            this.label2.Text = string.Format(Resource.GetString("Resource_019"), this.myGroup.NumberOfPhotos);
            // Stays empty until SetGroupFullInfo supplies the posting limit.
            this.label3.Text = "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void graphicsCom1_Click(object sender, EventArgs e)
        {
            // The labels and both layout panels route their clicks here too, so a click anywhere
            // on the tile toggles it. Listeners get the new state.
            this.Selected = !this.Selected;
            if (this.myCheckChangeEvent != null)
            {
                this.myCheckChangeEvent(this, this.Selected);
            }
        }

        /// <summary>
        /// Unlike the click handler, this takes the state reported by the thumbnail instead of
        /// inverting the current one, then notifies listeners the same way.
        /// </summary>
        private void graphicsCom1_SelectedEvent(bool selected)
        {
            this.Selected = selected;
            if (this.myCheckChangeEvent != null)
            {
                this.myCheckChangeEvent(this, this.Selected);
            }
        }

        private void GroupsFrm_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (this.mySelected)
            {
                // Width and Height are reduced by one so the right and bottom edges of the rounded
                // frame stay inside the client area.
                using (SolidBrush brush = new SolidBrush(Color.LightGray))
                {
                    // The last argument is the corner radius, the same one used for the outline
                    // below, so the frame keeps its shape when selection changes.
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
        /// Builds two nested tables. The outer one has the thumbnail in column 0 and the inner
        /// table in column 1. The inner one stacks the name in row 0, the photo count in row 1 and
        /// the limit text in row 2. The order of the Add calls does not matter because each call
        /// names its cell. Sizes and docking come from the form's resources through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(GroupsFrm));
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.graphicsCom1 = new GraphicsCom();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            base.SuspendLayout();
            this.label1.AutoEllipsis = true;
            manager.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.Click += new EventHandler(this.graphicsCom1_Click);
            this.label2.AutoEllipsis = true;
            manager.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Click += new EventHandler(this.graphicsCom1_Click);
            this.label3.AutoEllipsis = true;
            manager.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Click += new EventHandler(this.graphicsCom1_Click);
            this.tableLayoutPanel1.BackColor = Color.Transparent;
            manager.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.graphicsCom1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Click += new EventHandler(this.graphicsCom1_Click);
            this.graphicsCom1.BackColor = Color.Transparent;
            manager.ApplyResources(this.graphicsCom1, "graphicsCom1");
            this.graphicsCom1.DrawFrame = true;
            this.graphicsCom1.DrawSelected = false;
            this.graphicsCom1.DrawShadow = false;
            this.graphicsCom1.ForeColor = SystemColors.Highlight;
            this.graphicsCom1.Image = null;
            this.graphicsCom1.Name = "graphicsCom1";
            this.graphicsCom1.Selected = false;
            this.graphicsCom1.Click += new EventHandler(this.graphicsCom1_Click);
            this.graphicsCom1.SelectedEvent += new SelectedHandler(this.graphicsCom1_SelectedEvent);
            manager.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.Click += new EventHandler(this.graphicsCom1_Click);
            manager.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.Controls.Add(this.tableLayoutPanel1);
            base.DoubleBuffered = true;
            base.Name = "GroupsFrm";
            base.Paint += new PaintEventHandler(this.GroupsFrm_Paint);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            base.ResumeLayout(false);
        }

        public void SetGroupFullInfo(GroupFullInfo info)
        {
            // Invoke blocks the calling thread until the UI thread has applied the text.
            if (this.label3.InvokeRequired)
            {
                // The callback re-enters this same method on the UI thread, where InvokeRequired
                // is false, so one of the branches below runs there.
                base.Invoke(new SetGroupFullInfoCalback(this.SetGroupFullInfo), new object[] { info });
            }
            else if ((info.ThrottleInfo.Mode == GroupThrottleMode.None) || (info.ThrottleInfo.Mode == GroupThrottleMode.Unlimited))
            {
                // None and Unlimited both mean there is no posting cap to show.
                this.label3.Text = "No Limit";
            }
            else
            {
                // Shows the count followed by the enum name, for example "Limit: 3 PerDay".
                this.label3.Text = string.Format("Limit: {0} {1}", info.ThrottleInfo.Count, info.ThrottleInfo.Mode);
            }
        }

        /// <summary>
        /// Puts a thumbnail on the tile, or hides the thumbnail area when given null. It is safe to
        /// call from a worker thread in the same way as SetGroupFullInfo.
        /// </summary>
        public void SetPictureImage(Image image)
        {
            if (this.graphicsCom1.InvokeRequired)
            {
                // Same pattern as SetGroupFullInfo: the second pass runs on the UI thread and
                // takes one of the branches below.
                base.Invoke(new SetImageCallback(this.SetPictureImage), new object[] { image });
            }
            else if (image != null)
            {
                this.graphicsCom1.Image = image;
                this.graphicsCom1.Visible = true;
            }
            else
            {
                // A null image hides the thumbnail instead of showing an empty frame.
                this.graphicsCom1.Visible = false;
            }
        }

        /// <summary>
        /// The group passed to the constructor, so callers can find out which group a selected tile
        /// stands for.
        /// </summary>
        public MemberGroupInfo GroupInfo
        {
            get
            {
                return this.myGroup;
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
                // Keeps the thumbnail and the tile in the same state. Invalidate is needed because
                // Paint reads mySelected.
                this.graphicsCom1.Selected = this.mySelected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Used only to send SetGroupFullInfo through Invoke.
        /// </summary>
        private delegate void SetGroupFullInfoCalback(GroupFullInfo info);

        /// <summary>
        /// Used only to send SetPictureImage through Invoke.
        /// </summary>
        private delegate void SetImageCallback(Bitmap image);
    }
}
