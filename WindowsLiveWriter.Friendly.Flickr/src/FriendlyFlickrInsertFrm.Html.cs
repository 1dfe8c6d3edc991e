/*
 * Builds the markup that is inserted for one chosen photo, and keeps the form's layout controls
 * and saved settings in step with what the user picked. CreateHtml is the entry point. It picks
 * one of four generators from the checkBox2/3/4 state: layout, advanced template, BBCode, or a
 * default image link. Every generator first resolves an image URL for the requested size, with a
 * fallback to the medium URL. The static template overload also covers photos that have no Flickr
 * Photo object, filling fields from local file data. The checkbox handlers keep those three mode
 * boxes exclusive, and FormClosing saves every control value to FriendlyFlickr.Settings.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Collections.Generic;
using FlickrNet;



namespace WindowsLiveWriter.Friendly.Flickr
{
  public partial class FriendlyFlickrInsertFrm : System.Windows.Forms.Form
  {

    /// <summary>
    /// Fills the user's template in textBox4 with values from a Flickr photo. Each supported
    /// {placeholder} is replaced in turn, and a missing value becomes an empty string so no
    /// placeholder is left showing. Unlike the static overload below, this one reads ff_photo.Photo
    /// without a null check, so it needs a Flickr photo.
    /// </summary>
    private string GetAdvanceLayoutHtml(FFPhoto ff_photo, PhotoSizeType size)
    {
      string result = "";

      // Starts from ErrorPhotoUrl as a marker meaning "no size matched". A size outside the six
      // listed values keeps the marker and so falls back to MediumUrl below.
      string whichImageUrl = StaticParameter.ErrorPhotoUrl;
      if (size == PhotoSizeType.Square)
        whichImageUrl = ff_photo.SquareThumbnailUrl;
      else if (size == PhotoSizeType.Thumbnail)
        whichImageUrl = ff_photo.ThumbnailUrl;
      else if (size == PhotoSizeType.Small)
        whichImageUrl = ff_photo.SmallUrl;
      else if (size == PhotoSizeType.Medium)
        whichImageUrl = ff_photo.MediumUrl;
      else if (size == PhotoSizeType.Large)
        whichImageUrl = ff_photo.LargeUrl;
      else if (size == PhotoSizeType.Original)
        whichImageUrl = ff_photo.OriginalUrl;

      // Also catches a size whose own URL property equals ErrorPhotoUrl. For example, asking for
      // Original when OriginalUrl holds the error URL gives MediumUrl instead.
      if (whichImageUrl == StaticParameter.ErrorPhotoUrl)
        whichImageUrl = ff_photo.MediumUrl;

      result = textBox4.Text;
      // Each placeholder ends in a closing brace, so {image} never matches inside {image_st} and
      // the order of these replacements does not matter.
      result = result.Replace("{image}", whichImageUrl);
      result = result.Replace("{image_st}", ff_photo.SquareThumbnailUrl);
      result = result.Replace("{image_t}", ff_photo.ThumbnailUrl);
      result = result.Replace("{image_s}", ff_photo.SmallUrl);
      result = result.Replace("{image_m}", ff_photo.MediumUrl);
      result = result.Replace("{image_l}", ff_photo.LargeUrl);
      result = result.Replace("{image_o}", ff_photo.OriginalUrl);

      // Title and user name are HTML-encoded. The description and the tag, set and EXIF values are
      // inserted exactly as they come.
      result = result.Replace("{title}", WebUtility.HtmlEncode(ff_photo.Photo.Title));

      if (ff_photo.PhotoInfo != null)
        result = result.Replace("{descript}", ff_photo.PhotoInfo.Description);
      else
        result = result.Replace("{descript}", string.Empty);

      // Tag source priority: PhotoInfo.Tag split on ";;;" when PhotoInfo exists and Tag is
      // non-empty, otherwise Photo.CleanTags split on spaces.
      if (ff_photo.PhotoInfo != null)
      {
        if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Tag))
        {
          result = result.Replace("{tags}", ParserString(ff_photo.PhotoInfo.Tag, ";;;"));
          // Numbered placeholders run from {tag1} up to {tagN}, where N is SearchSummaryListCount.
          // With N = 3, for example, {tag4} in a template is left untouched.
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.PhotoInfo.Tag, ";;;", i));
        }
        else
        {
          result = result.Replace("{tags}", ParserString(ff_photo.Photo.CleanTags, " "));
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.Photo.CleanTags, " ", i));
        }
      }
      else
      {
        result = result.Replace("{tags}", ParserString(ff_photo.Photo.CleanTags, " "));
        for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
          result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.Photo.CleanTags, " ", i));
      }

      if (ff_photo.PhotoInfo != null)
      {
        // Set data is read only from PhotoInfo.Set, using the two marker strings and field 1. With
        // no set data, {sets} and every {setN} are cleared.
        if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Set))
        {
          result = result.Replace("{sets}", ParserString(ff_photo.PhotoInfo.Set, "[:::SetParameter:::]", "[:::Parameter:::]", 1));
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{set" + i.ToString() + "}", GetParserString(ff_photo.PhotoInfo.Set, "[:::SetParameter:::]", "[:::Parameter:::]", 1, i));
        }
        else
        {
          result = result.Replace("{sets}", string.Empty);
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{set" + i.ToString() + "}", string.Empty);
        }
      }
      else
      {
        result = result.Replace("{sets}", string.Empty);
        for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
          result = result.Replace("{set" + i.ToString() + "}", string.Empty);
      }

      result = result.Replace("{url}", ff_photo.Photo.WebUrl);
      result = result.Replace("{username}", WebUtility.HtmlEncode(ff_photo.Photo.OwnerName));


      // A DateTime with zero ticks is treated as "no date", so the placeholder is cleared instead
      // of showing the minimum date. Otherwise it becomes the short date and short time joined by
      // a space, in the current culture.
      if (ff_photo.Photo.DateTaken.Ticks != 0)
        result = result.Replace("{taken_date}", string.Format("{0} {1}", ff_photo.Photo.DateTaken.ToShortDateString(), ff_photo.Photo.DateTaken.ToShortTimeString()));
      else
        result = result.Replace("{taken_date}", "");

      if (ff_photo.Photo.DateUploaded.Ticks != 0)
        result = result.Replace("{post_date}", string.Format("{0} {1}", ff_photo.Photo.DateUploaded.ToShortDateString(), ff_photo.Photo.DateUploaded.ToShortTimeString()));
      else
        result = result.Replace("{post_date}", "");

      // Coordinates are filled only when both latitude and longitude are non-zero. A photo on the
      // equator or the prime meridian therefore gets empty {accuracy}, {latitude} and {longitude}.
      if ((ff_photo.Photo.Latitude != 0) && (ff_photo.Photo.Longitude != 0))
      {
        result = result.Replace("{accuracy}", ff_photo.Photo.Accuracy.ToString());
        result = result.Replace("{latitude}", ff_photo.Photo.Latitude.ToString());
        result = result.Replace("{longitude}", ff_photo.Photo.Longitude.ToString());
      }
      else
      {
        result = result.Replace("{accuracy}", "");
        result = result.Replace("{latitude}", "");
        result = result.Replace("{longitude}", "");
      }

      // exifList and tagList are parallel arrays: entry i of exifList picks the PhotoInfo property
      // whose value goes into placeholder tagList[i]. Both arrays must keep the same length and
      // order.
      String[] exifList = { "Make", "Model", "Software", "Date and Time", "ISO Speed", "Focal Length", "Aperture", "Exposure Bias", "Exposure", "Altitude" };
      String[] tagList = { "{make}", "{model}", "{software}", "{date_time}", "{iso_speed}", "{focal_length}", "{aperture}", "{exposure_bias}", "{exposure}", "{altitude}" };

      // If reading any PhotoInfo property throws, the catch clears every EXIF placeholder still
      // left. Placeholders already replaced before the failure keep their values.
      try
      {
        if (ff_photo.PhotoInfo != null)
        {
          for (int i = 0; i < exifList.Length; i++)
          {
            if (exifList[i] == "Make")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Make);
            if (exifList[i] == "Model")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Model);
            if (exifList[i] == "Software")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Software);
            if (exifList[i] == "Date and Time")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.DateTime);
            if (exifList[i] == "ISO Speed")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.ISO_Speed);
            if (exifList[i] == "Focal Length")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Focal_Length);
            if (exifList[i] == "Aperture")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Aperture);
            if (exifList[i] == "Exposure Bias")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Exposure_Bias);
            if (exifList[i] == "Exposure")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Exposure);
            if (exifList[i] == "Altitude")
              result = result.Replace(tagList[i], ff_photo.PhotoInfo.Altitude);
          }
        }
        else
          for (int i = 0; i < exifList.Length; i++)
            result = result.Replace(tagList[i], "");
      }
      catch
      {
        for (int i = 0; i < exifList.Length; i++)
          result = result.Replace(tagList[i], "");
      }

      return result;
    }
    /// <summary>
    /// Static form of the template filler. It takes the template as an argument, so it does not
    /// depend on form controls. The Flickr branch matches the instance method, except that it
    /// checks ff_photo.Photo for null; a null Photo means a local photo described by
    /// PhotoParameter.
    /// </summary>
    public static string GetAdvanceLayoutHtml(string layoutString, FFPhoto ff_photo, PhotoSizeType size)
    {
      string result = "";

      string whichImageUrl = StaticParameter.ErrorPhotoUrl;
      if (ff_photo.Photo != null)
      {
        #region flickr photo
        // Same size-to-URL choice and medium fallback as the instance method. The image URL stays
        // ErrorPhotoUrl only on the local branch, where it is not used.
        if (size == PhotoSizeType.Square)
          whichImageUrl = ff_photo.SquareThumbnailUrl;
        else if (size == PhotoSizeType.Thumbnail)
          whichImageUrl = ff_photo.ThumbnailUrl;
        else if (size == PhotoSizeType.Small)
          whichImageUrl = ff_photo.SmallUrl;
        else if (size == PhotoSizeType.Medium)
          whichImageUrl = ff_photo.MediumUrl;
        else if (size == PhotoSizeType.Large)
          whichImageUrl = ff_photo.LargeUrl;
        else if (size == PhotoSizeType.Original)
          whichImageUrl = ff_photo.OriginalUrl;

        if (whichImageUrl == StaticParameter.ErrorPhotoUrl)
          whichImageUrl = ff_photo.MediumUrl;

        result = layoutString;
        result = result.Replace("{image}", whichImageUrl);
        result = result.Replace("{image_st}", ff_photo.SquareThumbnailUrl);
        result = result.Replace("{image_t}", ff_photo.ThumbnailUrl);
        result = result.Replace("{image_s}", ff_photo.SmallUrl);
        result = result.Replace("{image_m}", ff_photo.MediumUrl);
        result = result.Replace("{image_l}", ff_photo.LargeUrl);
        result = result.Replace("{image_o}", ff_photo.OriginalUrl);

        result = result.Replace("{title}", WebUtility.HtmlEncode(ff_photo.Photo.Title));

        if (ff_photo.PhotoInfo != null)
          result = result.Replace("{descript}", ff_photo.PhotoInfo.Description);
        else
          result = result.Replace("{descript}", "");

        // {username} is filled here, before the tags, rather than after {url} as in the instance
        // method. The placeholders do not overlap, so the output is the same.
        result = result.Replace("{username}", WebUtility.HtmlEncode(ff_photo.Photo.OwnerName));

        // Tag and set handling match the instance method: PhotoInfo data when present and
        // non-empty, otherwise CleanTags for tags and empty strings for sets.
        if (ff_photo.PhotoInfo != null)
        {
          if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Tag))
          {
            result = result.Replace("{tags}", ParserString(ff_photo.PhotoInfo.Tag, ";;;"));
            for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
              result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.PhotoInfo.Tag, ";;;", i));
          }
          else
          {
            result = result.Replace("{tags}", ParserString(ff_photo.Photo.CleanTags, " "));
            for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
              result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.Photo.CleanTags, " ", i));
          }
        }
        else
        {
          result = result.Replace("{tags}", ParserString(ff_photo.Photo.CleanTags, " "));
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{tag" + i.ToString() + "}", GetParserString(ff_photo.Photo.CleanTags, " ", i));
        }

        if (ff_photo.PhotoInfo != null)
        {
          if (!string.IsNullOrEmpty(ff_photo.PhotoInfo.Set))
          {
            result = result.Replace("{sets}", ParserString(ff_photo.PhotoInfo.Set, "[:::SetParameter:::]", "[:::Parameter:::]", 1));
            for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
              result = result.Replace("{set" + i.ToString() + "}", GetParserString(ff_photo.PhotoInfo.Set, "[:::SetParameter:::]", "[:::Parameter:::]", 1, i));
          }
          else
          {
            result = result.Replace("{sets}", string.Empty);
            for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
              result = result.Replace("{set" + i.ToString() + "}", string.Empty);
          }
        }
        else
        {
          result = result.Replace("{sets}", string.Empty);
          for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
            result = result.Replace("{set" + i.ToString() + "}", string.Empty);
        }

        result = result.Replace("{url}", ff_photo.Photo.WebUrl);


        // Date and coordinate rules match the instance method: zero ticks clears the date, and
        // either coordinate at zero clears all three location fields.
        if (ff_photo.Photo.DateTaken.Ticks != 0)
          result = result.Replace("{taken_date}", string.Format("{0} {1}", ff_photo.Photo.DateTaken.ToShortDateString(), ff_photo.Photo.DateTaken.ToShortTimeString()));
        else
          result = result.Replace("{taken_date}", "");

        if (ff_photo.Photo.DateUploaded.Ticks != 0)
          result = result.Replace("{post_date}", string.Format("{0} {1}", ff_photo.Photo.DateUploaded.ToShortDateString(), ff_photo.Photo.DateUploaded.ToShortTimeString()));
        else
          result = result.Replace("{post_date}", "");

        if ((ff_photo.Photo.Latitude != 0) && (ff_photo.Photo.Longitude != 0))
        {
          result = result.Replace("{accuracy}", ff_photo.Photo.Accuracy.ToString());
          result = result.Replace("{latitude}", ff_photo.Photo.Latitude.ToString());
          result = result.Replace("{longitude}", ff_photo.Photo.Longitude.ToString());
        }
        else
        {
          result = result.Replace("{accuracy}", "");
          result = result.Replace("{latitude}", "");
          result = result.Replace("{longitude}", "");
        }

        String[] exifList = { "Make", "Model", "Software", "Date and Time", "ISO Speed", "Focal Length", "Aperture", "Exposure Bias", "Exposure", "Altitude" };
        String[] tagList = { "{make}", "{model}", "{software}", "{date_time}", "{iso_speed}", "{focal_length}", "{aperture}", "{exposure_bias}", "{exposure}", "{altitude}" };

        // The parallel EXIF arrays map PhotoInfo properties to placeholders. Any exception blanks
        // every placeholder still left.
        try
        {
          if (ff_photo.PhotoInfo != null)
          {
            for (int i = 0; i < exifList.Length; i++)
            {
              if (exifList[i] == "Make")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Make);
              if (exifList[i] == "Model")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Model);
              if (exifList[i] == "Software")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Software);
              if (exifList[i] == "Date and Time")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.DateTime);
              if (exifList[i] == "ISO Speed")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.ISO_Speed);
              if (exifList[i] == "Focal Length")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Focal_Length);
              if (exifList[i] == "Aperture")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Aperture);
              if (exifList[i] == "Exposure Bias")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Exposure_Bias);
              if (exifList[i] == "Exposure")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Exposure);
              if (exifList[i] == "Altitude")
                result = result.Replace(tagList[i], ff_photo.PhotoInfo.Altitude);
            }
          }
          else
            for (int i = 0; i < exifList.Length; i++)
              result = result.Replace(tagList[i], "");
        }
        catch
        {
          for (int i = 0; i < exifList.Length; i++)
            result = result.Replace(tagList[i], "");
        }
        #endregion
      }
      else
      {
        #region local photo
        // Local photo: every image placeholder becomes the bare file name from FileInfo.Name. For
        // example, C:\pics\a.jpg gives a.jpg, whatever size was asked for.
        result = layoutString;
        result = result.Replace("{image}", new FileInfo(ff_photo.PhotoParameter.FileName).Name);
        foreach (string sized in new string[] { "{image_st}", "{image_t}", "{image_s}", "{image_m}", "{image_l}", "{image_o}" })
          result = result.Replace(sized, new FileInfo(ff_photo.PhotoParameter.FileName).Name);
        // Title and description come from PhotoParameter without HTML encoding. User name, URL,
        // post date, accuracy, tags and sets have no local source and are cleared.
        result = result.Replace("{title}", ff_photo.PhotoParameter.Title);
        result = result.Replace("{descript}", ff_photo.PhotoParameter.Descript);
        result = result.Replace("{username}", "");

        result = result.Replace("{tags}", "");
        result = result.Replace("{sets}", "");
        for (int i = 1; i <= FriendlyFlickrInsertFrm.SearchSummaryListCount; i++)
          result = result.Replace("{tag" + i.ToString() + "}", "").Replace("{set" + i.ToString() + "}", "");
        result = result.Replace("{url}", "");
        // On this branch the taken date always comes from ExifTime, and latitude and longitude are
        // always inserted. There is no zero check here, so a photo without location gets "0".
        result = result.Replace("{taken_date}", string.Format("{0} {1}", ff_photo.PhotoParameter.ExifTime.ToShortDateString(), ff_photo.PhotoParameter.ExifTime.ToShortTimeString()));
        result = result.Replace("{post_date}", "");

        result = result.Replace("{accuracy}", "");
        result = result.Replace("{latitude}", ff_photo.PhotoParameter.Latitude.ToString());
        result = result.Replace("{longitude}", ff_photo.PhotoParameter.Longitude.ToString());

        // These names are looked up through the Exif indexer, so they must match the keys that
        // indexer uses. They map by position onto the same placeholders as the Flickr branch.
        String[] exifList = { "Make", "Model", "Software", "Date/Time Original", "ISO Speed Ratings", "Focal Length", "F-Number", "Exposure Bias Value", "Exposure Time", "Altitude" };
        String[] tagList = { "{make}", "{model}", "{software}", "{date_time}", "{iso_speed}", "{focal_length}", "{aperture}", "{exposure_bias}", "{exposure}", "{altitude}" };

        try
        {
          // A name that returns null leaves its placeholder unchanged. When Exif itself is null,
          // this pass does nothing at all.
          if (ff_photo.PhotoParameter.Exif != null)
          {
            for (int i = 0; i < exifList.Length; i++)
            {
              string value = ff_photo.PhotoParameter.Exif[exifList[i]];
              if (value != null)
                result = result.Replace(tagList[i], value);
            }
          }
        }
        catch
        {
          for (int i = 0; i < exifList.Length; i++)
            result = result.Replace(tagList[i], "");
        }

        // Second pass: each EXIF entry Name becomes a {Name} placeholder, so a template can
        // reference any field by its own name. Exceptions are swallowed, including the one raised
        // when Exif is null, and the result built so far is kept.
        try
        {
          List<Exifdata> list = ff_photo.PhotoParameter.Exif.GetAllExifData();
          foreach (Exifdata ed in list)
            result = result.Replace("{"+ ed.Name +"}", ed.Value);
        }
        catch
        {
        }

        #endregion
      }

      return result;
    }
    /// <summary>
    /// Builds BBCode for one photo. checkBox5 wraps the image in a [url] link to the photo page,
    /// checkBox7 adds a "#index" line, and checkBox9 adds the title. For example, index 3, title
    /// Sunset and all three boxes checked give "#3 Sunset", a line break, then
    /// [url=page][img]image[/img][/url] followed by a blank line.
    /// </summary>
    private string GetBBCodeHtml(FFPhoto ff_photo, PhotoSizeType size, int index)
    {
      string result = "";

      string whichImageUrl = StaticParameter.ErrorPhotoUrl;
      if (size == PhotoSizeType.Square)
        whichImageUrl = ff_photo.SquareThumbnailUrl;
      else if (size == PhotoSizeType.Thumbnail)
        whichImageUrl = ff_photo.ThumbnailUrl;
      else if (size == PhotoSizeType.Small)
        whichImageUrl = ff_photo.SmallUrl;
      else if (size == PhotoSizeType.Medium)
        whichImageUrl = ff_photo.MediumUrl;
      else if (size == PhotoSizeType.Large)
        whichImageUrl = ff_photo.LargeUrl;
      else if (size == PhotoSizeType.Original)
        whichImageUrl = ff_photo.OriginalUrl;

      // Same medium fallback as the other generators, for unmatched sizes or sizes whose URL
      // equals ErrorPhotoUrl.
      if (whichImageUrl == StaticParameter.ErrorPhotoUrl)
        whichImageUrl = ff_photo.MediumUrl;

      if (checkBox5.Checked)
      {//include link to image
        // The index-and-title case is tested first. If it came after the index-only branch,
        // checking both boxes would drop the title. The title goes in without encoding.
        if (checkBox7.Checked && checkBox9.Checked)
          result = string.Format("#{0} {1}\r\n[url={2}][img]{3}[/img][/url]\r\n\r\n",
              index, ff_photo.Photo.Title, ff_photo.Photo.WebUrl, whichImageUrl);
        else if (checkBox7.Checked)
          result = string.Format("#{0}\r\n[url={1}][img]{2}[/img][/url]\r\n\r\n",
              index, ff_photo.Photo.WebUrl, whichImageUrl);
        else if (checkBox9.Checked)
          result = string.Format("{0}\r\n[url={1}][img]{2}[/img][/url]\r\n\r\n",
              ff_photo.Photo.Title, ff_photo.Photo.WebUrl, whichImageUrl);
        else
          result = string.Format("[url={0}][img]{1}[/img][/url]\r\n\r\n",
              ff_photo.Photo.WebUrl, whichImageUrl);
      }
      else
      {//not include link to image
        if (checkBox7.Checked && checkBox9.Checked)
          result = string.Format("#{0} {1}\r\n[img]{2}[/img]\r\n\r\n",
              index, ff_photo.Photo.Title, whichImageUrl);
        else if (checkBox7.Checked)
          result = string.Format("#{0}\r\n[img]{1}[/img]\r\n\r\n",
              index, whichImageUrl);
        else if (checkBox9.Checked)
          result = string.Format("{0}\r\n[img]{1}[/img]\r\n\r\n",
              ff_photo.Photo.Title, whichImageUrl);
        else
          result = string.Format("[img]{0}[/img]\r\n\r\n",
              whichImageUrl);
      }

      // Each block ends with two CRLFs, so several photos joined one after another are separated
      // by a blank line.
      return result;
    }
    /// <summary>
    /// Default output: an img tag inside an anchor to the photo page, which opens in a new window,
    /// all wrapped in a paragraph and ending in CRLF.
    /// </summary>
    private string GetDefaultHtml(FFPhoto ff_photo, PhotoSizeType size)
    {
      string result = "";

      string whichImageUrl = StaticParameter.ErrorPhotoUrl;
      if (size == PhotoSizeType.Square)
        whichImageUrl = ff_photo.SquareThumbnailUrl;
      else if (size == PhotoSizeType.Thumbnail)
        whichImageUrl = ff_photo.ThumbnailUrl;
      else if (size == PhotoSizeType.Small)
        whichImageUrl = ff_photo.SmallUrl;
      else if (size == PhotoSizeType.Medium)
        whichImageUrl = ff_photo.MediumUrl;
      else if (size == PhotoSizeType.Large)
        whichImageUrl = ff_photo.LargeUrl;
      else if (size == PhotoSizeType.Original)
        whichImageUrl = ff_photo.OriginalUrl;

      if (whichImageUrl == StaticParameter.ErrorPhotoUrl)
        whichImageUrl = ff_photo.MediumUrl;

      // The title is encoded once and used for both the alt and the anchor title. Encoding the
      // URLs and the title keeps quote characters from ending the single-quoted attributes.
      string encodedTitle = WebUtility.HtmlEncode(ff_photo.Photo.Title);
      result = string.Format("<img src='{0}' border='0' alt='{1}' />",
          WebUtility.HtmlEncode(whichImageUrl), encodedTitle);
      result = string.Format("<a title='{0}' href='{1}'  target='_blank'>{2}</a>",
          encodedTitle, WebUtility.HtmlEncode(ff_photo.Photo.WebUrl), result);
      result = string.Format("<p>{0}</p>\r\n", result);

      return result;
    }

    /// <summary>
    /// Chooses the generator from the mode checkboxes in fixed order: layout, then advanced
    /// template, then BBCode, then default. If two boxes were checked at once, the earlier one
    /// would win. The layout and BBCode index comes from numericUpDown6 or numericUpDown7.
    /// </summary>
    private string CreateHtml(BrowerPhotoFrm browerPhotoFrm, PhotoSizeType size)
    {
      try
      {
        // This overload calls the instance template method, which reads ff_photo.Photo without a
        // null check. The other overload goes through the static method, which also handles local
        // photos.
        if (checkBox2.Checked)
          return GetLayoutHtml(browerPhotoFrm.FFPhoto, size, Convert.ToInt32(numericUpDown6.Value));
        else if (checkBox3.Checked)
          return GetAdvanceLayoutHtml(browerPhotoFrm.FFPhoto, size);
        else if (checkBox4.Checked)
          return GetBBCodeHtml(browerPhotoFrm.FFPhoto, size, Convert.ToInt32(numericUpDown7.Value));
        else
          return GetDefaultHtml(browerPhotoFrm.FFPhoto, size);
      }
      catch (Exception ex)
      {
        // Any generator exception is shown to the user as an error message box. The caller then
        // gets an empty string, so that photo adds nothing to the output.
        MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return "";
      }
    }
    /// <summary>
    /// Same selection order, but the caller supplies the index, so a batch can number photos
    /// itself. The template text is passed explicitly to the static overload.
    /// </summary>
    private string CreateHtml(FFPhoto ff_photo, PhotoSizeType size, int index)
    {
      try
      {
        if (checkBox2.Checked)
          return GetLayoutHtml(ff_photo, size, index);
        else if (checkBox3.Checked)
          return GetAdvanceLayoutHtml(textBox4.Text, ff_photo, size);
        else if (checkBox4.Checked)
          return GetBBCodeHtml(ff_photo, size, index);
        else
          return GetDefaultHtml(ff_photo, size);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return "";
      }
    }
    
    /// <summary>
    /// Checking the layout box clears the other two mode boxes, which raises their CheckedChanged
    /// handlers if their state changes. It also enables every layout option control. Unchecking it
    /// only disables those controls, so all modes can be off, which gives the default output.
    /// </summary>
    private void checkBox2_CheckedChanged(object sender, EventArgs e)
    {
      if (checkBox2.Checked)
      {
        checkBox3.Checked = false;
        checkBox4.Checked = false;

        comboBox2.Enabled = true;
        numericUpDown1.Enabled = true;
        textBox2.Enabled = true;
        numericUpDown2.Enabled = true;
        numericUpDown3.Enabled = true;

        // Chained assignment sets the index spinner and the index, title and link checkboxes in
        // one statement.
        numericUpDown6.Enabled = checkBox6.Enabled = checkBox8.Enabled = checkBox1.Enabled = true;
        numericUpDown4.Enabled = true;
        numericUpDown5.Enabled = true;
        checkBox10.Enabled = true;
      }
      else
      {
        comboBox2.Enabled = false;
        numericUpDown1.Enabled = false;
        textBox2.Enabled = false;
        numericUpDown2.Enabled = false;
        numericUpDown3.Enabled = false;

        numericUpDown6.Enabled = checkBox6.Enabled = checkBox8.Enabled = checkBox1.Enabled = false;
        numericUpDown4.Enabled = false;
        numericUpDown5.Enabled = false;
        checkBox10.Enabled = false;
      }
    }
    /// <summary>
    /// Keeps the advanced template mode exclusive with layout and BBCode. The template text box is
    /// editable only while this mode is on.
    /// </summary>
    private void checkBox3_CheckedChanged(object sender, EventArgs e)
    {
      if (checkBox3.Checked)
      {
        checkBox2.Checked = false;
        checkBox4.Checked = false;

        textBox4.Enabled = true;
      }
      else
      {
        textBox4.Enabled = false;
      }
    }

    /// <summary>
    /// Opens the address in the shell's default handler, normally the browser.
    /// </summary>
    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start("http://www.flickr.com/");
    }
    private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start("http://photo-blog.example/");
    }

    private void pictureBox1_Click(object sender, EventArgs e)
    {
      System.Diagnostics.Process.Start("http://www.flickr.com/");
    }

    /// <summary>
    /// Shows the upload dialog modally, so the code after it runs only once the dialog closes.
    /// </summary>
    private void button6_Click(object sender, EventArgs e)
    {
      FriendlyFlickrUploadFrm ffu_frm = new FriendlyFlickrUploadFrm();
      ffu_frm.ShowDialog(this);

      // Reloads the photo set list after an upload only in the contacts-and-photoset view with the
      // first comboBox5 entry selected. That way sets created during the upload appear.
      if (radioButton7.Checked && (comboBox5.SelectedIndex == 0) && radioButton4.Checked)
        ChoosePhotoSet();
    }

    /// <summary>
    /// Drops the cached search data and clears every photo, contact and set list. A zero hash code
    /// removes the last search's marker, and buttons 4 and 5 stay disabled until a new result sets
    /// them.
    /// </summary>
    private void RestoreToDefault()
    {
      mySearchUserData = null;
      mySearchHashCode = 0;
      button4.Enabled = button5.Enabled = false;
      // Setting Maximum, Minimum and Value all to zero leaves the progress bar empty.
      toolStripProgressBar1.Maximum = 0;
      toolStripProgressBar1.Minimum = 0;
      toolStripProgressBar1.Value = 0;
      photoFlow1.Clear();
      photoList1.Clear();
      comboBox5.Items.Clear();
      myContactImage.Clear();
      comboBox1.Items.Clear();
      myPhotoSetImage.Clear();
    }

    /// <summary>
    /// Shutdown order: stop batch downloads, mark the form not ready, and clear search state and
    /// downloaded photos. Only then are the control values written to settings. RestoreToDefault
    /// clears only comboBox1 and comboBox5, so the controls read afterwards still hold the user's
    /// choices.
    /// </summary>
    private void FriendlyFlickrInsertFrm_FormClosing(object sender, FormClosingEventArgs e)
    {
      batchDownload1.Close();
      IsReady = false;
      RestoreToDefault();
      myDownloadPhotos.Clear();

      #region store setting
      // If none of these radio buttons is checked, SearchUploadedType keeps its earlier value. The
      // same applies to SearchType below.
      if (radioButton1.Checked)
        FriendlyFlickr.Settings.SearchUploadedType = SearchUploadedType.AnyUser;
      else if (radioButton2.Checked)
        FriendlyFlickr.Settings.SearchUploadedType = SearchUploadedType.Username;
      else if (radioButton7.Checked)
        FriendlyFlickr.Settings.SearchUploadedType = SearchUploadedType.Contacts;
      FriendlyFlickr.Settings.UploadedBy = textBox1.Text;
      if (radioButton3.Checked)
        FriendlyFlickr.Settings.SearchType = SearchType.Recent;
      else if (radioButton5.Checked)
        FriendlyFlickr.Settings.SearchType = SearchType.Tag;
      else if (radioButton4.Checked)
        FriendlyFlickr.Settings.SearchType = SearchType.Photoset;
      else if (radioButton6.Checked)
        FriendlyFlickr.Settings.SearchType = SearchType.Favorites;
      FriendlyFlickr.Settings.SearchTag = textBox3.Text;
      // Casting SelectedIndex to an enum needs the combo box items to be in the same order as the
      // enum values. The same holds for the sort and alignment combos.
      FriendlyFlickr.Settings.PhotoSizeType = (PhotoSizeType)comboBox3.SelectedIndex;
      // MaxSearchCount is saved only in non-summary mode. In summary mode the previously stored
      // count is left as it was.
      if (myIsSearchSummaryList)
        FriendlyFlickr.Settings.SearchSummaryList = true;
      else
      {
        FriendlyFlickr.Settings.SearchSummaryList = false;
        FriendlyFlickr.Settings.MaxSearchCount = Convert.ToInt32(comboBox4.SelectedItem);
      }
      FriendlyFlickr.Settings.SortType = (SortType)comboBox6.SelectedIndex;
      FriendlyFlickr.Settings.EnableLayout = checkBox2.Checked;
      FriendlyFlickr.Settings.Alignment = (Alignment)comboBox2.SelectedIndex;
      FriendlyFlickr.Settings.Border = (int)numericUpDown1.Value;
      FriendlyFlickr.Settings.CssClass = textBox2.Text;
      FriendlyFlickr.Settings.HorizontalSpacing = (int)numericUpDown2.Value;
      FriendlyFlickr.Settings.VerticalSpacing = (int)numericUpDown3.Value;
      FriendlyFlickr.Settings.Layout_IncludeLinkToImage = checkBox1.Checked;
      FriendlyFlickr.Settings.Layout_OpenLinkInNewWindow = checkBox10.Checked;
      FriendlyFlickr.Settings.Layout_IncludePhotoIndex = checkBox6.Checked;
      FriendlyFlickr.Settings.Layout_IncludePhotoTitle = checkBox8.Checked;
      FriendlyFlickr.Settings.Layout_IncludePhotoIndexNum = Convert.ToInt32(numericUpDown6.Value);
      FriendlyFlickr.Settings.VerticalWidth = (int)numericUpDown4.Value;
      FriendlyFlickr.Settings.VerticalHeight = (int)numericUpDown5.Value;
      FriendlyFlickr.Settings.EnableAdvanceLayout = checkBox3.Checked;
      FriendlyFlickr.Settings.AdvanceLayout = textBox4.Text;
      FriendlyFlickr.Settings.EnableBBCode = checkBox4.Checked;
      FriendlyFlickr.Settings.BBCode_IncludeLinkToImage = checkBox5.Checked;
      FriendlyFlickr.Settings.KmzCreatorHtmlOnFlickr = kmlFileCreator1.KmzCreatorHtmlOnFlickr;
      FriendlyFlickr.Settings.KmzCreatorHtmlOnHardDisk = kmlFileCreator1.KmzCreatorHtmlOnHardDisk;
      FriendlyFlickr.Settings.BBCode_IncludePhotoIndex = checkBox7.Checked;
      FriendlyFlickr.Settings.BBCode_IncludePhotoTitle = checkBox9.Checked;
      FriendlyFlickr.Settings.BBCode_IncludePhotoIndexNum = Convert.ToInt32(numericUpDown7.Value);
      #endregion
    }

    /// <summary>
    /// Photo sets belong to a user, so any change to the user name drops the loaded set list and
    /// its images.
    /// </summary>
    private void textBox1_TextChanged(object sender, EventArgs e)
    {
      comboBox1.Items.Clear();
      myPhotoSetImage.Clear();

      // In Username mode an empty name disables the search-type choices and the sort combo. A
      // non-empty name enables them, with the tag box following radioButton5 and sorting disabled
      // under photoset. Favorites is always disabled in this mode, and a selected photoset search
      // switches back to recent.
      if (radioButton2.Checked)
      {
        if (textBox1.Text == string.Empty)
        {
          radioButton3.Enabled = false;
          radioButton5.Enabled = false;
          textBox3.Enabled = false;
          radioButton4.Enabled = false;
          comboBox6.Enabled = false;
        }
        else
        {
          radioButton3.Enabled = true;
          radioButton5.Enabled = true;
          textBox3.Enabled = radioButton5.Checked;
          radioButton4.Enabled = true;
          if (radioButton4.Checked)
            comboBox6.Enabled = false;
          else
            comboBox6.Enabled = true;
        }
        radioButton6.Enabled = false;
        if (radioButton4.Checked)
          radioButton3.Checked = true;
      }

      // Runs after all enable states are updated, so CheckButton sees the final control state.
      CheckButton();
    }

    /// <summary>
    /// Opens whatever string is stored in linkLabel4.Tag. Any failure is swallowed without
    /// feedback, such as a null or non-string Tag, or no handler for the target.
    /// </summary>
    private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        System.Diagnostics.Process.Start((string)linkLabel4.Tag);
      }
      catch
      {
      }
    }
  }
}
