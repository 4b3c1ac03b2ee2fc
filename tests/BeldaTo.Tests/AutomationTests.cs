using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RALRAREX.Common;
using Xunit;

namespace RALRAREX.DeDuplicator.Tests
{
    public class AutomationTests : IDisposable
    {
        readonly Folder _folder = new Folder();

        /// <summary>
        /// Throws unless exactly one rule has this text.
        /// </summary>
        static ListViewItem Rule(ListView list, string text) => list.Items.Cast<ListViewItem>().Single(i => i.Text == text);

        // puts the checked rules first, in the given order, the others unchecked after them
        static void Order(ListView list, params string[] texts)
        {
            // Inserting at the top in reverse order leaves the rules in the given order.
            for (var i = texts.Length; 0 <= --i;)
            {
                var item = Rule(list, texts[i]);
                list.Items.Remove(item);
                list.Items.Insert(0, item);
            }
            foreach (ListViewItem item in list.Items)
                item.Checked = texts.Contains(item.Text);
        }

        /// <summary>
        /// All records share one hash. The day argument varies the date that the date rules
        /// compare.
        /// </summary>
        static ScanStorage.ViewFileRecord Record(long uid, string path, int day = 1, string hash = "H") =>
            new ScanStorage.ViewFileRecord(new ScanStorage.DataStorage(1, "/", "1234-5678", "/", DateTime.UtcNow, 3, false, true),
                uid, path, new DateTime(2020, 1, day), 1000, FileContentType.Other, uid, hash, 0, 0, 0, 1, uid, 0);

        static long[] Assess(FormDriver driver, FileSelector selector, params ScanStorage.ViewFileRecord[] group)
        {
            var args = new object[2];
            // The two out parameters of BuildFileRecordComparer come back in args.
            driver.Call("BuildFileRecordComparer", args);
            var resolver = new FileResolver(selector, (FileRecordComparer)args[0], (FileLinkGroupSelector[])args[1]);
            return resolver.AssessAction(group).Select(r => r.Action).ToArray();
        }

        [Fact]
        public void ApplyMarksTheRedundantFilesByTheCheckedRulesAndTheyLoadBack()
        {
            // Three copies of the same content make one duplicate group.
            var content = Folder.Random(9000, 1);
            _folder.File("data/top.bin", content);
            _folder.File("data/a/b/deep.bin", content);
            _folder.File("data/keep/k.bin", content);
            var database = Path.Combine(_folder.Root, "rules.bdd.db");

            using (var driver = new FormDriver())
            {
                var storage = driver.Scan(database, Path.Combine(_folder.Root, "data"));
                var list = driver.Get<ListView>("_listRules");
                Func<string, long> action = name => storage.ListDuplicatedFileRecords(0).Single(r => r.Path.EndsWith(name)).Action;

                Rule(list, "Retain file with deeper path").Checked = true;
                driver.Click("OnButtonApplyRules");
                // The deeper-path rule keeps deep.bin at 0 and marks the other two -2.
                Assert.Equal(new[] { 0L, -2L, -2L }, new[] { action("deep.bin"), action("top.bin"), action("k.bin") });
                Assert.Same(driver.Get<TabPage>("_tabPageDuplicates"), driver.Get<TabControl>("_tabControl").SelectedTab);

                // Enter on "Press ENTER to add Retain match pattern", type the pattern, Enter
                var press = Rule(list, "Press ENTER to add Retain match pattern");
                driver.Call("OnListViewRulesAfterLabelEdit", list, new LabelEditEventArgs(press.Index, "**/keep/**"));
                var pattern = Rule(list, "Retain match pattern <**/keep/**>");
                Assert.True(pattern.Checked);
                // The new rule comes back checked and sits just above the entry line, which has
                // moved down by one.
                Assert.Equal(press.Index - 1, pattern.Index);
                driver.Call("OnListViewRulesAfterLabelEdit", list, new LabelEditEventArgs(list.Items.IndexOf(press) + 1, ""));   // nothing to add
                Assert.Equal(21, list.Items.Count);

                driver.Get<TabControl>("_tabControl").SelectedTab = driver.Get<TabPage>("_tabPageAutomation");
                driver.Pump();
                list.FocusedItem = pattern;
                // Shift+Up moves the focused rule up one place. The 20-step cap bounds the loop.
                for (var i = 0; i < 20 && pattern.Index > 0; i++)
                    driver.Call("OnListViewRulesKeyDown", list, new KeyEventArgs(Keys.Shift | Keys.Up));
                // With the pattern now first, the copy under keep wins over the deeper one.
                driver.Click("OnButtonApplyRules");
                Assert.Equal(new[] { -2L, -2L, 0L }, new[] { action("deep.bin"), action("top.bin"), action("k.bin") });
            }

            // A second form that loads the same database gets the rule order and the checks back.
            using (var driver = new FormDriver())
            {
                driver.Get<TextBox>("_textBoxProjectFile").Text = database;
                driver.Answer("Open", () => driver.Click("OnButtonLoad"));
                var items = driver.Get<ListView>("_listRules").Items.Cast<ListViewItem>().ToList();
                Assert.Equal("Retain match pattern <**/keep/**>", items[0].Text);
                Assert.Equal("Retain file with deeper path", items[1].Text);
                Assert.Equal(2, items.Count(i => i.Checked));
            }
        }

