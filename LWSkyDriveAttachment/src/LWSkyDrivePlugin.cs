/*
 * Registers a Writer content source that opens the LSDBrowser dialog and, only when the user
 * confirms with OK, hands the dialog's formatted output back as the content to insert.
 */
using WindowsLive.Writer.Api;
using System.Windows.Forms;

namespace LWSkyDriveAttachment
{
    [WriterPlugin("e0648c87-23a4-4411-a0db-0b6fcf550d2c", "Sky Drive Attachment",
    ImagePath = "icon.png",
    PublisherUrl = "http://publisher.example",
    Description = "Insert attachment from Windows Live Sky Drive to Windows Live Writer",
    Id = "e0648c87-23a4-4411-a0db-0b6fcf550d2c",
    HasEditableOptions = false)]
    [InsertableContentSource("Sky Drive Attachment",
        MenuText = "Sky Drive Attachment", SidebarText = "Sky Drive Attachment")]
    [System.Runtime.InteropServices.ProgId("Sky Drive Attachment")]
    public class LWSkyDrivePlugin : ContentSource
    {
        public override DialogResult CreateContent(IWin32Window dialogOwner, ref string content)
        {
            DialogResult ret = DialogResult.Cancel;
            using (LSDBrowser dialog = new LSDBrowser())
            {
                // The as-cast leaves Owner null when the owner window isn't a Form, so the dialog
                // then shows without an owner.
                dialog.Owner = dialogOwner as Form;
                ret = dialog.ShowDialog();
                // On any result other than OK, content keeps the value it was passed in with.
                if (ret == DialogResult.OK) content = dialog.FormattedOutput;
            }
            return ret;
        }
    }
}
