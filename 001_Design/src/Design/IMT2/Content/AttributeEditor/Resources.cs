namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor
{
	/// <summary>
	/// The texts of the attribute editor, kept in the program's resources (Properties/Resources.resx).
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Must match the resx key letter for letter; a missing key makes GetString return null.
		/// </summary>
		internal static string CONTENT_ASSSIGNERTITLEMSG1
		{
			get { return Zallavio.SearchEngine.Web.Properties.Resources.ResourceManager.GetString("CONTENT_ASSSIGNERTITLEMSG1"); }
		}
	}
}
