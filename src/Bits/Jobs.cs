/*
 * Builds a list of Job objects from the Job child elements of an XML node, silently skipping any
 * entry that cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Bits
{
    public class Jobs
    {
        public List<Job> JobItems;

        public void LoadFromXmlNode(XmlNode jobsNode)
        {
            // A new list is made on each call, so reloading discards earlier jobs, and the list is
            // empty rather than null when no jobs are found.
            JobItems = new List<Job>();

            // The relative path "Job" matches only direct children named Job.
            XmlNodeList nodes = jobsNode.SelectNodes("Job");
            if (nodes != null)
            {
                foreach (XmlNode jobNode in nodes)
                {
                    try
                    {
                        int jobID;

                        // A JobID that is not an integer skips the entry quietly; a missing JobID,
                        // State, StatusCode or Action element throws, and the catch below skips
                        // the entry too.
                        if ((int.TryParse(jobNode.SelectSingleNode("JobID").InnerText, out jobID)) == true)
                        {
                            // NB: Any missing values cause an exception to be thrown

                            int state = int.Parse(jobNode.SelectSingleNode("State").InnerText);
                            int statusCode = int.Parse(jobNode.SelectSingleNode("StatusCode").InnerText);
                            string action = jobNode.SelectSingleNode("Action").InnerText;
                            string script = null;

                            // Data is the only optional element; when it is absent the job's
                            // Script stays null.
                            XmlNode dataNode = jobNode.SelectSingleNode("Data");
                            if (dataNode != null)
                            {
                                script = dataNode.InnerText;
                            }

                            Job job = new Job(jobID, (Job.StateSpecifier)state, statusCode, action, script);

                            JobItems.Add(job);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
