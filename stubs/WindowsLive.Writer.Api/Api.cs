// Stand-in for the blog editor's plug-in API (WindowsLive.Writer.Api), which can't be had here.
// It holds only the members the plug-ins call; WriterHost plays the editor's part.
using System;
using System.Net;
using System.Windows.Forms;

namespace WindowsLive.Writer.Api
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WriterPluginAttribute : Attribute
    {
        public WriterPluginAttribute(string id, string name) { Id = id; Name = name; }
        public string Id { get; set; }
        public string Name { get; private set; }
        public string ImagePath { get; set; }
        public string PublisherUrl { get; set; }
        public string Description { get; set; }
        public bool HasEditableOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InsertableContentSourceAttribute : Attribute
    {
        public InsertableContentSourceAttribute(string menuText) { MenuText = menuText; }
        public string MenuText { get; set; }
        public string SidebarText { get; set; }
    }

    public class ContentSource
    {
        public virtual DialogResult CreateContent(IWin32Window dialogOwner, ref string content)
        {
            return DialogResult.Cancel;
        }
    }

    public abstract class SmartContentSource
    {
        public virtual void Initialize(IProperties pluginOptions) { }
        public abstract SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite);
        public virtual DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
        {
            return DialogResult.OK;
        }
        public abstract string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext);
    }

    public class SmartContentEditor : UserControl
    {
        private ISmartContent _selectedContent;
        /// <summary>Raised when the editor tells the host that its content changed.</summary>
        public event EventHandler ContentEdited;

        public ISmartContent SelectedContent
        {
            get { return _selectedContent; }
            set { _selectedContent = value; OnSelectedContentChanged(); }
        }

        protected virtual void OnSelectedContentChanged() { }

        protected virtual void OnContentEdited()
        {
            if (ContentEdited != null) ContentEdited(this, EventArgs.Empty);
        }
    }

    public interface ISmartContentEditorSite
    {
        void UpdateStatusBar(string statusText);
    }

    public interface ISmartContent
    {
        IProperties Properties { get; }
        ILayoutStyle Layout { get; }
    }

    public enum Alignment { None, Left, Right }

    public interface ILayoutStyle
    {
        Alignment Alignment { get; set; }
        int TopMargin { get; set; }
        int BottomMargin { get; set; }
        int LeftMargin { get; set; }
        int RightMargin { get; set; }
    }

    public interface IProperties
    {
        string GetString(string name, string defaultValue);
        void SetString(string name, string value);
        int GetInt(string name, int defaultValue);
        void SetInt(string name, int value);
    }

    public interface IPublishingContext
    {
    }

    public static class PluginHttpRequest
    {
        /// <summary>The host's proxy setting; none unless the host set one.</summary>
        public static IWebProxy WriterProxy { get; set; }

        public static IWebProxy GetWriterProxy() { return WriterProxy; }
    }
}
