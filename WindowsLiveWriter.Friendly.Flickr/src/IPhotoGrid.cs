using System.Windows.Forms;

namespace WindowsLiveWriter.Friendly.Flickr
{
    /// <summary>
    /// The view behind myPhotoGrid: the thumbnail grid (PhotoFlow) or the summary list (PhotoList).
    /// </summary>
    public interface IPhotoGrid
    {
        /// <summary>
        /// Adds a photo. The handlers serve its menu; the last two are for photos on disk and may be null.
        /// </summary>
        void Add(FFPhoto ff_photo, DisplayType type, DragDropHandler dragDrop, DownloadPictureHandler downloadPicture, CopyPictureUrlHandler copyPictureUrl, BrowerPictureHandler browerPicture, DeletePhotoFromFlickrServerHandler deletePhoto, RemovePhotoFromListHandler removePhoto, AddPhotoFileHandler addPhotoFile);
        void Delete(FFPhoto ff_photo);
        void DoSuspendLayout();
        void DoResumeLayout();
        FFPhoto[] GetItems();
        FFPhoto[] GetSelectedItems();
        DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects);
        void Clear();
    }
}
