/*
 * Static helpers: a native DiskId entry point returning a string, a one-time copy of an embedded
 * resource to disk, and a probe of a URL for its content length and last-modified time, in local
 * or UTC form.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web.Mail;
using System.Runtime.InteropServices;
using System.Net;

namespace Bits
{
    public class Library
    {
        [DllImport("Telririx.Unit.Tid.dll", EntryPoint = "_DiskId")]
        public static extern string DiskId();

        public static void ExtractResourceToFile(string resourceName, string filename)
        {
            // An existing file is left untouched, even if its contents differ from the resource.
            if (!System.IO.File.Exists(filename))
            {
                using (System.IO.Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                {
                    // The buffer is sized to the whole resource, so the copy is one read followed
                    // by one write.
                    byte[] b = new byte[s.Length];
                    s.Read(b, 0, b.Length);
                    fs.Write(b, 0, b.Length);
                }
            }
        }

        public static long GetRemoteFileDetails(string requestUri, out DateTime datetime)
        {
            // These defaults are what the caller gets when any step throws: length -1 and
            // DateTime.MinValue.
            long contentLength = -1;
            DateTime lastModified = DateTime.MinValue;

            try
            {
                HttpWebRequest request;
                HttpWebResponse response;

                request = (HttpWebRequest)HttpWebRequest.Create(requestUri);
                // A full GET is sent, not HEAD; only the headers are used before the response is
                // closed.
                request.Method = WebRequestMethods.Http.Get;

                response = (HttpWebResponse)request.GetResponse();
                // ContentLength is also -1 when the server sends no Content-Length header, so -1
                // alone does not show that the request failed.
                contentLength = response.ContentLength;
                lastModified = response.LastModified;
                response.Close();
            }
            catch
            {
            }

            datetime = lastModified;

            return contentLength;
        }

        public static long GetRemoteFileDetailsUTC(string requestUri, out DateTime datetime)
        {
            long contentLength = -1;
            DateTime lastModified = DateTime.MinValue;

            try
            {
                HttpWebRequest request;
                HttpWebResponse response;

                request = (HttpWebRequest)HttpWebRequest.Create(requestUri);
                request.Method = WebRequestMethods.Http.Get;

                response = (HttpWebResponse)request.GetResponse();
                contentLength = response.ContentLength;
                // The UTC conversion is the only difference from GetRemoteFileDetails; on failure
                // the MinValue default is returned unconverted.
                lastModified = response.LastModified.ToUniversalTime();
                response.Close();
            }
            catch
            {
            }

            datetime = lastModified;

            return contentLength;
        }
    }
}
