using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace WindowsLiveWriter.Friendly.Flickr
{
    [WriterPlugin("9510f25e-05dc-4ef6-9bdd-beccebc6e117", "Friendly.Flickr",
        ImagePath = "icon.png",
        PublisherUrl = "http://publisher.example",
        Description = "Search, insert, download and upload Flickr photos",
        HasEditableOptions = false)]
    [InsertableContentSource("Flickr Photos", SidebarText = "Flickr Photos")]
    public class FriendlyFlickrPlugin : ContentSource
    {
        /// <summary>
        /// Shows the Insert form; on OK its HTML becomes the content, otherwise content stays as it
        /// was. The options the form puts into the settings as it closes are saved either way.
        /// </summary>
        public override DialogResult CreateContent(IWin32Window dialogOwner, ref string content)
        {
            DialogResult ret = DialogResult.Cancel;
            using (FriendlyFlickrInsertFrm dialog = new FriendlyFlickrInsertFrm())
            {
                dialog.Owner = dialogOwner as Form;
                dialog.IsPlugin = true;
                ret = dialog.ShowDialog();
                FriendlyFlickr.Settings.Save();
                if (ret == DialogResult.OK) content = dialog.GetHtmlString();
            }
            return ret;
        }
    }
}
