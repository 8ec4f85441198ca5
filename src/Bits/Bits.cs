/*
 * Downloads a remote file to a local path, either by running curl as a child process or over HTTP
 * in ranged segments that are appended to the local file. DownloadFile drives the segmented path.
 * It normalizes the URL and asks RemoteSize for the content length, trying up to three times. It
 * then keeps or deletes the local file and loops over ThrottledDownloadPartial until the local
 * length reaches the remote length, retries run out, or Global.Closing is set. The partial methods
 * take the next range's start from the local file length and share segmentSize, gotSome, SoFar,
 * Bps and the timing counters with the driver through instance fields, so two downloads running at
 * once on one instance would overwrite each other's state. Progress and messages leave only
 * through the DownloadProgress and Notification events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Web;

namespace Bits
{
    public class Downloader
    {
        public event NotificationHandler Notification;
        /// <summary>
        /// With no subscriber attached, the message is dropped and no Notification object is built.
        /// </summary>
        protected void RaiseNotification(string message)
        {
            if (Notification != null)
            {
                Notification n = new Notification(message);
                Notification(this, n);
            }
        }
        /// <summary>
        /// Raised once after the size lookup and then after every buffer written, so handlers run
        /// on the downloading thread at a high rate.
        /// </summary>
        public event DownloaderProgressHandler DownloadProgress;
        public string FileName { get; protected set; }
        /// <summary>
        /// Local file length after the last write, including bytes already on disk from an earlier
        /// resumed run; DownloadFile resets it to 0.
        /// </summary>
        public long SoFar { get; set; }
        /// <summary>
        /// Bytes read during the current DownloadFile call across all segments, excluding anything
        /// already on disk; with StartTick it gives the average rate used for Bps and throttling.
        /// </summary>
        long BytesDownloaded;
        long StartTick;
        /// <summary>
        /// Cleared by DownloadFile before each segment and set by the partial methods when any byte
        /// arrives; it separates a segment that failed with nothing read from one that failed part
        /// way.
        /// </summary>
        bool gotSome;
        /// <summary>
        /// Content length from RemoteSize, or -1 when every lookup failed.
        /// </summary>
        public long remoteSize;

        long MaxBps = 1024 * 1024;
        long Bps = 0;
        int defaultSegmentSize = 10000;
        /// <summary>
        /// Bytes requested per range: 10000 at first, 100 after a failed segment, then growing by
        /// 50 per successful segment back up to 10000.
        /// </summary>
        int segmentSize;

        /// <summary>
        /// The limit ThrottledDownloadPartial sleeps to stay under, in bytes per second; it
        /// replaces the 1 MiB default.
        /// </summary>
        public Downloader(long maxBps)
        {
            MaxBps = maxBps;
        }
        public long TotalSize { get { return remoteSize; } }

        protected void RaiseDownloadProgress()
        {
            if (DownloadProgress != null)
            {
                // The event gets a snapshot of the current values; Bps is the last average
                // computed while throttling.
                DownloaderProgress dp = new DownloaderProgress(FileName, TotalSize, SoFar, Bps);
                DownloadProgress(this, dp);
            }
        }
        protected void RaiseMessage(string message)
        {
            RaiseNotification(message);
        }

        /// <summary>
        /// Runs curl from System32 with the local folder as working directory: -L follows
        /// redirects, -C - resumes from the length of any existing output file, -o names that file.
        /// It returns 1 when curl exits with 0 and -1 when Start reports false; a nonzero exit code
        /// becomes an exception.
        /// </summary>
        public int FastDownload(string remoteFilePathName, string localFilePathName)
	    {
            int returnCode = -1;
            // Only spaces and double quotes are encoded; an unencoded quote would close the quoted
            // URL argument early.
            string encodedRemotePathName = remoteFilePathName.Replace(" ", "%20").Replace("\"", "%22");
            string folder = Path.GetDirectoryName(localFilePathName);  
            string fileName = Path.GetFileName(localFilePathName);
            try
            {
                using (var downloadProcess = new System.Diagnostics.Process())
                {
                    downloadProcess.StartInfo.FileName = @"C:\Windows\System32\curl.exe";
                    string arguments = "-L -C - -o \"" + fileName + "\" \"" + encodedRemotePathName + "\"";
                    downloadProcess.StartInfo.CreateNoWindow = true;
                    downloadProcess.StartInfo.Arguments = arguments;
                    downloadProcess.StartInfo.WorkingDirectory = folder;
                    downloadProcess.StartInfo.RedirectStandardOutput = true;
                    downloadProcess.StartInfo.UseShellExecute = false;
                    downloadProcess.EnableRaisingEvents = true;
                    downloadProcess.OutputDataReceived += (sender, dataReceivedEventArgs) => Console.WriteLine("Data: " + dataReceivedEventArgs.Data);
                    Trace.WriteLine("downloadProcess.StartInfo.Arguments: " + downloadProcess.StartInfo.Arguments);
                    Trace.WriteLine("downloadProcess.WorkingDirectory: " + downloadProcess.StartInfo.WorkingDirectory);
                    var processStarted = downloadProcess.Start();
                    if (!processStarted)
                    {
                        Trace.WriteLine("downloadProcess.Start failed");
                        return -1;
                    }
                   // Asynchronous reading can only begin after Start; each stdout line then
                   // arrives through the handler above.
                   downloadProcess.BeginOutputReadLine();

                    downloadProcess.WaitForExit();
                    downloadProcess.CancelOutputRead();
                    Console.WriteLine($"process return code: {downloadProcess.ExitCode}");
                    if (downloadProcess.ExitCode != 0)
                    {
                        // This is caught below, logged and rethrown, so the caller sees the
                        // exception rather than a return value.
                        throw new Exception(String.Format("Exception downloading file. Error code: {0}", downloadProcess.ExitCode));
                    }
                    returnCode = 1;
                }
                    
            }
            catch (Exception)
            {
                Console.WriteLine("Exception");
                throw;
            }
            return returnCode;
	    }

        // returns 1 for complete, 0 for not, -1 for not allowed to download.
        // if not complete, caller can call again.
        public int DownloadFile(string remoteFilename, string localFilename, bool resumeDownload)
        {
            int returnCode = -1;
            int count = 0;

            // fix url
            string url = remoteFilename.Replace('\\', '/');
            int i = url.LastIndexOf("/");
            if( i > 0)
            {
                url = url.Substring(0,i) + "/" + Uri.EscapeDataString(url.Substring(i + 1));
            }
            // Any place the literal text still appears, such as an earlier path segment, gets its
            // UrlEncode form, in which the plus is percent-encoded.
            url = url.Replace("darwin-x64+arm64", HttpUtility.UrlEncode("darwin-x64+arm64"));

            Bps = 0;
            BytesDownloaded = 0;
            // The rate baseline starts here, so time spent in the size lookups and in retry waits
            // counts toward the average.
            StartTick = Environment.TickCount;
            FileName = localFilename;
            SoFar = 0;

            count = 0;
            // Up to three immediate lookups; any length of 0 or more, including 0, ends the loop.
            // The count carries into the segment loop below, so a lookup that succeeded only on
            // its third try leaves it at 2.
            while (count < 3)
            {
                remoteSize = RemoteSize(url);
                if (remoteSize >= 0)
                    break;
                count++;
            }

            // Raised before the failure check, so subscribers also see a TotalSize of -1.
            RaiseDownloadProgress();

            if (remoteSize < 0)
            {
                return -1;
            }

            FileInfo F = new FileInfo(localFilename);
            // A fresh download, or a local file longer than the remote one, removes any existing
            // file, clearing read-only first so Delete does not throw. With resume, the bytes
            // already on disk decide where the next range starts.
            if ((F.Exists == true) && ((resumeDownload == false) || (F.Length > remoteSize)))
            {
                if (F.IsReadOnly) F.IsReadOnly = false;
                F.Delete();
            }
        

            segmentSize = defaultSegmentSize;
            bool DownloadComplete = false;
            // Fixed at true, so every segment in this loop goes through ThrottledDownloadPartial.
            bool bThrottleDownloads = true;

            while (DownloadComplete == false)
            {
                gotSome = false;
                if (bThrottleDownloads)
                {
                    returnCode = ThrottledDownloadPartial(url, localFilename,remoteSize);
                }
                else
                {
                    returnCode = DownloadPartial(url, localFilename, remoteSize);
                }
                
                // Closing is checked after each segment; returning -1 leaves the partial file on
                // disk, where a later call with resume can continue from it.
                if (Global.Closing)
                {
                    DownloadComplete = true;
                    returnCode = -1;
                    break;
                }

                if (returnCode == 0)
                {
                    // Only a failure with nothing read counts. Starting from 0, the first two such
                    // failures retry at once, the third waits two minutes, and the fourth gives up
                    // with -1; a failure that still wrote bytes resets the count. With remoteSize
                    // 0 a failure never counts.
                    if (remoteSize > 0 && gotSome == false)
                    {
                        count++;
                        if (count >= 4)
                        {
                            returnCode = -1;
                            DownloadComplete = true;
                        }
                        else if (count >= 3)
                        {
                            RaiseMessage("Waiting 2 minutes before retrying");
                            Thread.Sleep(2 * 60 * 1000);
                        }
                    }
                    else
                    {
                        count = 0;
                    }
                    // After any failure, the next request asks for only 100 bytes.
                    segmentSize = 100;
                }
                else if (returnCode > 0)
                {
                    count = 0;
                    // Growth is linear: from 100 it takes 198 successful segments to climb back to
                    // 10000.
                    segmentSize += 50;
                    if (segmentSize > defaultSegmentSize)
                        segmentSize = defaultSegmentSize;

                    // A positive result is the local file size, so the loop ends once it reaches
                    // the remote size. The value 1 with nothing read means nothing was left to
                    // fetch, which completes too.
                    if (returnCode >= remoteSize || (returnCode == 1 && gotSome == false))
                    {
                        returnCode = 1;
                        DownloadComplete = true;
                    }

                    
                }
            }
            // The loop only exits with returnCode set to 1 or -1.
            return returnCode;
        }

        // returns 0 on failure, otherwise the local file size (1 if nothing was left to fetch).
        public int DownloadPartial(string Url, string LocalFilename, long remoteSize)
        {
            int returnCode = -1;

            Stream s = null;
            FileStream fs = null;
            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            try
            {
                FileInfo F = new FileInfo(LocalFilename);
                int ExistingFileSize = 0;
                if (F.Exists == true) ExistingFileSize = (int)F.Length;
                req = (HttpWebRequest)HttpWebRequest.Create(Url);
                req.Proxy = null;
                req.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                req.Credentials = CredentialCache.DefaultCredentials;
                req.KeepAlive = false;

                // Remaining bytes capped at segmentSize: with a 25000-byte remote file, 20000
                // bytes local and a segment of 10000, amount is 5000 and the inclusive range is
                // 20000–24999. When amount is 0, no Range header is sent and the body is not read.
                int amount = (int)remoteSize - ExistingFileSize;
                amount = Math.Min(amount, segmentSize);
                if (amount > 0)
                {
                    req.AddRange(ExistingFileSize, ExistingFileSize + amount - 1);
                }

                req.Timeout = 20000;             

                resp = (HttpWebResponse)req.GetResponse();

                // A negative remote size is rejected only after the request has been sent and
                // answered.
                if (remoteSize < 0) throw new Exception("File not found");
                s = resp.GetResponseStream();
                // Each Read waits at most 5 seconds; a timeout throws into the inner catch, which
                // returns 0 while keeping what was already written.
                s.ReadTimeout = 5000;

                // Append mode writes each piece after the existing bytes, so pieces must arrive in
                // order and start at the current local length. A server that ignores the range
                // answers with the whole body, which then replaces the file.
                if (amount > 0 && resp.StatusCode != HttpStatusCode.PartialContent) ExistingFileSize = 0;
                // When nothing is on disk, Create makes or truncates the file; with remoteSize 0
                // this leaves an empty file and returns 1.
                fs = new FileStream(LocalFilename, ExistingFileSize == 0 ? FileMode.Create : FileMode.Append, FileAccess.Write);
                if (amount == 0) returnCode = 1;
                else
                {
                    byte[] read = new byte[1024];	// Buffer
                    int count = 0;

                    try
                    {
                        while ((count = s.Read(read, 0, read.Length)) > 0)
                        {
                            gotSome = true;
                            ExistingFileSize += count;

                            fs.Write(read, 0, count);

                            SoFar = ExistingFileSize;

                            RaiseDownloadProgress();

                            if (Global.Closing)
                            {
                                throw new Exception("Download Aborted");
                            }
                        }
                        // The result is the new local length, not the bytes read in this call, so
                        // DownloadFile can compare it directly with remoteSize.
                        returnCode = ExistingFileSize;
                    }
                    catch (Exception exx)
                    {
                        // Bytes written before the failure stay in the file once the finally block
                        // flushes it, and the next call's range starts after them.
                        RaiseMessage("Exception - DownloadFile.Part - " + exx.Message);
                        returnCode = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseMessage("Exception - DownloadFile.Part - " + ex.Message);
                returnCode = 0;
            }
            finally
            {
                // Stream, file and response are closed in that order whether the segment succeeded
                // or failed.
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                    fs = null;
                }
                if (resp != null)
                {
                    resp.Close();
                    resp = null;
                }
                if (returnCode <= 0)
                {
                    req = null;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Fetches the next segment-sized range after the local file's current end and appends it;
        /// a whole body, from a server that ignores the range, replaces the file. Returns 0 on any
        /// failure, otherwise the new local file size, or 1 if nothing was left to fetch.
        /// </summary>
        public int ThrottledDownloadPartial(string Url, string LocalFilename, long remoteSize)
        {
            
            int returnCode = -1;

            Stream s = null;
            FileStream fs = null;
            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            try
            {

                FileInfo F = new FileInfo(LocalFilename);
                int ExistingFileSize = 0;
                if (F.Exists == true) ExistingFileSize = (int)F.Length;
                req = (HttpWebRequest)HttpWebRequest.Create(Url);
                req.Proxy = null;
                req.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                req.Credentials = CredentialCache.DefaultCredentials;
                req.KeepAlive = false;

                int amount = (int)remoteSize - ExistingFileSize;
                amount = Math.Min(amount, segmentSize);
                if (amount > 0)
                {
                    req.AddRange(ExistingFileSize, ExistingFileSize + amount - 1);
                }

                req.Timeout = 20000;

                resp = (HttpWebResponse)req.GetResponse();

                if (remoteSize < 0) throw new Exception("File not found");
                s = resp.GetResponseStream();
                s.ReadTimeout = 5000;

                if (amount > 0 && resp.StatusCode != HttpStatusCode.PartialContent) ExistingFileSize = 0;
                fs = new FileStream(LocalFilename, ExistingFileSize == 0 ? FileMode.Create : FileMode.Append, FileAccess.Write);
                if (amount == 0) returnCode = 1;
                else
                {
                    byte[] read = new byte[1024];	// Buffer
                    int count = 0;

                    try
                    {
                        while ((count = s.Read(read, 0, read.Length)) > 0)
                        {
                            gotSome = true;
                            ExistingFileSize += count;

                            fs.Write(read, 0, count);

                            SoFar = ExistingFileSize;

                            BytesDownloaded += count;
                            long ms = Environment.TickCount - StartTick;
                            if (ms > 0)
                            {
                                // Average since StartTick for the whole call: 2,000,000 bytes over
                                // 4000 ms gives 500,000 bytes per second.
                                Bps = (BytesDownloaded * 1000) / ms;
                            }
                            else
                            {
                                Bps = 0;
                            }

                            RaiseDownloadProgress();

                            if (Global.Closing)
                            {
                                throw new Exception("Download Aborted");
                            }

                            long t = Environment.TickCount - StartTick;
                            // if we have downloaded faster than we should have, sleep this thread...
                            int delay =(int)((BytesDownloaded * 1000) / MaxBps - t);
                            // Sleeping in 10 ms steps lets Global.Closing end the wait within
                            // about one step.
                            while (delay > 0 && !Global.Closing)
                            {
                                Thread.Sleep(10);
                                delay -= 10;
                            }

                        }
                        returnCode = ExistingFileSize;
                    }
                    catch (Exception exx)
                    {
                        RaiseMessage("Exception - DownloadFile.Part - " + exx.Message);
                        returnCode = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseMessage("Exception - DownloadFile.Part - " + ex.Message);
                returnCode = 0;
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                    fs = null;
                }
                if (resp != null)
                {
                    resp.Close();
                    resp = null;
                }
                if (returnCode <= 0)
                {
                    req = null;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Sends a full GET and returns the ContentLength header without reading the body.
        /// HttpWebResponse reports -1 when the server gives no length, which DownloadFile treats
        /// like a failed lookup and retries.
        /// </summary>
        public long RemoteSize(string url)
        {
            int returnCode = -1;


            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Proxy = null;
                req.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                req.Credentials = CredentialCache.DefaultCredentials;
                req.KeepAlive = false;
                req.Timeout = 30000;

                resp = (HttpWebResponse)req.GetResponse();
                return resp.ContentLength;
            }
            catch (Exception ex)
            {
                RaiseMessage("Exception - RemoteSize - " + ex.Message);
                returnCode = -1;
            }
            finally
            {
                if (resp != null)
                {
                    resp.Close();
                    resp = null;
                }
                // returnCode stays -1 on the success path as well, so Abort also runs there, after
                // the response has been closed.
                if (returnCode <= 0)
                {
                    if (req != null) req.Abort();
                    req = null;
                }
            }
            return returnCode;
        }

    }



    /// <summary>
    /// A typed message with the local time at which it was created.
    /// </summary>
    public class DownloaderEvent
    {
        public enum EventType
        {
            Message
        };
        public EventType Type { get; set; }
        public DateTime WhenOccurred { get; set; }

        public string Message { get; set; }
        
        public DownloaderEvent(EventType type, string message)
        {
            Type = type;
            Message = message;
            WhenOccurred = DateTime.Now;
        }
    }

    /// <summary>
    /// Progress values copied at construction, so later changes on the Downloader do not alter an
    /// event already raised.
    /// </summary>
    public class DownloaderProgress
    {
        public string FileName { get; set; }
        public long TotalSize { get; set; }
        public long SoFar { get ; set; }
        public long Bps { get; set; }
        public DownloaderProgress(string fileName, long totalSize, long soFar, long bps)
        {
            FileName = fileName;
            TotalSize = totalSize;
            SoFar = soFar;
            Bps = bps;
        }
    }
}
