/*
 * Event data carrying an item list, readable only inside the assembly; the parameterless
 * constructor leaves that list null.
 */
using System;
using System.Collections;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	/// <summary>
	/// Summary description for AlbumEventArgs.
	/// </summary>
	public class AlbumEventArgs : EventArgs
	{
		internal ArrayList Items
		{
			get{ return _items; }
		}

		private ArrayList _items = null;

		public AlbumEventArgs()
		{
			
		}

		public AlbumEventArgs(ArrayList items)
		{
			_items = items;
		}
	}
}
