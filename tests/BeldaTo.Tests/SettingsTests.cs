/*
 * Tests for how scan paths and exclude patterns are made, stored and applied: by checking
 * directory tree nodes, by AddExcludePath, by dropping folders on the grids, and by FileSelector
 * deciding which files and directories are involved. Other tests parse small-file lengths through
 * the private static TryParseLength, check that an empty pattern and an unparsable length are
 * refused, and check that a strong hash method chosen for a new database stays with it. The
 * constructor makes a/one.bin and b/c/two.bin, so the tree under the temp root has a leaf
 * directory and one with a child. Each test gets its own Folder, which Dispose removes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class SettingsTests : IDisposable
    {
        readonly Folder _folder = new Folder();

        public SettingsTests()
        {
            _folder.File("a/one.bin", Folder.Random(5000, 1));
            _folder.File("b/c/two.bin", Folder.Random(5000, 2));
        }

        static TreeNode Expand(TreeNode node, string name)
        {
            // Expands the node and returns its one child with that text; Single throws when there
            // are none or several.
            node.Expand();
            return node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
        }

        static TreeNode Find(FormDriver driver, string path)
        {
            // Starts at the tree's "/" node and expands one segment at a time; RemoveEmptyEntries
            // drops the empty piece before the leading slash, so "/tmp/x" walks "tmp" and then
            // "x".
            var node = driver.Get<TreeView>("_tvDirectories").Nodes.Cast<TreeNode>().Single(n => n.Text == "/");
            foreach (var name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                node = Expand(node, name);
            return node;
        }

        /// <summary>
        /// Convert.ToString turns a null cell into an empty string, so empty cells compare as "".
        /// </summary>
        static string[] Column(DataGridView grid, int column) => grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToArray();

        [Fact]
        public void TreeChecksBecomeScanPathsAndExcludesThatLoadBack()
        {
            var database = Path.Combine(_folder.Root, "settings.bdd.db");
            using (var driver = new FormDriver())
            {
                var scanPaths = driver.Get<DataGridView>("_gridScanPaths");
                var excludes = driver.Get<DataGridView>("_gridExcludePatterns");
                var root = Find(driver, _folder.Root);
                var a = Expand(root, "a");
                var b = Expand(root, "b");

                // Checking the root makes it the one scan path and checks its children.
                root.Checked = true;
                Assert.Equal(new[] { _folder.Root }, Column(scanPaths, 0));
                Assert.True(a.Checked && b.Checked);

                b.Checked = false;
                Assert.Equal(new[] { _folder.Root + "/b/**" }, Column(excludes, 1));
                Assert.True(a.Checked && !b.Checked && !Expand(b, "c").Checked);

                // Checking b again removes that exclude, leaving the grid empty.
                b.Checked = true;
                Assert.Equal(0, excludes.RowCount);

                b.Checked = false;
                // After the pattern is flagged, the tree shows the kept subtree b as checked and a
                // as unchecked.
                excludes.Rows[0].Cells[0].Value = true;     // ^: keep the matching files only
                Assert.False(a.Checked);
                Assert.True(b.Checked);

                driver.Get<TextBox>("_tbSmallFileLength").Text = "1 M";
                driver.Get<CheckBox>("_cbExcludeHidden").Checked = false;
                // Gives the form a storage opened directly on the database, without a scan.
                driver.Set("_storage", new ScanStorage(database));
            }   // closing the window saves the settings

            using (var driver = new FormDriver())
            {
                driver.Get<TextBox>("_textBoxProjectFile").Text = database;
                // Loading the database through the Open dialog brings back the scan paths, the
                // flagged exclude, the length text and the hidden-file choice checked below.
                driver.Answer("Open", () => driver.Click("OnButtonLoad"));

                Assert.Equal(new[] { _folder.Root }, Column(driver.Get<DataGridView>("_gridScanPaths"), 0));
                var excludes = driver.Get<DataGridView>("_gridExcludePatterns");
                Assert.Equal(new[] { _folder.Root + "/b/**" }, Column(excludes, 1));
                Assert.True(Convert.ToBoolean(excludes.Rows[0].Cells[0].Value));
                Assert.Equal("1 M", driver.Get<TextBox>("_tbSmallFileLength").Text);
                Assert.False(driver.Get<CheckBox>("_cbExcludeHidden").Checked);
                Assert.True(Find(driver, _folder.Root + "/b").Checked);
            }
        }

        [Fact]
        public void AddExcludePathCases()
        {
            using (var driver = new FormDriver())
            {
                var scanPaths = driver.Get<DataGridView>("_gridScanPaths");
                var excludes = driver.Get<DataGridView>("_gridExcludePatterns");
                scanPaths.Rows.Add("/data");
                scanPaths.Rows.Add("/data/x/y");

                // AddExcludePath returns whether the pattern was added.
                Assert.True((bool)driver.Call("AddExcludePath", "/data/x/y/z/**"));
                Assert.False((bool)driver.Call("AddExcludePath", "/data/x/y/z/**"));     // already there
                Assert.True((bool)driver.Call("AddExcludePath", "/data/x/**"));          // /data/x/y stays a scan path of its own
                Assert.Equal(new[] { "/data/x/y/z/**", "/data/x/**" }, Column(excludes, 1));
                Assert.False((bool)driver.Call("AddExcludePath", "/data/x/w/**"));       // hidden by /data/x/** already
                Assert.True((bool)driver.Call("AddExcludePath", "/data/x/y/**"));        // the scan path itself goes
                Assert.Equal(new[] { "/data" }, Column(scanPaths, 0));
                Assert.Equal(new[] { "/data/x/**" }, Column(excludes, 1));               // nothing below it is left
                Assert.True((bool)driver.Call("AddExcludePath", "/data/readme.txt"));
                Assert.Equal("/data/readme.txt", excludes.Rows[1].Cells[1].Value);
            }
        }

        [Fact]
        public void FileSelectorAnswers()
        {
            // The arguments are scan paths, keep patterns (none here) and exclude patterns.
            var selector = new FileSelector(new[] { "/data", "/data/x/y" }, null, new[] { "/data/x/**", "**/*.tmp" });
            Assert.True(selector.IsFileInvolved("/data/a.txt"));
            Assert.False(selector.IsFileInvolved("/other/a.txt"));
            Assert.False(selector.IsFileInvolved("/data/x/a.txt"));
            Assert.True(selector.IsFileInvolved("/data/x/y/a.txt"));    // its own scan path wins over the exclude
            Assert.False(selector.IsFileInvolved("/data/a.tmp"));
            Assert.False(selector.IsDirectoryInvolved("/data/x"));
            Assert.True(selector.IsDirectoryInvolved("/data/x/y"));
            Assert.True(new FileSelector(new[] { "/data/" }, null, null).IsDirectoryInvolved("/data"));    // a scan path with its separator

            // With a keep pattern, only matching files count, and only directories leading to them
            // are involved.
            var keep = new FileSelector(new[] { "/data" }, new[] { "/data/keep/**" }, null);
            Assert.True(keep.IsFileInvolved("/data/keep/a.txt"));
            Assert.False(keep.IsFileInvolved("/data/a.txt"));
            Assert.True(keep.IsDirectoryInvolved("/data/keep"));
            Assert.False(keep.IsDirectoryInvolved("/data/other"));
        }

        [Fact]
        public void SmallFileLengthUnitsAndRefusal()
        {
            var parse = typeof(FormMain).GetMethod("TryParseLength", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string, long?> length = text =>
            {
                // The out parameter is read back from args[1] after Invoke; the 0L placeholder
                // gives it its long type.
                var args = new object[] { text, 0L };
                return (bool)parse.Invoke(null, args) ? (long?)args[1] : null;
            };
            // A bare unit letter multiplies by powers of 1000 and a unit with B by powers of 1024:
            // "4 K" is 4 × 1000, "4 KB" is 4 × 1024, and "2MB" is 2 × 1048576 = 2097152.
            Assert.Equal(4000L, length("4 K"));
            Assert.Equal(4096L, length("4 KB"));
            Assert.Equal(1000000L, length("1 M"));
            Assert.Equal(2097152L, length("2MB"));
            Assert.Equal(1000000000L, length("1 G"));
            Assert.Equal(1234L, length("1,234"));
            Assert.Null(length("abc"));

            using (var driver = new FormDriver())
            {
                var box = driver.Get<TextBox>("_tbSmallFileLength");
                box.Text = "abc";
                driver.Click("OnScan");
                // The box is marked OrangeRed and no storage is created, so the scan never
                // started.
                Assert.Equal(Color.OrangeRed, box.BackColor);
                Assert.Null(driver.Get<ScanStorage>("_storage"));
            }
        }

        [Fact]
        public void EmptyExcludePatternIsRefused()
        {
            using (var driver = new FormDriver())
            {
                var excludes = driver.Get<DataGridView>("_gridExcludePatterns");
                excludes.Rows.Add(false, "");
                // Arguments are column 1, the pattern column, and row 0, the empty row just added.
                var args = new DataGridViewCellCancelEventArgs(1, 0);
                driver.Call("OnGridExcludePatternsRowValidating", excludes, args);
                Assert.True(args.Cancel);
                Assert.NotEmpty(excludes.Rows[0].ErrorText);
            }
        }

        [Fact]
        public void DroppedFoldersBecomeScanPathsOrExcludes()
        {
            using (var driver = new FormDriver())
            {
                var a = Path.Combine(_folder.Root, "a");
                var file = Path.Combine(_folder.Root, "b/c/two.bin");
                // Wraps the paths as FileDrop data with Copy allowed and the effect starting at
                // None, so DragEnter must set it.
                Func<string[], DragEventArgs> drop = paths => new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);

                var enter = drop(new[] { a });
                driver.Call("OnGridExcludePatternsDragEnter", null, enter);
                Assert.Equal(DragDropEffects.Copy, enter.Effect);
                // The root and a file are dropped on the scan path grid; only the directory
                // becomes a scan path.
                driver.Call("OnGridScanPathsDragDrop", null, drop(new[] { _folder.Root, file }));
                Assert.Equal(new[] { _folder.Root }, Column(driver.Get<DataGridView>("_gridScanPaths"), 0));
                driver.Call("OnGridExcludePatternsDragDrop", null, drop(new[] { a, file }));
                Assert.Equal(new[] { a + "/**", file }, Column(driver.Get<DataGridView>("_gridExcludePatterns"), 1));
            }
        }

        [Fact]
        public void StrongHashChosenForANewDatabaseIsKept()
        {
            var database = Path.Combine(_folder.Root, "strong.bdd.db");
            using (var driver = new FormDriver())
            {
                var strong = driver.Get<CheckBox>("_cbStrongHash");
                var method = driver.Get<ComboBox>("_cbHashMethod");
                strong.Checked = true;
                // The handler enables the method list and preselects SHA256.
                driver.Click("OnUseStrongHashMethod");
                Assert.True(method.Enabled);
                Assert.Equal("SHA256", method.SelectedItem);
                method.SelectedItem = "SHA512";
                Assert.Equal("SHA512", driver.Scan(database, Path.Combine(_folder.Root, "a")).HashFunction);
                // After the scan, the strong-hash box is disabled.
                Assert.False(strong.Enabled);
            }
            using (var storage = new ScanStorage(database))
                Assert.Equal("SHA512", storage.HashFunction);
        }

        public void Dispose() => _folder.Dispose();
    }
}
