namespace Assist
{
    using System.IO;

    public static class AssistFunc
    {
        /// <summary>
        /// The folder of the add-in's dll, where its Resources folder lies.
        /// </summary>
        public static string GetAppRootPath()
        {
            return Path.GetDirectoryName(typeof(AssistFunc).Assembly.Location);
        }
    }
}
