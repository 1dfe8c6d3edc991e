namespace Priridor.LiveWriter.Picasa.ImageHandler
{
	/// <summary>
	/// A sign-in to the photo service; Output holds what the connection last produced for the post.
	/// </summary>
	public interface IConnect
	{
		bool Connect(string user, string pwd);

		string Output { get; }
	}
}
