/*
 * Holds Picasa account data: a user ID, its URL, an auth token and an album list. Albums starts as
 * an empty list and the strings start null, and every setter accepts null.
 */
using System.Collections;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	public class PicasaSettings
	{
		private string _userIDUrl = null;
		private string _authToken = null;
		private string _userID = null;
		private ArrayList _albums = new ArrayList(0);
		
		public PicasaSettings()
		{ }

		public string UserIDUrl
		{
			get { return _userIDUrl; }
			set { _userIDUrl = value;}
		}

		public string UserID
		{
			get { return _userID; }
			set { _userID = value;}
		}
		
		public string AuthToken
		{
			get {return _authToken;}
			set { _authToken = value;}
		}

		public ArrayList Albums
		{
			get { return _albums; }
			set { _albums = value; }
		}
	}
}
