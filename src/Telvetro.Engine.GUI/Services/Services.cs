namespace Telvetro.Engine.Services
{
    /// <summary>
    /// Font names are appended directly to FontPath, so the trailing slash must stay.
    /// </summary>
    public class Services
    {
        /// <summary>
        /// content folder of the fonts
        /// </summary>
        public static string FontPath = "Fonts/";
    }
}
