namespace Zallavio.SearchEngine
{
    public enum LicenseType
    {
        Lite,
        Basic,
        Professional,
        Evaluation,
        EvaluationExpired
    }

    /// <summary>
    /// The licence level installed with the product. No licence is installed with this
    /// build and none can be made for it, so the level is an expired evaluation.
    /// </summary>
    public class LicenseLevel
    {
        public LicenseType Level
        {
            get { return LicenseType.EvaluationExpired; }
        }
    }
}
