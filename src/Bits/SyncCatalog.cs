using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Bits
{
    public class Catalog
    {
        public string LocalCatalogFileName { get; set; }
        public List<CatalogSyncItem> SyncItems;
        public int TotalItems { get; protected set; }
        public long TotalBytes { get; protected set; }
        public int ItemsSynced { get; protected set; }
        public long BytesSynced { get; protected set; }

        /// <summary>
        /// Rebuilds the item list and all counters from scratch, so a reload discards earlier sync
        /// progress. Only tab-separated lines starting with SYNC count; other lines are ignored.
        /// </summary>
        public void LoadFromFile(string localCatalogFileName)
        {
            LocalCatalogFileName = localCatalogFileName;
            SyncItems = new List<CatalogSyncItem>();
            TotalItems = 0;
            TotalBytes = 0;
            ItemsSynced = 0;
            BytesSynced = 0;
            Encoding encoding = Encoding.Default;
            int lineNumber = 0;
            using (StreamReader reader = new StreamReader(localCatalogFileName, encoding))
            while (!reader.EndOfStream)
            {
                string sLine = reader.ReadLine();
                lineNumber++;
                string[] tokens = sLine.Split("\t".ToCharArray());
                // A SYNC line needs name, length and timestamp; a bad length or timestamp throws
                // with the line number, and the using above closes the reader.
                if ((tokens.Length >= 1) && (tokens[0] == "SYNC"))
                {
                    if (tokens.Length >= 4)
                    {
                        string fileName = tokens[1];
                        long fileLength;
                        if (!long.TryParse(tokens[2], out fileLength))
                        {
                            throw new Exception("Unable to parse fileLength in SYNC command, line " + lineNumber.ToString());
                        }
                        DateTime timeStamp;
                        if (!DateTime.TryParse(tokens[3], out timeStamp))
                        {
                            throw new Exception("Unable to parse timeStamp in SYNC command, line " + lineNumber.ToString());
                        }

                        CatalogSyncItem syncitem = new CatalogSyncItem();
                        syncitem.FileName = fileName;
                        syncitem.FileLength = fileLength;
                        syncitem.TimeStamp = timeStamp;
                        SyncItems.Add(syncitem);
                        TotalItems++;
                        // TotalBytes is the sum of catalog lengths, the denominator of the
                        // progress percentage.
                        TotalBytes += syncitem.FileLength;
                    }
                    else
                    {
                        throw new Exception("Insufficient parameters in SYNC command, line " + lineNumber.ToString());
                    }

                }
            }
        }
        public long BytesUnsynced
        {
            get
            {
                return TotalBytes - BytesSynced;
            }
        }

        public int ItemsUnsynced
        {
            get
            {
                return TotalItems - ItemsSynced;
            }
        }

        /// <summary>
        /// Counts each item once, so calling it twice for the same item does not inflate
        /// ItemsSynced or BytesSynced.
        /// </summary>
        public void SetSynchronized(CatalogSyncItem item)
        {
            if (!item.Synced)
            {
                item.Synced = true;
                ItemsSynced++;
                BytesSynced = BytesSynced + item.FileLength;
            }
        }

    }

    public class CatalogSyncItem
    {
        public string FileName { get; set; }
        public long FileLength { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool Synced { get; set; }
    }
}
