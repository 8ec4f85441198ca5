using System;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Bits.UIFService;


namespace Bits
{
    /// <summary>
    /// Wraps the service proxy. Each call makes up to Attempts (3) tries. An ApplicationException
    /// from GetPayload means the service replied, so it is rethrown at once without a retry. Any
    /// other exception is reported and the proxy is rebuilt before the next try. When all tries
    /// fail, the getters return null and UpdateJobStatus returns with nothing sent.
    /// </summary>
    public class UIF
    {
        private UIFService.UIF UIFClient;
        private string AuthKey = "AUTH_KEY_PLACEHOLDER";
        private string UnitID;
        private string ServiceUrl;
        private short Attempts = 3;

        #region Events...
        public event NotificationHandler Notification;
        protected void RaiseNotification(string message)
        {
            if (Notification != null)
            {
                Notification args = new Notification(message);
                Notification(this, args);
            }
        }
        #endregion Events


        /// <summary>
        /// Initializes a new instance of the UIF object.
        /// </summary>
        public UIF(string serviceUrl, string unitID)
        {
            this.ServiceUrl = serviceUrl;
            this.UnitID = unitID;
        }


        /// <summary>
        /// Called after instantiation. Performs additional object initialization.
        /// </summary>
        public void Start()
        {
            // Call before the other methods, because they use the proxy created here.
            CreateNewConnection();
        }

        /// <summary>
        /// Creates a new UIF proxy client.
        /// </summary>
        private void CreateNewConnection()
        {
            RaiseNotification("Creating UIF Client");

            // The previous proxy is disposed before being replaced, so only one exists at a time.
            if (this.UIFClient != null)
            {
                this.UIFClient.Dispose();
                this.UIFClient = null;
            }
            this.UIFClient = new UIFService.UIF();
            this.UIFClient.Url = this.ServiceUrl;
        }

        /// <summary>
        /// Gets the URL for the unit's configuration file.
        /// </summary>
        /// <returns>Unit Configuration URL</returns>
        public string GetUnitConfigurationUrl()
        {
            string configurationUrl = null;

            bool success = false;
            short attempt = 0;

            while (!success && attempt < Attempts)
            {
                try
                {
                    attempt += 1;
                    XmlNode responseNode = this.UIFClient.GetConfiguration(this.AuthKey, this.UnitID);
                    XmlNode payloadNode = this.GetPayload(responseNode);

                    configurationUrl = payloadNode.SelectSingleNode("ConfigurationUrl").InnerText;

                    success = true;
                }
                catch (ApplicationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    RaiseNotification(ex.Message);
                    CreateNewConnection();
                }
            }

            return configurationUrl;
        }


        /// <summary>
        /// Gets the URL for the unit edition's Bits and Pieces 2 configuration file.
        /// </summary>
        /// <returns>Bits and Pieces 2 Configuration URL</returns>
        public string GetBitsAndPiecesConfigurationUrl(string editionID)
        {
            string configurationUrl = null;

            bool success = false;
            short attempt = 0;

            while (!success && attempt < Attempts)
            {
                try
                {
                    attempt += 1;
                    XmlNode responseNode = this.UIFClient.GetBitsAndPieces2Configuration(this.AuthKey, this.UnitID, editionID);
                    XmlNode payloadNode = this.GetPayload(responseNode);

                    configurationUrl = payloadNode.SelectSingleNode("ConfigurationUrl").InnerText;

                    success = true;
                }
                catch (ApplicationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    RaiseNotification(ex.Message);
                    CreateNewConnection();
                }
            }

            return configurationUrl;
        }


        public void UpdateJobStatus(Job job)
        {

            bool success = false;
            short attempt = 0;

            while (!success && attempt < Attempts)
            {
                try
                {
                    attempt += 1;

                    // Job XML is wrapped in a Data element.
                    string payload = "<Data>" + CreateJobsPayload(job) + "</Data>";
                    XmlNode responseNode = this.UIFClient.Heartbeat(this.AuthKey, this.UnitID, 0, 0, payload);
                    // The reply is only checked: GetPayload throws unless the service answered OK.
                    this.GetPayload(responseNode);

                    success = true;
                }
                catch (ApplicationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    RaiseNotification(ex.Message);
                    CreateNewConnection();
                }
            }
        }


        /// <summary>
        /// Gets all the pending and processing software jobs for this unit.
        /// </summary>
        /// <returns>The unit's pending and processing jobs</returns>
        public XmlNode GetJobs()
        {
            XmlNode jobsNode = null;

            bool success = false;
            short attempt = 0;

            while (!success && attempt < Attempts)
            {
                try
                {
                    attempt += 1;
                    XmlNode responseNode = this.UIFClient.Jobs(this.AuthKey, this.UnitID, JobStatusSpecifier.PendingOrProcessing);
                    XmlNode payloadNode = this.GetPayload(responseNode);

                    // Null when the payload has no Jobs element.
                    jobsNode = payloadNode.SelectSingleNode("Jobs");

                    success = true;
                }
                catch (ApplicationException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    RaiseNotification(ex.Message);
                    CreateNewConnection();
                }
            }

            return jobsNode;
        }


        /// <summary>
        /// Gets the UIF response's methodPayload node.
        /// </summary>
        /// <param name="responseNode">The root response node from the UIF</param>
        /// <returns>The methodPayload node</returns>
        private XmlNode GetPayload(XmlNode responseNode)
        {
            // Checked in this order: a response exists, then methodResult, then methodPayload,
            // then a result text starting with "OK". An error message joins the result text and
            // the payload text.
            if (responseNode == null)
            {
                throw new ApplicationException("No Response");
            }

            XmlNode resultNode = responseNode.SelectSingleNode("/methodResult");
            if (resultNode == null)
            {
                throw new ApplicationException("No Result");
            }

            XmlNode payloadNode = responseNode.SelectSingleNode("/methodPayload");
            if (payloadNode == null)
            {
                throw new ApplicationException("No Payload");
            }

            if (!resultNode.InnerText.StartsWith("OK"))
            {
                throw new ApplicationException(resultNode.InnerText + " - " + payloadNode.InnerText);
            }

            return payloadNode;
        }

        private string CreateJobsPayload(Job job)
        {
            // Writes a single Jobs/Job element with no XML declaration, since WriteStartDocument
            // is not called.
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.WriteStartElement("Jobs");
            xw.WriteStartElement("Job");
            xw.WriteElementString("JobID", job.JobID.ToString());
            // State is sent as the enum's integer value.
            xw.WriteElementString("State", ((int)job.State).ToString());
            xw.WriteElementString("StatusCode", job.StatusCode.ToString());
            // XmlTextWriter escapes markup characters in the status text.
            xw.WriteElementString("StatusInfo", job.StatusText);
            xw.WriteEndElement();
            xw.WriteEndElement();

            return sw.ToString();
        }
    }
}
