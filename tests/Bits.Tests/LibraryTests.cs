using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Platform.Common;
using Telririx.Models;
using Telririx.Unit.Library;
using Telririx.Unit.Shell.Interfaces;
using Xunit;

namespace Bits.Tests
{
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes. Each instance gets its own folder,
        /// which Dispose removes with everything under it.
        /// </summary>
        readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bits-lib-" + Guid.NewGuid().ToString("N"))).FullName;
        static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(temp, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// ShellVarsRoot is left null. The tests set only the vars and bbm roots.
        /// </summary>
        class CallerPaths : IPaths
        {
            public string ShellVarsRoot { get; set; }
            public string VarsRoot { get; set; }
            public string BbmRoot { get; set; }
        }

        [Fact]
        public void BackupKeepsTwoGenerationsAndRestoreKeepsTheLiveFolder()
        {
            var paths = new CallerPaths { VarsRoot = Path.Combine(temp, "vars"), BbmRoot = Path.Combine(temp, "bbm") };
            Directory.CreateDirectory(Path.Combine(paths.VarsRoot, "sub"));
            Directory.CreateDirectory(paths.BbmRoot);
            File.WriteAllText(Path.Combine(paths.VarsRoot, "sub", "a.txt"), "one");
            var service = new SystemMaintenanceService();

            service.Backup(paths);
            File.WriteAllText(Path.Combine(paths.VarsRoot, "sub", "a.txt"), "two");
            // The second backup moves the first to Backup.Previous, so two generations are kept.
            service.Backup(paths);
            Assert.Equal("one", File.ReadAllText(Path.Combine(paths.BbmRoot, "Backup.Previous", "sub", "a.txt")));
            Assert.Equal("two", File.ReadAllText(Path.Combine(paths.BbmRoot, "Backup.Latest", "sub", "a.txt")));

            File.WriteAllText(Path.Combine(paths.VarsRoot, "sub", "a.txt"), "three");
            // Restore puts Backup.Latest in place and moves the live folder to ".Previous". The
            // ".temp" staging folder must be gone afterwards.
            service.Restore(paths);
            Assert.Equal("two", File.ReadAllText(Path.Combine(paths.VarsRoot, "sub", "a.txt")));
            Assert.Equal("three", File.ReadAllText(Path.Combine(paths.VarsRoot + ".Previous", "sub", "a.txt")));
            Assert.False(Directory.Exists(paths.VarsRoot + ".temp"));

            // With no BbmRoot and no vars folder, both calls must create nothing. The folder list
            // stays the three from above.
            var noBbm = new CallerPaths { VarsRoot = Path.Combine(temp, "missing") };
            service.Backup(noBbm);
            service.Restore(noBbm);
            Assert.Equal(new[] { "bbm", "vars", "vars.Previous" }, Directory.GetDirectories(temp).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void RootsWithoutDriveLetterLieUnderApplicationData()
        {
            string exe = "/opt/bits/Bits.exe";
            // The static getters join with a backslash, while Init uses Path.Combine. On Linux the
            // two strings differ.
            Assert.Equal(Path.Combine(AppData, @"Telririx\Bits"), Platform.Common.Paths.GetBitsRoot(exe));
            Assert.Equal(Path.Combine(AppData, @"Telririx\U1"), Platform.Common.Paths.GetVarsRoot(exe, "U1"));
            Assert.Equal(Path.Combine(AppData, @"Telririx\Reg"), Platform.Common.Paths.GetRegRoot(exe));

            var paths = new Telririx.Unit.Library.Paths();
            // Neither named folder exists, so VarsRoot falls back to the unit number under
            // ApplicationData and BbmRoot stays null.
            paths.Init(exe, null, "12", "NO-SUCH-VARS", "NO-SUCH-BBM");
            Assert.Equal(Path.Combine(AppData, "Telririx", "Bits"), paths.BitsRoot);
            Assert.Equal(Path.Combine(AppData, "Telririx", "12"), paths.VarsRoot);
            Assert.Null(paths.BbmRoot);
        }

        [Fact]
        public void XmlRoundTripsAMenuAndReadsTypedNodes()
        {
            var menu = new Menu { Id = "main", FullReport = true, WhenChanged = new DateTime(2026, 1, 2, 3, 4, 5), BactaMenuStyle = 3, DefaultMenuPage = "home", MenuPages = new List<MenuPage> { new MenuPage() }, AttractConfiguration = new AttractConfiguration() };
            string xml = Xml.SerializeObject(menu);
            // No XML declaration may come first, and Id must be written before FullReport.
            Assert.StartsWith("<Menu Id=\"main\" FullReport=\"true\"", xml);
            Menu back = Xml.DeserializeObject<Menu>(xml);
            Assert.Equal(("main", true, menu.WhenChanged, 3, "home", 1), (back.Id, back.FullReport, back.WhenChanged, back.BactaMenuStyle, back.DefaultMenuPage, back.MenuPages.Count));
            Assert.NotNull(back.AttractConfiguration);

            var doc = new XmlDocument();
            doc.LoadXml("<r count=\"5\" name=\"x\"><n>42</n><when>2026-01-02</when><bad>x</bad></r>");
            XmlNode root = doc.DocumentElement;
            // The value comes back boxed as the requested type. A missing child or unparsable text
            // gives null rather than throwing.
            Assert.Equal(42, Xml.GetObjectFromXmlNode(root, "n", typeof(int)));
            Assert.Equal(new DateTime(2026, 1, 2), Xml.GetObjectFromXmlNode(root, "when", typeof(DateTime)));
            Assert.Null(Xml.GetObjectFromXmlNode(root, "missing", typeof(int)));
            Assert.Null(Xml.GetObjectFromXmlNode(root, "bad", typeof(int)));
            // 5L, because the attribute comes back boxed as a long and would not equal a boxed int
            // 5.
            Assert.Equal(5L, Xml.GetAttributeFromXmlNode(root, "count", typeof(long)));
            Assert.Null(Xml.GetAttributeFromXmlNode(root, "missing", typeof(string)));
            Assert.Null(Xml.GetAttributeFromXmlNode(root, "name", typeof(int)));
        }

        [Fact]
        public void WifiProfileReaderNeedsASharedKey()
        {
            const string profile = "<WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\"><name>Home</name><SSIDConfig><SSID><name>HomeNet</name></SSID></SSIDConfig><MSM><security>{0}</security></MSM></WLANProfile>";
            WifiProfileSettings settings = WifiProfileReader.ReadWifiProfileSettings(Write("wifi.xml", string.Format(profile, "<sharedKey><keyMaterial>secret</keyMaterial></sharedKey>")));
            Assert.Equal(("Home", "HomeNet", "secret"), (settings.Name, settings.Ssid, settings.Password));
            // Without a sharedKey the reader returns null rather than settings with no password.
            Assert.Null(WifiProfileReader.ReadWifiProfileSettings(Write("open.xml", string.Format(profile, "<authEncryption/>"))));
        }

        [Fact]
        public void UnitSettingLoadsTypedOptionsAndRejectsARepeatedName()
        {
            const string setting = "<Setting Name=\"Volume\" Title=\"Volume\" Type=\"System.Int32\" Section=\"Audio\"><Value>5</Value><Options><Option Name=\"Low\"><Value>1</Value></Option><Option Name=\"{0}\" Data=\"d\"><Value>9</Value></Option></Options></Setting>";
            var doc = new XmlDocument();
            doc.LoadXml(string.Format(setting, "High"));
            var model = new UnitSettingModel();
            model.LoadXmlNode(doc.DocumentElement);
            // Type names a CLR type that Value and every option value are converted to. Format is
            // "String" when the setting gives none.
            Assert.Equal(("Volume", typeof(int), (object)5, "Audio", "String"), (model.Name, model.Type, model.Value, model.Section, model.Format));
            Assert.Equal(new object[] { 1, 9 }, model.Options.Select(o => o.Value));
            Assert.Equal("d", model.Options[1].Data);

            doc.LoadXml(string.Format(setting, "Low"));
            var repeated = new UnitSettingModel();
            // A repeated option name throws, and nothing from the failed load is left in Options.
            Exception error = Assert.Throws<Exception>(() => repeated.LoadXmlNode(doc.DocumentElement));
            Assert.Equal("Option Low already defined for setting Volume", error.Message);
            Assert.Empty(repeated.Options);
        }

        [Fact]
        public void BothArgumentParsersReadEverySwitchForm()
        {
            // The forms are "-a=1" inline, "/b c" with a slash, "--d" as a bare flag, and values
            // holding colons. Names match regardless of case.
            string[] args = { "-a=1", "/b", "c", "--d", "-e", "C:\\x", "-f", "http://host:80/" };
            var platform = new Platform.Common.CommandLine.Arguments(args);
            var unit = new Telririx.Unit.Library.CommandLine.Arguments(args);
            foreach (Func<string, string> get in new Func<string, string>[] { n => platform[n], n => unit[n] })
            {
                // A bare flag reads "true", and a value token such as "c" is never a name of its
                // own.
                Assert.Equal(new[] { "1", "c", "true", null, "C:\\x", "http://host:80/" }, new[] { get("A"), get("b"), get("d"), get("c"), get("e"), get("f") });
            }
        }

        [Fact]
        public void DownloaderEndsAResumeWithNothingLeftAndReplacesAFileWhenTheRangeIsIgnored()
        {
            // The byte at offset i is i mod 256, so a slice taken from the wrong offset shows in
            // the content.
            byte[] body = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            bool honourRange = true;
            int requests = 0;
            string url = "http://127.0.0.1:" + BitsRun.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        // A download that keeps asking would loop for ever; closing ends it with -1.
                        if (++requests > 20)
                            Global.Closing = true;
                        string range = context.Request.Headers["Range"];
                        int from = 0, to = body.Length - 1;
                        // When the range is ignored, the whole body goes out as 200 rather than
                        // 206.
                        if (range != null && honourRange)
                        {
                            // Only the closed form "bytes=from-to" parses here.
                            string[] ends = range.Substring("bytes=".Length).Split('-');
                            (from, to) = (int.Parse(ends[0]), int.Parse(ends[1]));
                            context.Response.StatusCode = 206;
                        }
                        context.Response.ContentLength64 = to - from + 1;
                        context.Response.OutputStream.Write(body, from, to - from + 1);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // The listener stopped, or the client hung up before reading the body.
                    }
                }
            }) { IsBackground = true }.Start();
            try
            {
                string local = Path.Combine(temp, "file.bin");
                File.WriteAllBytes(local, body);
                // The local file is already whole, so the resume has nothing left to fetch and
                // must still return 1.
                Assert.Equal(1, new Downloader(1024 * 1024).DownloadFile(url + "file.bin", local, true));

                (honourRange, requests) = (false, 0);
                // The server now ignores the range and sends all 3000 bytes. Appending them to the
                // 1000 already present would give 4000, so the file must be replaced.
                File.WriteAllBytes(local, body.Take(1000).ToArray());
                Assert.Equal(1, new Downloader(1024 * 1024).DownloadFile(url + "file.bin", local, true));
                Assert.Equal(body, File.ReadAllBytes(local));
            }
            finally
            {
                listener.Stop();
                // Global.Closing is static and must not leak into other tests.
                Global.Closing = false;
            }
        }

        [Fact]
        public void EddAndCatalogReadTheirFilesAndABadSyncLineNamesItsLine()
        {
            var edd = new Edd();
            edd.LoadFromFile(Write("e.edd", "# edition\nRemoteRoot\thttp://host/e/\nRemoteRepositoryRoot\tfiles/\nLocalRepositoryRoot\tEdition\nRemoteEditionCatalog\te.ecd\nRemoteEditionConfig\te.edd\n"));
            Assert.Equal(new[] { "http://host/e/", "files/", "Edition", "e.ecd", "e.edd" }, new[] { edd.RemoteRoot, edd.RemoteRepositoryRoot, edd.LocalRepositoryRoot, edd.RemoteEditionCatalog, edd.RemoteEditionConfig });

            var catalog = new Catalog();
            catalog.LoadFromFile(Write("e.ecd", "VERSION\t1\nSYNC\ta.txt\t10\t2026-01-02 03:04:05\nSYNC\tsub\\b.txt\t5\t2026-01-02 03:04:06\n"));
            // 10 + 5 bytes over the two SYNC lines. The VERSION line is not an item.
            Assert.Equal((2, 15L), (catalog.TotalItems, catalog.TotalBytes));
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 6), catalog.SyncItems[1].TimeStamp);
            catalog.SetSynchronized(catalog.SyncItems[0]);
            // Marking the same item twice counts it once: 1 item, 10 bytes.
            catalog.SetSynchronized(catalog.SyncItems[0]);
            Assert.Equal((1, 10L), (catalog.ItemsSynced, catalog.BytesSynced));

            // Lines are counted from 1, and "long" is not a length.
            Exception error = Assert.Throws<Exception>(() => new Catalog().LoadFromFile(Write("bad.ecd", "SYNC\ta.txt\t1\t2026-01-02\nSYNC\tb.txt\tlong\t2026-01-02\n")));
            Assert.Equal("Unable to parse fileLength in SYNC command, line 2", error.Message);
        }

        [Fact]
        public void ZipFilesListsTheVarsAndWithAPasswordReadsBackOnlyWithIt()
        {
            string vars = Path.Combine(temp, "vars");
            string dump = Path.Combine(temp, "dump");
            Directory.CreateDirectory(Path.Combine(vars, "sub"));
            Directory.CreateDirectory(dump);
            File.WriteAllText(Path.Combine(vars, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(vars, "sub", "b.txt"), "beta");
            string zip = Path.Combine(temp, "unit.zip");

            ZipUtil.ZipFiles(vars, Path.Combine(dump, "data.zip"), null);
            // With a trailing slash, the folder's contents land at the root of the zip, so the
            // entry is "data.zip". Without the slash, entries keep the folder name, as in
            // "vars/a.txt".
            ZipUtil.ZipFiles(dump + "/", zip, "secret");

            Assert.Equal(new[] { "vars/a.txt", "vars/sub/b.txt" }, ZipUtil.GetFileList(Path.Combine(dump, "data.zip")).Cast<string>().OrderBy(n => n));
            using (var file = new ZipFile(zip))
            {
                ZipEntry entry = file.GetEntry("data.zip");
                // An encrypted entry cannot be read until the password is set.
                Assert.Throws<ZipException>(() => file.GetInputStream(entry));
                file.Password = "secret";
                using (var copy = new MemoryStream())
                {
                    file.GetInputStream(entry).CopyTo(copy);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(dump, "data.zip")), copy.ToArray());
                }
            }
        }
    }
}
