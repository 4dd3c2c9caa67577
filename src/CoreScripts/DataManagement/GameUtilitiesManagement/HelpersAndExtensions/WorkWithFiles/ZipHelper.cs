/*
 * Extracts a zip entry into a stream, always using the fixed password that Pass returns.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles
{
    using System.IO;
    using Ionic.Zip;

    public class ZipHelper
    {
        public static string Pass => "ZIP_PASSWORD_PLACEHOLDER";

        public static void Extract(ZipEntry zipEntry, Stream stream)
        {
            zipEntry.ExtractWithPassword(stream, Pass);
        }
    }
}
