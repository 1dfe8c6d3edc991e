/*
 * Holds a progress position for image loading: a current index and a maximum index, both set once
 * by the constructor and then read-only.
 */
using System;


namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    public class ImageLoadingEventArgs : System.EventArgs
    {
        private int _currentIndex;
        private int _maxIndex;

        public int CurrentIndex { get { return _currentIndex; } }

        public int MaxIndex { get { return _maxIndex; } }

        public ImageLoadingEventArgs(int currentIndex, int maxIndex)
        {
            _currentIndex = currentIndex;
            _maxIndex = maxIndex;
        }
    }
}
