namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
	/// <summary>
	/// Raised by the sources list when a source (or the all-sources item) is selected.
	/// </summary>
	public delegate void SourceSelectEventHandler(object sender, SourceSelectEventArgs e);
}
