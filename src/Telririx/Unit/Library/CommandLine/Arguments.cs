using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace Telririx.Unit.Library.CommandLine
{
    public class Arguments
    {
        readonly StringDictionary Parameters;

        /// <summary>
        /// Each token is split at a leading "-", "--" or "/" and at the first later "=" or ":",
        /// into at most three parts. For example, "-port=COM3" gives ["", "port", "COM3"],
        /// "--verbose" gives ["", "verbose"] and "value" gives ["value"]. For "/path:C:\x", the
        /// limit of three keeps "C:\x" whole.
        /// </summary>
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            var Spliter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional quote of either kind from each end, independently.
            var Remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string Parameter = null;

            foreach (var Txt in Args)
            {
                // A value after a waiting parameter stays whole, even with "=" or ":" in it.
                var Parts = Spliter.Split(Txt, 3);
                if (Parameter != null && !Txt.StartsWith("-") && !Txt.StartsWith("/")) Parts = new[] { Txt };
                switch (Parts.Length)
                {
                        // Found a value (for the last parameter found (space separator))
                    case 1:
                        if (Parameter != null)
                        {
                            // The first occurrence of a parameter wins, and later duplicates are
                            // dropped. StringDictionary keys are case-insensitive.
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");
                                Parameters.Add(Parameter, Parts[0]);
                            }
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
                        Parameter = Parts[1];
                        break;

                        // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }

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
                if (!Parameters.ContainsKey(Parameter))
                    Parameters.Add(Parameter, "true");
            }
        }

        /// <summary>
        /// Returns null for a parameter that was never given. Flags given without a value read as
        /// "true".
        /// </summary>
        public string this[string Param]
        {
            get
            {
                return (Parameters[Param]);
            }
        }
    }
}
