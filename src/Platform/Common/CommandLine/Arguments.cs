using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Platform.Common.CommandLine
{
    /// <summary>
    /// Parses switches of the form -name, --name, /name, name=value or name:value. Each name keeps
    /// only its first value, and a name with no value is stored as "true". A word after a switch
    /// that does not start with "-" or "/" is that switch's value, even with "=" or ":" in it.
    /// </summary>
    public class Arguments
    {
        // Variables
        private StringDictionary Parameters;

        // Constructor
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips at most one leading and one trailing quote, so "'abc'" becomes abc.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;
            foreach (string Txt in Args)
            {
                // Look for new parameters (-,/ or --)
                string[] Parts = Spliter.Split(Txt, 3);
                if (Parameter != null && !Txt.StartsWith("-") && !Txt.StartsWith("/")) Parts = new string[] { Txt };
                // A leading separator yields an empty first part, so Parts[1] is the name; a bare
                // word with no separator gives a single part.
                switch (Parts.Length)
                {

                    // Found a value (for the last parameter 
                    // found (space separator)
                    case 1:
                        if (Parameter != null)
                        {
                            // Duplicates are ignored; the first occurrence wins.
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] = Remover.Replace(Parts[0], "$1");
                                Parameters.Add(Parameter, Parts[0]);
                            }
                            // A value is consumed by only one pending name; a second bare word is
                            // skipped.
                            Parameter = null;
                        }
                        // else Error: no parameter waiting for a value (skipped)
                        break;

                    // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }
                        // The name waits for a possible value in the next argument.
                        Parameter = Parts[1];
                        break;
                    // Parameter with value (using := or /:=)
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }
                        // An inline value closes the switch at once, so the next bare word is not
                        // attached to it.
                        Parameter = Parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }
                        Parameter = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (Parameter != null)
            {
                // A trailing switch with no value counts as a flag.
                if (!Parameters.ContainsKey(Parameter))
                    Parameters.Add(Parameter, "true");
            }
        }

        // Retrieve a parameter value if it exists 
        public string this[string Param]
        {
            // StringDictionary lowercases keys and returns null for a missing key, so lookups
            // ignore case.
            get
            {
                return (Parameters[Param]);
            }
        }
    }
}
