/*
 * Wraps an IProperties store so image settings are read and written as typed properties under
 * fixed string keys. Nothing is cached: each get and set goes straight to the store passed to the
 * constructor.
 */
using System.Text;
using WindowsLive.Writer.Api;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    //Bag of Information
    public class InformationBag
    {
        /// <summary>
        /// Internal, unlike the other keys, so the rest of the assembly can use this key directly.
        /// </summary>
        internal const string MESSAGE = "EditorInformation";
        private const string DIMENSION = "Redimension";
        private const string IMAGE_SOURCE = "ImageSource";
        private const string IMAGE = "RealImage";
        private const string DIALOG_SETTINGS = "DialogSettings";

        private IProperties _properties = null;

        public InformationBag(IProperties properties)
        {
            _properties = properties;
        }

        public string ImageSource
        {
            get { return _properties.GetString(IMAGE_SOURCE, null); }
            set { _properties.SetString(IMAGE_SOURCE, value); }
        }

        public ImageDialog.DialogSettings SelectedSettings
        {
            // The enum is stored as an int; an unset value reads back as whatever DialogSettings
            // has the value 0.
            get { return (ImageDialog.DialogSettings) _properties.GetInt(DIALOG_SETTINGS, 0); }
            set { _properties.SetInt(DIALOG_SETTINGS, (int)value); }
        }

        public string Image
        {
            get { return _properties.GetString(IMAGE, null); }
            set { _properties.SetString(IMAGE, value); }
        }

        public string ReDimension
        {
            get { return _properties.GetString(DIMENSION, null); }
            set { _properties.SetString(DIMENSION, value); }
        }

        public string Message
        {
            // Unlike the string properties above, an unset message reads back as "Picasa Content"
            // rather than null.
            get { return _properties.GetString(MESSAGE, "Picasa Content"); }
            set { _properties.SetString(MESSAGE, value); }
        }
    }
}