        [Fact]
        public void RulesDecideInTheirOrder()
        {
            using (var driver = new FormDriver())
            {
                var list = driver.Get<ListView>("_listRules");
                var selector = new FileSelector(new[] { "/" }, null, null);
                // The depths are 2, 1 and 4 and the days are 1, 2 and 3. Each order below keeps
                // the file that its first rule picks.
                Func<ScanStorage.ViewFileRecord[]> group = () => new[] { Record(1, "/a/bb/x.bin", 1), Record(2, "/a/longer_name.bin", 2), Record(3, "/a/b/c/d/y.bin", 3) };

                Order(list, "Retain file with shallower path", "Retain file with younger creation date");
                // The shallowest path keeps record 2.
                Assert.Equal(new[] { -2L, 0L, -2L }, Assess(driver, selector, group()));

                Order(list, "Retain file with younger creation date", "Retain file with shallower path");
                // The youngest date, day 3, keeps record 3.
                Assert.Equal(new[] { -2L, -2L, 0L }, Assess(driver, selector, group()));

                Order(list, "Retain file with longer name");
                // "longer_name" is the longest name, so record 2 is kept.
                Assert.Equal(new[] { -2L, 0L, -2L }, Assess(driver, selector, group()));

                Order(list, "Retain file with older creation date", "Retain file with deeper path");
                // The oldest date keeps record 1 before depth is looked at.
                Assert.Equal(new[] { 0L, -2L, -2L }, Assess(driver, selector, group()));
            }
        }

        [Fact]
        public void LinkSelectorsAndFilesOutsideTheSelection()
        {
            using (var driver = new FormDriver())
            {
                var list = driver.Get<ListView>("_listRules");
                var press = Rule(list, "Press ENTER to add LINK match pattern");
                driver.Call("OnListViewRulesAfterLabelEdit", list, new LabelEditEventArgs(press.Index, "**/link/**"));
                Order(list, "LINK match pattern <**/link/**>", "Retain file with shorter path");

                var actions = Assess(driver, new FileSelector(new[] { "/" }, null, new[] { "/other/**" }),
                    Record(1, "/a/k.bin"), Record(2, "/a/link/l.bin"), Record(3, "/b/link/m.bin"), Record(4, "/a/plain.bin"), Record(5, "/other/o.bin"));
                Assert.Equal(new[] { 0L, 2L, 2L, -2L, 0L }, actions);   // the matching files linked to one of them, the last one not selected

                var mismatch = Rule(list, "Press ENTER to add LINK mismatch pattern");
                driver.Call("OnListViewRulesAfterLabelEdit", list, new LabelEditEventArgs(mismatch.Index, "**/x/**"));
                driver.Call("OnListViewRulesAfterLabelEdit", list, new LabelEditEventArgs(mismatch.Index, "**/y/**"));
                // Both exclusions apply together ahead of the path rule.
                Order(list, "LINK mismatch pattern <**/x/**>", "LINK mismatch pattern <**/y/**>", "Retain file with shorter path");

                actions = Assess(driver, new FileSelector(new[] { "/" }, null, null),
                    Record(1, "/a/k.bin"), Record(2, "/x/l.bin"), Record(3, "/y/m.bin"), Record(4, "/b/n.bin"));
                Assert.Equal(new[] { 1L, 0L, 0L, 1L }, actions);     // a file that matches either exclusion is not linked
            }
        }

        [Fact]
        public void DirectoryLevelCountsUnixAndWindowsPaths()
        {
            // A file at the root is level 0, and a path without a separator is -1.
            Assert.Equal(0, PathUtil.DirectoryLevel("/f.bin"));
            Assert.Equal(2, PathUtil.DirectoryLevel("/a/b/f.bin"));
            Assert.Equal(-1, PathUtil.DirectoryLevel("f.bin"));
            Assert.Equal(-1, PathUtil.DirectoryLevel("c" + Path.VolumeSeparatorChar));     // a drive alone
        }

        public void Dispose() => _folder.Dispose();
    }
}
