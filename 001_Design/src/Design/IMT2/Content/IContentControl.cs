namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    /// <summary>
    /// A page of the Index Manager Tool that a menu item shows.
    /// </summary>
    public interface IContentControl
    {
        void SetModel(IndexModel model);

        void Activate();

        void Deactivate(ref bool cancel);
    }
}
