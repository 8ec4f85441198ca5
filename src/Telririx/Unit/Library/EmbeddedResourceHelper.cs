/*
 * Copies an embedded resource of this assembly to a file on disk, once.
 */
using System.IO;
using System.Reflection;

namespace Telririx.Unit.Library
{
    public class EmbeddedResourceHelper
    {

        public static void ExtractResourceToFile(string resourceName, string filename)
        {
            // An existing file is left untouched, so later calls never overwrite it.
            if (!File.Exists(filename))
                using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                using (FileStream fs = new FileStream(filename, FileMode.Create))
                {
                    // Buffers the whole resource in one array sized from the stream length.
                    byte[] b = new byte[s.Length];
                    s.Read(b, 0, b.Length);
                    fs.Write(b, 0, b.Length);
                }
        }
    }
}
