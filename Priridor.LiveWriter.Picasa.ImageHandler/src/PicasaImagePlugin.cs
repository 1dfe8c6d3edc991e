/*
 * Supplies a Windows Live Writer smart content source for Picasa images. CreateContent accepts an
 * insertion at once, without showing a dialog, and each editor site gets its own
 * ImageControlEditor. At publish time the content's properties are read through InformationBag. If
 * the bag holds an image, it is deserialized and its wrapping and margins are copied onto the
 * content layout. The bag's message is then returned as the published HTML.
 */
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using Priridor.LiveWriter.Picasa.ImageHandler;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    [WriterPlugin("51CF81A4-8F44-4a2c-8837-198C090B9994", "Picasa ",
        ImagePath = "Images.icon.gif",
        Description = "Handle images from picasa online services")]
    [InsertableContentSource("Picasa Link")]
    public class PicasaImagePlugin : SmartContentSource
    {
        public PicasaImagePlugin()
        {
        }

        public override void Initialize(IProperties pluginOptions)
        {
            base.Initialize (pluginOptions);
        }

        #region methods

		public override SmartContentEditor CreateEditor(ISmartContentEditorSite contentEditorSite)
		{
			return new ImageControlEditor(contentEditorSite);
		}

		public override DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
		{
			// Returning OK with no dialog inserts the new content straight away, with whatever
			// properties it already has.
			return DialogResult.OK;
		}

        public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
        {
            InformationBag info = new InformationBag(content.Properties);

            if (info.Image != null)
            {
                PicasaImage img = PicasaImage.Deserialize(info.Image);

                // Only None and Left are checked by name, so any other setting falls through to
                // right alignment.
                if (img.Wrapping.Setting == PicasaImage.AlignSetting.None)
                    content.Layout.Alignment = Alignment.None;
                else
                    if (img.Wrapping.Setting == PicasaImage.AlignSetting.Left)
                        content.Layout.Alignment = Alignment.Left;
                    else
                        content.Layout.Alignment = Alignment.Right;

                // All four margins are copied only when an image is stored; otherwise the layout
                // is left unchanged.
                content.Layout.BottomMargin = img.Margin.Bottom;
                content.Layout.TopMargin = img.Margin.Top;
                content.Layout.LeftMargin = img.Margin.Left;
                content.Layout.RightMargin = img.Margin.Right;
            }

            // The message is returned whether or not an image was found, so the layout changes
            // above are only a side effect.
            return info.Message;
        }

        #endregion	
    }
}
