namespace Zallavio.SearchEngine.Web.Design.IMT2.Commands.EditSource
{
	/// <summary>
	/// The option that edits the selected source (link text 47140).
	/// </summary>
	internal static class EditSourceCommand
	{
		/// <summary>
		/// The text is read through ResourceCipher on every access, not cached.
		/// </summary>
		internal static string Text { get { return ResourceDecoding.ResourceCipher.GetString(47140); } }
	}
}

namespace Zallavio.SearchEngine.Web.Design.IMT2.Commands.RefreshSourceContent
{
	/// <summary>
	/// The option that imports the selected source again (link text 47070).
	/// </summary>
	internal static class RefreshSourceContentCommand
	{
		/// <summary>
		/// Looked up on every access, like the other option texts.
		/// </summary>
		internal static string Text { get { return ResourceDecoding.ResourceCipher.GetString(47070); } }
	}
}

namespace Zallavio.SearchEngine.Web.Design.IMT2.Commands.DeleteSource
{
	/// <summary>
	/// The option that deletes the selected source with its documents (link text 47108).
	/// </summary>
	internal static class DeleteSourceCommand
	{
		/// <summary>
		/// Looked up on every access, like the other option texts.
		/// </summary>
		internal static string Text { get { return ResourceDecoding.ResourceCipher.GetString(47108); } }
	}
}
