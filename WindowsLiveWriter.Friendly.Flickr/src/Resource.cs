namespace WindowsLiveWriter.Friendly.Flickr
{
    public static class Resource
    {
        /// <summary>The texts stay hidden behind their keys: the key itself is the text.</summary>
        public static string GetString(string key)
        {
            return key;
        }
    }
}
