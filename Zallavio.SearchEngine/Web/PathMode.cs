namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// How a <see cref="FlexiFilePath"/> resolves "~": Windows paths are taken as they are,
    /// Core paths against the hosting environment's web root, Web paths against the site of a page.
    /// </summary>
    public enum PathMode
    {
        Windows,
        Core,
        Web
    }
}
