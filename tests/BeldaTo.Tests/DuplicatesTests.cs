using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class DuplicatesTests : IDisposable
    {
        readonly Folder _folder = new Folder();
        readonly string _database;
        /// <summary>
        /// each content has its own seed; files written from one seed are byte-equal copies
        /// </summary>
        readonly byte[] _small = Folder.Random(50000, 2);

        public DuplicatesTests()
        {
            _database = Path.Combine(_folder.Root, "marks.bdd.db");
            var big = Folder.Random(60000, 1);
            foreach (var name in new[] { "k1.bin", "k2.bin", "k3.bin" })
                _folder.File("data/" + name, big);
            _folder.File("data/s1.bin", _small);
            _folder.File("data/s2.bin", _small);
            _folder.File("data/u.bin", Folder.Random(70000, 3));
            // trashed files land under $XDG_DATA_HOME/Trash, so pointing it into the test folder
            // keeps the Recycle Bin there
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_folder.Root, "share"));
        }

        string Data(string name) => Path.Combine(_folder.Root, "data", name);

        static string Inode(string path)
        {
            // equal inode numbers mean the two paths are hard links of one file
            using (var stat = Process.Start(new ProcessStartInfo("stat", $"-c %i \"{path}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                return stat.StandardOutput.ReadToEnd().Trim();
        }

        // selects the grid rows of the named files
        static void Select(FormDriver driver, params string[] names)
        {
            var grid = driver.Get<DataGridView>("_gridFiles");
            grid.ClearSelection();
            for (var i = 0; i < grid.RowCount; i++)
            {
                // GetFileRecord counts rows from 1 while the grid counts from 0
                var record = (ScanStorage.ViewFileRecord)driver.Call("GetFileRecord", 1 + i);
                grid.Rows[i].Selected = names.Contains(Path.GetFileName(record.Path));
            }
        }

        /// <summary>
        /// the values these tests expect: 0 no mark, -2 marked Delete, -1 deleted, a record's UID
        /// for Hard Link to that record
        /// </summary>
        static long Action(ScanStorage storage, string name) => storage.ListDuplicatedFileRecords(0).Single(r => Path.GetFileName(r.Path) == name).Action;

        static long Uid(ScanStorage storage, string name) => storage.ListDuplicatedFileRecords(0).Single(r => Path.GetFileName(r.Path) == name).UID;

        // k2 marked Delete, s2 marked Hard Link to s1
        FormDriver ScanAndMark()
        {
            var driver = new FormDriver();
            driver.Scan(_database, Path.Combine(_folder.Root, "data"));
            Select(driver, "k2.bin");
            driver.Click("OnMarkDelete");
            Select(driver, "s1.bin", "s2.bin");
            driver.Click("OnMarkHardLink");
            return driver;
        }

        [Fact]
        public void MarksAreStoredListedBackAndCarriedOutInTheRecycleBin()
        {
            using (var driver = ScanAndMark())
            {
                Select(driver, "k3.bin");
                // Space pressed twice leaves k3 where it began, with no mark
                driver.Call("OnGridFilesKeyDown", null, new KeyEventArgs(Keys.Space));   // Space toggles Delete
                driver.Call("OnGridFilesKeyDown", null, new KeyEventArgs(Keys.Space));
            }

            // a second form, so the marks must come back from the database file, not the first
            // form's memory
            using (var driver = new FormDriver())
            {
                driver.Get<TextBox>("_textBoxProjectFile").Text = _database;
                driver.Answer("Open", () => driver.Click("OnButtonLoad"));
                var storage = driver.Get<ScanStorage>("_storage");
                Assert.Equal("6", driver.Get<TextBox>("_tbStatQTotal").Text);     // statistics and volumes come back too
                Assert.Equal(1, driver.Get<DataGridView>("_gridVolumes").RowCount);
                Assert.Equal(-2L, Action(storage, "k2.bin"));
                Assert.Equal(0L, Action(storage, "k3.bin"));
                // both files of the pair carry s1's UID, s1 included
                Assert.Equal(Uid(storage, "s1.bin"), Action(storage, "s1.bin"));
                Assert.Equal(Uid(storage, "s1.bin"), Action(storage, "s2.bin"));

                // the confirmation is answered Yes; the trashed file's Action then turns from -2
                // to -1
                driver.Answer("Yes", () => driver.Click("OnMoveFilesToRecycleBin"));

                Assert.False(File.Exists(Data("k2.bin")));
                Assert.True(File.Exists(Path.Combine(_folder.Root, "share/Trash/files/k2.bin")));
                Assert.Equal(-1L, Action(storage, "k2.bin"));
                // the Hard Link mark is carried out too, and s2 keeps its bytes
                Assert.Equal(Inode(Data("s1.bin")), Inode(Data("s2.bin")));
                Assert.Equal(_small, File.ReadAllBytes(Data("s2.bin")));
            }
        }

        [Fact]
        public void FunctionKeysOfTheMenusMarkOnTheDuplicatesTabOnly()
        {
            using (var driver = ScanAndMark())
            {
                var storage = driver.Get<ScanStorage>("_storage");
                Select(driver, "k3.bin");
                // F6 marks Delete and F5 clears the mark while the Duplicates tab is shown
                driver.Call("FormMain_KeyDown", null, new KeyEventArgs(Keys.F6));
                Assert.Equal(-2L, Action(storage, "k3.bin"));
                driver.Call("FormMain_KeyDown", null, new KeyEventArgs(Keys.F5));
                Assert.Equal(0L, Action(storage, "k3.bin"));

                // on any other tab the same key must leave the mark alone
                driver.Get<TabControl>("_tabControl").SelectedTab = driver.Get<TabPage>("_tabPageProgress");
                driver.Call("FormMain_KeyDown", null, new KeyEventArgs(Keys.F6));
                Assert.Equal(0L, Action(storage, "k3.bin"));
            }
        }

        [Fact]
        public void RemoveCarriesOutMarksButTouchesNoChangedFile()
        {
            using (var driver = ScanAndMark())
            {
                var storage = driver.Get<ScanStorage>("_storage");
                // No cancels: the file stays and so does its mark
                driver.Answer("No", () => driver.Click("OnDeleteFiles"));
                Assert.True(File.Exists(Data("k2.bin")));
                Assert.Equal(-2L, Action(storage, "k2.bin"));

                Select(driver, "k1.bin");
                driver.Click("OnMarkDelete");
                // k1 is rewritten after being marked, so the removal must skip it
                File.WriteAllBytes(Data("k1.bin"), Folder.Random(60000, 9));    // changed since the scan

                driver.Answer("Yes", () => driver.Click("OnDeleteFiles"));

                Assert.False(File.Exists(Data("k2.bin")));
                Assert.True(File.Exists(Data("k1.bin")));
                Assert.Equal(Inode(Data("s1.bin")), Inode(Data("s2.bin")));
                Assert.Equal(_small, File.ReadAllBytes(Data("s2.bin")));
            }
        }

        [Fact]
        public void ReportsHoldTheirRows()
        {
            using (var driver = ScanAndMark())
            {
                Func<string, string, string[]> report = (handler, name) =>
                {
                    var path = Path.Combine(_folder.Root, name);
                    driver.Get<SaveFileDialog>("_dialogSaveReport").FileName = path;
                    driver.Answer("Save", () => driver.Click(handler));
                    return File.ReadAllLines(path);
                };

                // six lines: the header and one row per duplicate, k1 to k3 plus s1 and s2
                var csv = report("OnReportDuplicate", "duplicate.csv");
                Assert.StartsWith("Group,Length,Timestamp,Path", csv[0]);
                Assert.Equal(6, csv.Length);
                // group 1 is the 60000 byte triple, group 2 the 50000 byte pair
                Assert.Contains(csv, l => l.Contains("k2.bin") && l.EndsWith(",\"Delete\"") && l.StartsWith("1,60000,"));
                Assert.Contains(csv, l => l.Contains("s2.bin") && l.EndsWith(",\"Keep\"") && l.StartsWith("2,50000,"));

                var txt = report("OnReportUnique", "unique.txt");
                Assert.Equal(2, txt.Length);
                // u.bin, the only unique file, is on the second line
                Assert.Contains("u.bin", txt[1]);

                var bat = report("OnReportAll", "all.bat");
                // only k2 has a Delete mark, so there is one @del line; other files appear as @rem
                Assert.Single(bat, l => l.StartsWith("@del "));
                Assert.Contains(bat, l => l == "@del \"" + Data("k2.bin") + "\"");
                Assert.Contains(bat, l => l == "@rem \"" + Data("u.bin") + "\"");
                // one @rem Group line for each of the two groups
                Assert.Equal(2, bat.Count(l => l.StartsWith("@rem Group: ")));
            }
        }

        public void Dispose() => _folder.Dispose();
    }
}
