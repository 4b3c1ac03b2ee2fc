/*
 * End-to-end scan tests that drive FormMain through FormDriver over a generated data tree and
 * check the result in ScanStorage, in the form's grids, and directly in the SQLite file. The
 * constructor builds the tree under data: three copies and one hard link of a 51200-byte content,
 * two copies of a 307200-byte content, two unique files, a 1024-byte file of zeros, and a
 * dot-named copy. Each test scans into catalog.bdd.db in the same temp folder, which Dispose
 * removes. Several tests then change the disk or the database and scan again, to see what a later
 * scan, a stop, a removed volume or a failing step leaves in the catalog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own Folder, tree and
    /// database.
    /// </summary>
    public class ScanTests : IDisposable
    {
        readonly Folder _folder = new Folder();
        readonly string _database;

        public ScanTests()
        {
            // The database sits in the temp root beside data, not inside it, so scanning data
            // never catalogs the database file itself.
            _database = Path.Combine(_folder.Root, "catalog.bdd.db");
            // 51200 is 50 × 1024 bytes and 307200 is 300 × 1024; seeds 1 and 2 make the two
            // duplicated contents.
            var fifty = Folder.Random(51200, 1);
            var threeHundred = Folder.Random(307200, 2);
            _folder.File("data/fifty.bin", fifty);
            _folder.File("data/fifty_copy.bin", fifty);
            _folder.File("data/sub/fifty_deep.bin", fifty);
            _folder.File("data/three.dat", threeHundred);
            _folder.File("data/three_copy.dat", threeHundred);
            _folder.File("data/unique1.bin", Folder.Random(70000, 3));
            _folder.File("data/unique2.bin", Folder.Random(51200, 4));   // same length, other content
            _folder.File("data/small.bin", new byte[1024]);
            // A dot-named file holding the fifty content; the scan test expects it left out of the
            // count.
            _folder.File("data/.hidden.bin", fifty);
            Link(Path.Combine(_folder.Root, "data/fifty.bin"), Path.Combine(_folder.Root, "data/fifty_link.bin"));
        }

        static void Link(string existing, string link)
        {
            // ln without -s makes a hard link, a second name for the same file; the quotes keep
            // paths with spaces as single arguments, and WaitForExit ensures the link exists
            // before any scan.
            using (var ln = Process.Start(new ProcessStartInfo("ln", $"\"{existing}\" \"{link}\"") { UseShellExecute = false }))
                ln.WaitForExit();
        }

        string Data => Path.Combine(_folder.Root, "data");

        /// <summary>
        /// Returns the driver still open; the caller's using block disposes it.
        /// </summary>
        FormDriver ScanWithForm()
        {
            var driver = new FormDriver();
            driver.Scan(_database, Data);
            return driver;
        }

        [Fact]
        public void ScanCatalogsHashesAndListsTheDuplicateGroups()
        {
            using (var driver = ScanWithForm())
            {
                var storage = driver.Get<ScanStorage>("_storage");
                Assert.Equal("Operation completed", driver.Get<ListBox>("_lbMessages").Items[0]);
                Assert.Equal(ScanStorage.ProcessStage.GroupsBuilt, storage.Stage);
                // The eight files are fifty, fifty_copy, fifty_deep, fifty_link, three,
                // three_copy, unique1 and unique2; small.bin and .hidden.bin make ten on disk.
                Assert.Equal(8L, storage.StatisticQuantityTotal);    // no small or hidden file

                // Records are grouped by GroupNo, and two groups are expected: the 51200-byte
                // content and the 307200-byte content.
                var groups = storage.ListDuplicatedFileRecords(0).GroupBy(r => r.GroupNo).ToList();
                Assert.Equal(2, groups.Count);
                var fifty = groups.Single(g => g.First().Length == 51200).ToList();
                Assert.Equal(new[] { "fifty.bin", "fifty_copy.bin", "fifty_deep.bin", "fifty_link.bin" }, fifty.Select(r => Path.GetFileName(r.Path)).OrderBy(n => n));
                // the hard linked pair is one file of the catalog
                Assert.Equal(fifty.Single(r => r.Path.EndsWith("fifty.bin")).RawFileID, fifty.Single(r => r.Path.EndsWith("fifty_link.bin")).RawFileID);
                // Four paths but three distinct RawFileIDs, because fifty.bin and fifty_link.bin
                // share one.
                Assert.Equal(3, fifty.Select(r => r.RawFileID).Distinct().Count());
                Assert.Equal(2, groups.Single(g => g.First().Length == 307200).Count());

                // Six rows, which is four paths in the 51200 group plus two in the 307200 group.
                Assert.Equal(6, driver.Get<DataGridView>("_gridFiles").RowCount);
                // One volume row, since the whole tree lies in one temp directory.
                Assert.Equal(1, driver.Get<DataGridView>("_gridVolumes").RowCount);
            }
        }

        [Fact]
        public void ChangedFileLeavesItsGroupOnTheNextScan()
        {
            using (var driver = ScanWithForm())
            {
                // Seed 5 keeps the length at 307200 but changes the content, so only the hashes
                // can split the pair.
                var changed = Folder.Random(307200, 5);
                File.WriteAllBytes(Path.Combine(Data, "three_copy.dat"), changed);
                driver.Click("OnScan");
                driver.WaitForJob();

                var storage = driver.Get<ScanStorage>("_storage");
                // With three_copy.dat changed, three.dat has no partner left, and no 307200-byte
                // record is listed as duplicated.
                Assert.DoesNotContain(storage.ListDuplicatedFileRecords(0), r => r.Length == 307200);
                // The four records left are the fifty group.
                Assert.Equal(4, storage.ListDuplicatedFileRecords(0).Count());
            }
        }

        [Fact]
        public void StopLeavesTheCatalogConsistent()
        {
            using (var driver = ScanWithForm())
            {
                var storage = driver.Get<ScanStorage>("_storage");
                var before = storage.ListAllFileRecords().Count();

                // The Escape key goes to the form right after OnScan returns, before any pumping,
                // so it reaches the job that was just started.
                driver.Click("OnScan");
                driver.Call("FormMain_KeyDown", null, new KeyEventArgs(Keys.Escape));   // Esc as the Stop button
                driver.WaitForJob();

                Assert.Equal("Operation aborted!", driver.Get<ListBox>("_lbMessages").Items[0]);
                Assert.True(driver.Get<Button>("_buttonScan").Enabled);
                // After the stop, the stage and the record count are the same as after the first,
                // completed scan.
                Assert.Equal(ScanStorage.ProcessStage.ScanCompleted, storage.Stage);
                Assert.Equal(before, storage.ListAllFileRecords().Count());
            }
            // Checked after the form is disposed, once the database is released; count(*) comes
            // back from SQLite as a long, hence 0L.
            Assert.Equal(0L, Query("select count(*) from bdd_state where property = 'Statistic/QuantityProcessable'"));

            // a catalog left while its scan had started opens as scanned
            Query("update bdd_state set pvalue = 'ScanStartetd' where property = 'RecentProcessStage'");
            // The stored stage value is set to 'ScanStartetd' as it stands; a fresh ScanStorage on
            // the file reports ScanCompleted.
            using (var reopened = new ScanStorage(_database))
                Assert.Equal(ScanStorage.ProcessStage.ScanCompleted, reopened.Stage);

            // a step that fails aborts the job too
            Query("create trigger refused before insert on bdd_grouplead begin select raise(abort, 'refused'); end");
            using (var driver = ScanWithForm())
                Assert.Equal("Operation aborted!", driver.Get<ListBox>("_lbMessages").Items[0]);
        }

        /// <summary>
        /// Opens its own connection for each statement; ExecuteScalar gives the first column of the
        /// first row, which the update and create statements do not use.
        /// </summary>
        object Query(string sql)
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection($"DataSource=\"{_database}\""))
            using (var cmd = connection.CreateCommand())
            {
                connection.Open();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void RemovedVolumeLeavesTheCatalogAndComesBackWithTheNextScan()
        {
            using (var driver = new FormDriver())
            {
                // Scans only data/sub, which holds a single file, fifty_deep.bin.
                var storage = driver.Scan(_database, Path.Combine(Data, "sub"));
                var volumes = driver.Get<DataGridView>("_gridVolumes");
                // Simulates a click on the remove-action cell of row 0, the only volume.
                driver.Call("OnGridVolumesCellContentClick", volumes, new DataGridViewCellEventArgs(driver.Get<DataGridViewColumn>("_colVolumeActionRemove").Index, 0));

                Assert.Equal(0, volumes.RowCount);
                Assert.Empty(storage.ListAllFileRecords());
                Assert.Equal(0L, storage.StatisticQuantityTotal);

                driver.Click("OnScan");
                driver.WaitForJob();
                // The scan path is still in the grid, so the next scan catalogs the one file
                // again.
                Assert.Equal(1L, storage.StatisticQuantityTotal);
                Assert.Equal(Path.Combine(Data, "sub/fifty_deep.bin"), storage.ListAllFileRecords().Single().Path);
            }
        }

        // hash0, hash1 and the full hash of the catalog's files
        string[] Hashes(string database)
        {
            // The database name is taken relative to the temp root.
            using (var connection = new System.Data.SQLite.SQLiteConnection($"DataSource=\"{Path.Combine(_folder.Root, database)}\""))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    // distinct keeps one row for each different triple of hash0, hash1 and full
                    // hash, so identical copies collapse into one string.
                    cmd.CommandText = "select distinct hash0 || ' ' || hash1 || ' ' || hashfull from bdd_fileinfo";
                    var hashes = new System.Collections.Generic.List<string>();
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            hashes.Add(reader.GetString(0));
                    return hashes.ToArray();
                }
            }
        }

        [Fact]
        public void CatalogedFileGetsTheHashesOfItsCopyHashedOnDisk()
        {
            var big = Folder.Random(400000, 6);
            // The directory of usb/big.bin is used as the scan path and as the menu item's Tag.
            var removable = Path.GetDirectoryName(_folder.File("usb/big.bin", big));
            _folder.File("disk/big.bin", big);
            // Two copies on disk, so the disk scan hashes them as duplicates.
            _folder.File("disk/big_copy.bin", big);

            using (var driver = new FormDriver())
            {
                driver.Get<TextBox>("_textBoxProjectFile").Text = Path.Combine(_folder.Root, "usb.bdd.db");
                driver.Get<DataGridView>("_gridScanPaths").Rows.Add(removable);
                // as the "Catalog <drive>" item of the Scan button's menu
                driver.Answer("Save", () => driver.Call("OnScan", new ToolStripMenuItem { Tag = removable }, EventArgs.Empty));
                driver.WaitForJob();
            }
            using (var driver = new FormDriver())
                driver.Scan(Path.Combine(_folder.Root, "disk.bdd.db"), Path.Combine(_folder.Root, "disk"));

            var hashes = Hashes("disk.bdd.db");
            // Both disk copies carry the same three hashes, including the full hash.
            Assert.Single(hashes);
            // The usb catalog, whose only file has no copy there, holds the same hash0, hash1 and
            // full hash as the copies in the disk catalog.
            Assert.Equal(hashes, Hashes("usb.bdd.db"));
        }

        [Fact]
        public void SimilarImagesOfOtherSizesMakeOneGroup()
        {
            // one picture, a disk, saved in two sizes
            Directory.CreateDirectory(Path.Combine(_folder.Root, "img"));
            // The same drawing at two sizes: the disk starts at a quarter of the side and spans
            // half of it, so the 160 picture is the 320 one scaled down by 2.
            foreach (var size in new[] { 320, 160 })
            {
                using (var picture = new Bitmap(size, size))
                {
                    using (var g = Graphics.FromImage(picture))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.Clear(Color.White);
                        // For 320 the disk is at (80, 80) and 160 wide; for 160 it is at (40, 40)
                        // and 80 wide.
                        g.FillEllipse(Brushes.Black, size / 4, size / 4, size / 2, size / 2);
                    }
                    picture.Save(Path.Combine(_folder.Root, "img", size + ".png"), ImageFormat.Png);
                }
            }

            using (var driver = new FormDriver())
            {
                driver.Get<CheckBox>("_cbFuzzyImageSearch").Checked = true;
                // Small-file exclusion is turned off so that both PNGs are scanned whatever their
                // length.
                driver.Get<CheckBox>("_cbExcludeSmallFiles").Checked = false;
                var storage = driver.Scan(_database, Path.Combine(_folder.Root, "img"));
                var group = storage.ListDuplicatedFileRecords(0).ToList();
                Assert.Equal(new[] { "160.png", "320.png" }, group.Select(r => Path.GetFileName(r.Path)).OrderBy(n => n));
                Assert.Single(group.Select(r => r.GroupNo).Distinct());
                // At least one record carries the larger picture's resolution, 320 by 320.
                Assert.Contains(group, r => r.ResX == 320 && r.ResY == 320);
            }
        }

        [Fact]
        public void FilesInTheRootDirectoryMakeAGroup()
        {
            // Names at the file system root built from the temp folder's name, for example
            // "/beldato-<guid>a.bin", so each run writes its own pair.
            var names = new[] { "a", "b" }.Select(n => "/" + Path.GetFileName(_folder.Root) + n + ".bin").ToArray();
            foreach (var name in names)
                File.WriteAllBytes(name, Folder.Random(51200, 6));
            try
            {
                using (var driver = new FormDriver())
                {
                    driver.Get<DataGridView>("_gridExcludePatterns").Rows.Add(false, "/*/**");    // the root's own files only
                    // Data is added as a second scan path beside the root that Scan adds.
                    driver.Get<DataGridView>("_gridScanPaths").Rows.Add(Data);
                    var storage = driver.Scan(_database, "/");
                    // Where keeps only the two files this test wrote, because the root may hold
                    // other files too.
                    Assert.Equal(names, storage.ListDuplicatedFileRecords(0).Select(r => r.Path).Where(names.Contains).OrderBy(p => p));

                    // Removing data/sub before the rescan is what the bdd_path query below checks.
                    Directory.Delete(Path.Combine(Data, "sub"), true);
                    driver.Click("OnScan");
                    driver.WaitForJob();
                }
                using (var connection = new System.Data.SQLite.SQLiteConnection($"DataSource=\"{_database}\""))
                using (var cmd = connection.CreateCommand())
                {
                    connection.Open();
                    // Paths are looked up as the bare directory name 'sub'.
                    cmd.CommandText = "select count(*) from bdd_path where path = 'sub'";
                    Assert.Equal(0L, cmd.ExecuteScalar());     // the gone directory leaves the catalog too
                }
            }
            finally
            {
                // Runs even when an assertion fails, since these files lie outside the Folder that
                // Dispose removes.
                foreach (var name in names)
                    File.Delete(name);
            }
        }

        [Fact]
        public void FileThatIsNoCatalogIsReported()
        {
            // A 100-byte random file that is not a database.
            var text = _folder.File("notes.txt", Folder.Random(100, 7));
            using (var driver = ScanWithForm())
            {
                driver.Get<TextBox>("_textBoxProjectFile").Text = text;
                // The outer Answer's timer lives through the whole inner call, so it can press OK
                // on the message box that follows the Open dialog, and it returns that box's
                // title.
                Assert.Equal("Error", driver.Answer("OK", () => driver.Answer("Open", () => driver.Click("OnButtonLoad"))));
                Assert.Null(driver.Get<ScanStorage>("_storage"));     // the form as after New, not half of the former catalog
                Assert.Equal(0, driver.Get<DataGridView>("_gridFiles").RowCount);
                Assert.Equal("", driver.Get<TextBox>("_textBoxProjectFile").Text);

                driver.Get<TextBox>("_textBoxProjectFile").Text = text;
                // The same file named as the target for a new scan also ends in an error box after
                // Save is pressed.
                Assert.Equal("Error", driver.Answer("OK", () => driver.Answer("Save", () => driver.Click("OnScan"))));
            }
        }

        /// <summary>
        /// Removes the temp tree after each test.
        /// </summary>
        public void Dispose() => _folder.Dispose();
    }
}
