using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Bits.Tests
{
    /// <summary>
    /// Bits.exe started by start.sh as a user starts it. Bits's exit code -1 reads as 255 here.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Lengths are 11 and 3000, matching the served files. The backslash path is taken as
        /// written in the catalog.
        /// </summary>
        const string Catalog = "SYNC\treadme.txt\t11\t2026-01-02 03:04:05\nSYNC\tsub\\data.bin\t3000\t2026-01-02 03:04:06\n";
        static readonly DateTime ReadmeTime = new DateTime(2026, 1, 2, 3, 4, 5), DataTime = new DateTime(2026, 1, 2, 3, 4, 6);

        static void Edition(BitsRun run, string action)
        {
            string edition = Path.Combine(run.Uif, "editions", "2.0");
            // Job 9 is an Install job. Only job 7 carries the action under test, with the edition
            // in Data.
            run.Write(Path.Combine(run.Uif, "units", "U1", "Jobs.xml"), "<Jobs><Job><JobID>9</JobID><State>0</State><StatusCode>0</StatusCode><Action>Install</Action></Job><Job><JobID>7</JobID><State>0</State><StatusCode>0</StatusCode><Action>" + action + "</Action><Data>2.0</Data></Job></Jobs>");
            // RemoteRoot points at the test's own HTTP server.
            run.Write(Path.Combine(edition, "2.0.edd"), "RemoteRoot\thttp://127.0.0.1:" + run.Port + "/editions/2.0/\nRemoteRepositoryRoot\tfiles/\nLocalRepositoryRoot\tEdition\nRemoteEditionCatalog\t2.0.ecd\n");
            run.Write(Path.Combine(edition, "2.0.ecd"), Catalog);
            run.Write(Path.Combine(edition, "files", "readme.txt"), "new readme!");
            run.Write(Path.Combine(edition, "files", "sub", "data.bin"), new string('d', 3000));
        }

        static void AssertInstalled(string edition, string readme)
        {
            Assert.Equal(readme, File.ReadAllText(Path.Combine(edition, "readme.txt")));
            Assert.Equal(ReadmeTime, File.GetLastWriteTimeUtc(Path.Combine(edition, "readme.txt")));
            // On Linux "sub\\data.bin" is one file name with a backslash in it, not a sub folder.
            Assert.Equal(3000, new FileInfo(Path.Combine(edition, "sub\\data.bin")).Length);
            Assert.Equal(DataTime, File.GetLastWriteTimeUtc(Path.Combine(edition, "sub\\data.bin")));
        }

        [Fact]
        public void WithoutUnitGuidTheUnitIdIsTheVolumeSerial()
        {
            using (var run = new BitsRun())
            {
                var stat = Process.Start(new ProcessStartInfo("stat", "-f -c %i /") { UseShellExecute = false, RedirectStandardOutput = true });
                string fsid = stat.StandardOutput.ReadToEnd().Trim();
                // stat prints f_fsid's words the other way round: the stand-in's serial is its first word.
                string serial = Convert.ToUInt32(fsid.PadLeft(16, '0').Substring(0, 8), 16).ToString("X");

                // Bits is stopped once the log shows the unit GUID. No exit code is expected.
                Assert.Null(run.Start("-editionid 2.0 -show yes -mode none", () => run.Log.Contains("unitGuid:")));

                Assert.Contains("unitGuid: HW1-" + serial + Environment.NewLine, run.Log);
                Assert.Contains("paths.bitsRoot: " + run.BitsRoot + Environment.NewLine, run.Log);
                Assert.True(Directory.Exists(run.BitsRoot));
            }
        }

        [Fact]
        public void MinimiseHidesTheWindowAndTheTrayIconBringsItBack()
        {
            using (var run = new BitsRun())
            using (var xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // With -displayfd 1, Xvfb writes the display number it picked to stdout.
                run.Display = ":" + xvfb.StandardOutput.ReadLine();
                // A window manager, and a tray of one 24x24 icon in the screen's bottom right corner.
                var desktop = new[] { Process.Start(new ProcessStartInfo("setsid", "env DISPLAY=" + run.Display + " openbox") { UseShellExecute = false }),
                    Process.Start(new ProcessStartInfo("setsid", "env DISPLAY=" + run.Display + " trayer --edge bottom --align right --widthtype pixel --width 24 --height 24") { UseShellExecute = false }) };
                string shown = null, minimised = null, restored = null;
                Func<string> visible = () => run.Command("xdotool", "search --onlyvisible --name ^Bits$");

                run.Start("-editionid 2.0 -unitGuid U1 -show yes -mode none", () =>
                {
                    if ((shown = visible()) == "")
                        return false;
                    run.Command("xdotool", "windowminimize --sync " + shown);
                    minimised = visible();
                    // 1012,756 is 1024-12 by 768-12: the centre of the 24x24 tray icon.
                    run.Command("xdotool", "mousemove 1012 756 sleep 0.5 click --repeat 2 --delay 100 1 sleep 1");
                    restored = visible();
                    return true;
                });
                foreach (Process process in desktop)
                    run.Command("kill", "-TERM -- -" + process.Id);
                xvfb.Kill();

                // Once minimised no window is visible. The double click must show the same window
                // again.
                Assert.Equal(("", shown), (minimised, restored));
            }
        }

        [Fact]
        public void WithoutEditionIdNoWorkerStarts()
        {
            using (var run = new BitsRun())
            {
                Assert.Null(run.Start("-unitGuid U1", () => run.Log.Contains("Software edition not supplied")));
                Assert.DoesNotContain("unitGuid:", run.Log);
                Assert.DoesNotContain("Starting worker.process", run.Log);
            }
        }

        [Fact]
        public void BitsDownloadsTheEditionAndReportsTheJobComplete()
        {
            using (var run = new BitsRun())
            {
                Edition(run, "Edition.bits");

                Assert.Equal(255, run.Start("-editionid 2.0 -unitGuid U1"));

                AssertInstalled(Path.Combine(run.BitsRoot, "Edition"), "new readme!");
                Assert.Equal(Catalog, File.ReadAllText(Path.Combine(run.BitsRoot, "edition.ecd")));
                Assert.True(File.Exists(Path.Combine(run.BitsRoot, "edition.edd")));
                string heartbeat = File.ReadAllText(Path.Combine(run.Uif, "heartbeat.log"));
                // The StatusInfo text before "Complete" is free, so the pattern allows any text
                // without "<".
                Assert.Matches("U1\t<Data><Jobs><Job><JobID>7</JobID><State>1</State><StatusCode>1</StatusCode><StatusInfo>[^<]*Complete - Edition is ready for installation", heartbeat);
            }
        }

        [Fact]
        public void BitsEndsWhenTheUnitHasNoBitsJob()
        {
            using (var run = new BitsRun())
            {
                // An install action is not a BITS job, so no heartbeat is sent.
                Edition(run, "Edition.install");

                Assert.Equal(255, run.Start("-editionid 2.0 -unitGuid U1"));

                Assert.Contains("2 pending jobs found", run.Log);
                Assert.Contains("No BITS job found", run.Log);
                Assert.False(File.Exists(Path.Combine(run.Uif, "heartbeat.log")));
            }
        }

        [Fact]
        public void TouchFilesStampsTheFilesThereAndDownloadsNone()
        {
            using (var run = new BitsRun())
            {
                // Upper case still counts as a BITS job.
                Edition(run, "Edition.BITS");
                string edition = Path.Combine(run.BitsRoot, "Edition");
                run.Write(Path.Combine(edition, "readme.txt"), "old readme!");
                run.Write(Path.Combine(edition, "sub\\data.bin"), new string('o', 3000));

                // Files already present get the catalog's timestamps and keep their content.
                Assert.Equal(255, run.Start("-editionid 2.0 -unitGuid U1 -touchFiles yes"));

                AssertInstalled(edition, "old readme!");
                Assert.Equal(new string('o', 3000), File.ReadAllText(Path.Combine(edition, "sub\\data.bin")));
                Assert.True(File.Exists(Path.Combine(run.BitsRoot, "edition.ecd")));
            }
        }

        [Fact]
        public void LocalInstallsTheCatalogFromDataZip()
        {
            using (var run = new BitsRun())
            {
                string data = Path.Combine(run.Folder, "data");
                run.Write(Path.Combine(data, "2.0.edd"), "LocalRepositoryRoot\tEdition\n");
                run.Write(Path.Combine(data, "2.0.ecd"), Catalog);
                run.Write(Path.Combine(data, "readme.txt"), "new readme!");
                run.Write(Path.Combine(data, "sub", "data.bin"), new string('d', 3000));
                ZipUtil.ZipFiles(data, Path.Combine(run.Bin, "data.zip"), null);
                // patch.edd beside the executable names the edd and ecd to take from data.zip.
                run.Write(Path.Combine(run.Bin, "patch.edd"), "LocalRepositoryRoot\tEdition\nRemoteEditionConfig\t2.0.edd\nRemoteEditionCatalog\t2.0.ecd\n");

                Assert.Equal(1, run.Start("-editionid 2.0 -unitGuid U1 -mode local"));

                AssertInstalled(Path.Combine(run.BitsRoot, "Edition"), "new readme!");
                Assert.Equal(Catalog, File.ReadAllText(Path.Combine(run.BitsRoot, "edition.ecd")));
                Assert.True(File.Exists(Path.Combine(run.BitsRoot, "edition.edd")));
            }
        }

        [Fact]
        public void LocalWithoutDataZipEndsWithMinusOne()
        {
            using (var run = new BitsRun())
            {
                Assert.Equal(255, run.Start("-editionid 2.0 -unitGuid U1 -mode local"));
                Assert.Contains("Exception in Process: data.zip not found", run.Log);
            }
        }

        [Fact]
        public void LocalRetriesAPassWithoutPatchEddAndLetsGoOfDataZip()
        {
            using (var run = new BitsRun())
            {
                string zip = Path.Combine(run.Bin, "data.zip");
                ZipUtil.ZipFiles(Path.GetDirectoryName(run.Write(Path.Combine(run.Folder, "data", "readme.txt"), "new readme!")), zip, null);
                string held = null;

                // Holders is read after the retry message. "" means nothing holds data.zip open
                // between passes.
                Assert.Null(run.Start("-editionid 2.0 -unitGuid U1 -mode local", () => run.Log.Contains("Will try again") && (held = run.Holders(zip)) != null));

                Assert.Contains("Exception in Process: Could not find file", run.Log);
                Assert.Equal("", held);
            }
        }

        [Fact]
        public void CleanDeletesWhatTheCatalogDoesNotList()
        {
            using (var run = new BitsRun())
            {
                string edition = Path.Combine(run.BitsRoot, "Edition");
                run.Write(Path.Combine(run.BitsRoot, "edition.edd"), "LocalRepositoryRoot\tEdition\n");
                // A name containing "+" must still match its catalog entry.
                run.Write(Path.Combine(run.BitsRoot, "edition.ecd"), "SYNC\ta.txt\t1\t2026-01-02\nSYNC\tdarwin-x64+arm64\\a.bin\t1\t2026-01-02\n");
                foreach (string name in new[] { "a.txt", "darwin-x64+arm64\\a.bin", "extra.txt", Path.Combine("junk", "x.txt") })
                    run.Write(Path.Combine(edition, name), "x");

                Assert.Equal(1, run.Start("-editionid 2.0 -unitGuid U1 -mode clean"));

                Assert.Equal(new[] { Path.Combine(edition, "a.txt"), Path.Combine(edition, "darwin-x64+arm64\\a.bin") }, Directory.GetFileSystemEntries(edition).OrderBy(n => n));
                // Folders are listed before files, named relative to the edition folder, with its
                // root shown as an empty name.
                Assert.Equal("Scanning Folder: \nFolder not in catalog: junk\nFile not in catalog: extra.txt\n", File.ReadAllText(Path.Combine(run.Bin, "clean.txt")));
            }
        }

        [Fact]
        public void CleanRetriesAPassWithoutTheEditionFolderAndLetsGoOfCleanTxt()
        {
            using (var run = new BitsRun())
            {
                run.Write(Path.Combine(run.BitsRoot, "edition.edd"), "LocalRepositoryRoot\tEdition\n");
                run.Write(Path.Combine(run.BitsRoot, "edition.ecd"), "SYNC\ta.txt\t1\t2026-01-02\n");
                string clean = Path.Combine(run.Bin, "clean.txt"), held = null;

                Assert.Null(run.Start("-editionid 2.0 -unitGuid U1 -mode clean", () => run.Log.Contains("Will try again") && (held = run.Holders(clean)) != null));

                Assert.Contains("Exception in Process: Could not find a part of the path", run.Log);
                Assert.Equal("", held);
                // A failed pass still leaves the header line in clean.txt.
                Assert.Equal("Scanning Folder: \n", File.ReadAllText(clean));
            }
        }

        [Fact]
        public void DumpVarsFindsNoRemovableDrive()
        {
            using (var run = new BitsRun())
            {
                Directory.CreateDirectory(Path.Combine(run.AppData, "Telririx", "2"));
                Assert.Null(run.Start("-editionid 2.0 -unitGuid U1 -mode dumpvars", () => run.Log.Contains("Will try again")));
                Assert.Contains("Exception in Process: Cannot find suitable device to dump data to", run.Log);
            }
        }
    }
}
