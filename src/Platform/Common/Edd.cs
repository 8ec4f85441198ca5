using System;
using System.IO;
using System.Text;

namespace Platform.Common
{
    /// <summary>
    /// An edition config (.edd): one tab-separated "Name value" line per property, in the
    /// catalog's style. Lines that name no property are ignored.
    /// </summary>
    public class Edd
    {
        public string RemoteRoot { get; set; }
        public string RemoteRepositoryRoot { get; set; }
        public string LocalRepositoryRoot { get; set; }
        public string RemoteEditionCatalog { get; set; }
        public string RemoteEditionConfig { get; set; }

        public void LoadFromFile(string fileName)
        {
            foreach (string sLine in File.ReadAllLines(fileName, Encoding.Default))
            {
                // Only the first two fields count. A value containing a tab is cut at the tab, and
                // any further fields are dropped.
                string[] tokens = sLine.Split('\t');
                // Blank lines and lines with no tab, such as a "# edition" header, are skipped.
                if (tokens.Length < 2)
                    continue;
                // Names match case-sensitively. A repeated name keeps its last value, and a
                // property with no line stays null.
                switch (tokens[0])
                {
                    case "RemoteRoot": RemoteRoot = tokens[1]; break;
                    case "RemoteRepositoryRoot": RemoteRepositoryRoot = tokens[1]; break;
                    case "LocalRepositoryRoot": LocalRepositoryRoot = tokens[1]; break;
                    case "RemoteEditionCatalog": RemoteEditionCatalog = tokens[1]; break;
                    case "RemoteEditionConfig": RemoteEditionConfig = tokens[1]; break;
                }
            }
        }
    }
}
