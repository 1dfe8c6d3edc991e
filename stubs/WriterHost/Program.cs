// Stand-in for the blog editor that hosts the plug-ins: it loads them, lists them in an Insert menu,
// keeps the post as HTML text and plays the editor's part of the WindowsLive.Writer.Api calls.
// Usage: WriterHost.exe PLUGIN.dll ...
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace WriterHost
{
    public class HostForm : Form, ISmartContentEditorSite
    {
        private readonly TextBox _post = new TextBox();
        private readonly Panel _side = new Panel();
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();
        private readonly ToolStripMenuItem _insert = new ToolStripMenuItem("&Insert");
        private readonly Dictionary<SmartContentSource, SmartContentEditor> _editors = new Dictionary<SmartContentSource, SmartContentEditor>();
        private readonly Dictionary<ISmartContent, string> _html = new Dictionary<ISmartContent, string>();
        private readonly IPublishingContext _context = new PublishingContext();
        private readonly List<string> _pluginDirs = new List<string>();

        public HostForm(string[] pluginPaths)
        {
            Text = "Writer host - post";
            Size = new Size(900, 650);
            _post.Multiline = true;
            _post.AcceptsReturn = true;
            _post.AcceptsTab = true;
            _post.ScrollBars = ScrollBars.Vertical;
            _post.Dock = DockStyle.Fill;
            _side.Dock = DockStyle.Right;
            _side.Width = 200;
            _side.Visible = false;
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(_insert);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(_status);
            Controls.Add(_post);
            Controls.Add(_side);
            Controls.Add(statusStrip);
            Controls.Add(menu);
            MainMenuStrip = menu;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromPluginDirs;
            foreach (string path in pluginPaths)
            {
                _pluginDirs.Add(Path.GetDirectoryName(Path.GetFullPath(path)));
                LoadPlugins(Assembly.LoadFrom(Path.GetFullPath(path)));
            }
            _status.Text = _insert.DropDownItems.Count + " plug-in(s) loaded";
        }

        // A plug-in's own libraries (e.g. for its resources) are looked for beside the plug-in.
        private Assembly ResolveFromPluginDirs(object sender, ResolveEventArgs e)
        {
            foreach (string dir in _pluginDirs)
            {
                string file = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            return null;
        }

        // Lists every class of the assembly that is a plug-in with insertable content.
        private void LoadPlugins(Assembly asm)
        {
            foreach (Type type in asm.GetTypes())
            {
                WriterPluginAttribute plugin = (WriterPluginAttribute)Attribute.GetCustomAttribute(type, typeof(WriterPluginAttribute));
                InsertableContentSourceAttribute insertable = (InsertableContentSourceAttribute)Attribute.GetCustomAttribute(type, typeof(InsertableContentSourceAttribute));
                if (plugin == null || insertable == null) continue;
                object instance = Activator.CreateInstance(type);
                SmartContentSource smart = instance as SmartContentSource;
                if (smart != null) smart.Initialize(new Properties());
                ToolStripMenuItem item = new ToolStripMenuItem(insertable.MenuText);
                item.Tag = instance;
                item.Click += InsertClicked;
                Stream icon = plugin.ImagePath == null ? null : asm.GetManifestResourceStream(type, plugin.ImagePath);
                if (icon != null) item.Image = Image.FromStream(icon);
                _insert.DropDownItems.Add(item);
            }
        }

        private void InsertClicked(object sender, EventArgs e)
        {
            object instance = ((ToolStripItem)sender).Tag;
            ContentSource source = instance as ContentSource;
            if (source != null)
            {
                string content = _post.SelectedText;
                if (source.CreateContent(this, ref content) == DialogResult.OK)
                    _post.SelectedText = content;
                return;
            }
            SmartContentSource smart = (SmartContentSource)instance;
            ISmartContent newContent = new SmartContent();
            if (smart.CreateContent(this, newContent) != DialogResult.OK) return;
            SmartContentEditor editor;
            if (!_editors.TryGetValue(smart, out editor))
            {
                editor = smart.CreateEditor(this);
                editor.Dock = DockStyle.Fill;
                editor.ContentEdited += delegate(object s, EventArgs a) { PutHtml(smart, ((SmartContentEditor)s).SelectedContent); };
                _editors[smart] = editor;
            }
            PutHtml(smart, newContent);
            _side.Controls.Clear();
            _side.Controls.Add(editor);
            _side.Visible = true;
            editor.SelectedContent = newContent;
        }

        // Puts the content's HTML, in an element laid out as the content's Layout says, in place of the HTML
        // it had before; new content goes in at the caret.
        private void PutHtml(SmartContentSource smart, ISmartContent content)
        {
            string html = smart.GeneratePublishHtml(content, _context);
            ILayoutStyle layout = content.Layout;
            html = string.Format("<div style=\"{0}; margin: {1}px {2}px {3}px {4}px\">{5}</div>",
                layout.Alignment == Alignment.None ? "display: inline" : "float: " + layout.Alignment.ToString().ToLowerInvariant(),
                layout.TopMargin, layout.RightMargin, layout.BottomMargin, layout.LeftMargin, html);
            string old;
            int at = _html.TryGetValue(content, out old) && !string.IsNullOrEmpty(old) ? _post.Text.IndexOf(old, StringComparison.Ordinal) : -1;
            if (at >= 0)
            {
                _post.Text = _post.Text.Remove(at, old.Length).Insert(at, html);
                _post.SelectionStart = at + html.Length;
            }
            else
            {
                _post.SelectionLength = 0;
                _post.SelectedText = html;
            }
            _html[content] = html;
        }

        public void UpdateStatusBar(string statusText)
        {
            _status.Text = statusText;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new HostForm(args));
        }
    }

    public class Properties : IProperties
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetString(string name, string defaultValue)
        {
            string value;
            return _values.TryGetValue(name, out value) ? value : defaultValue;
        }

        public void SetString(string name, string value) { _values[name] = value; }

        public int GetInt(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(name, null), out value) ? value : defaultValue;
        }

        public void SetInt(string name, int value) { SetString(name, value.ToString()); }
    }

    public class LayoutStyle : ILayoutStyle
    {
        public Alignment Alignment { get; set; }
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
    }

    public class SmartContent : ISmartContent
    {
        private readonly IProperties _properties = new Properties();
        private readonly ILayoutStyle _layout = new LayoutStyle();
        public IProperties Properties { get { return _properties; } }
        public ILayoutStyle Layout { get { return _layout; } }
    }

    public class PublishingContext : IPublishingContext
    {
    }
}
