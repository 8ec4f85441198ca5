using System;
using System.Security;
using System.Security.Cryptography;

namespace Bits
{
    #region Delegates

    /// <summary>
    /// Delegate for Downloader event handlers
    /// </summary>
    public delegate void DownloaderEventHandler(object sender, DownloaderEvent args);

    /// <summary>
    /// Delegate for ProgressChanged event handlers
    /// </summary>
    public delegate void DownloaderProgressHandler(object sender, DownloaderProgress args);

    /// <summary>
    /// Delegate for Notification event handlers
    /// </summary>
    public delegate void NotificationHandler(object sender, Notification args);

    /// <summary>
    /// Delegate for Worker event handlers
    /// </summary>
    public delegate void WorkerEventHandler(object sender, WorkerEvent args);

    /// <summary>
    /// Delegate for WorkerStateChanged event handlers
    /// </summary>
    public delegate void WorkerStateChangedHandler(object sender, WorkerState args);

    #endregion
}
