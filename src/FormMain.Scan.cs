/*
 * Manages the main window's scan setup and scan runs. Two grids hold scan paths and exclude
 * patterns; a checked inverse column turns an exclude row into a keep pattern. A FileSelector,
 * built from those grids only when needed, decides which directories in the drive tree show as
 * checked, and checking or unchecking a tree node edits the grids in turn. Bit 0x01 of _status
 * marks a check-state update made by the code, which the tree's check handler ignores; bit 0x02
 * marks a running background job, during which grid edits, drops and user checks are refused.
 * Loading a project opens a ScanStorage and refills the form from its stored configuration, while
 * scanning saves that configuration and chains scan, catalog, hash, cleanup and grouping steps as
 * task continuations that end in AfterScanCompleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RALRAREX.Common;

namespace RALRAREX.DeDuplicator
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Adds a directory exclude ("dir\**") or a plain pattern to the exclude grid. When the
        /// excluded directory is itself a scan path, it removes that scan path instead. Returns
        /// false when the pattern is already listed or already covered. leafstart is the index of
        /// the last separator, so for "C:\Data\Old\**" it is 11 and path[0..11] is the directory
        /// "C:\Data\Old".
        /// </summary>
        private bool AddExcludePath(string path)
        {
            int leafstart = path.LastIndexOf(Path.DirectorySeparatorChar);

            // True only when the path ends in a separator followed by "**", so it names a whole
            // directory tree rather than a file pattern.
            bool recurse = (path.Length - 3 == leafstart) && (path[leafstart + 1] == '*') && (path[leafstart + 2] == '*');

            int scanIndex;

            // scanIndex receives the grid row of the longest scan path that equals or contains the
            // directory part, or -1 when there is none.
            string basePath = FindScanBasePath(path, leafstart, out scanIndex);

            // basePath is at most leafstart + 1 long, and leafstart <= basePath.Length holds only
            // when basePath is the directory itself, with or without a trailing separator. For
            // example, scan path "C:\Photos" with pattern "C:\Photos\**" gives leafstart 9, so the
            // scan row is dropped rather than adding an exclude that would cancel it.
            if (recurse && basePath != null && leafstart <= basePath.Length)
            {
                _gridScanPaths.Rows.RemoveAt(scanIndex);
                _gridScanPaths.ClearSelection();
            }
            else
            {
                // The duplicate test ignores case and also matches keep (inverse) rows with the
                // same text.
                if (0 <= IndexOfExcludePattern(path))
                {
                    return false;
                }

                // Longest non-inverse directory pattern that already covers this directory, as
                // found by FindExcludePath.
                var excludePath = FindExcludePath(path, leafstart);

                if (excludePath != null)
                {
                    // The directory is already excluded and lies under no scan path, so another
                    // exclude would change nothing.
                    if (basePath == null)
                    {
                        return false;
                    }

                    // basePath.Length + 3 is the length of "basePath\**", so a longer covering
                    // pattern sits below the scan base. For example, scan "D:\A" (length 4) and
                    // exclude "D:\A\B\**" (length 9) reject "D:\A\B\C\**" because 7 < 9. A
                    // covering pattern no deeper than the scan base does not stop the new row from
                    // being added.
                    if (basePath.Length + 3 < excludePath.Length)
                    {
                        return false;
                    }
                }

                // The inverse cell of the new row stays empty, which Convert.ToBoolean reads as
                // false, so the row counts as an exclude.
                DataGridViewRow row = new DataGridViewRow();

                row.CreateCells(_gridExcludePatterns);

                row.Cells[_colExcludePattern.Index].Value = path;

                _gridExcludePatterns.Rows.Add(row);
            }

            // Once a directory exclude is added or its scan path is removed, deeper directory
            // excludes below it are redundant. The exception is one whose own scan base lies
            // inside this directory.
            if (recurse)
            {
                int ip = _colExcludePattern.Index;

                int ii = _colExcludeInverse.Index;

                // Walks rows from the bottom so that RemoveAt never shifts a row still to be
                // visited.
                scanIndex = _gridExcludePatterns.RowCount;

                while (0 <= --scanIndex)
                {
                    if (_gridExcludePatterns.NewRowIndex != scanIndex && !Convert.ToBoolean(_gridExcludePatterns[ii, scanIndex].Value))
                    {
                        string p = (string)_gridExcludePatterns[ip, scanIndex].Value;

                        // Takes only non-inverse "\**" patterns whose directory lies strictly
                        // under this directory. The row just added has p.Length - 3 == leafstart,
                        // so the first test skips it.
                        if (leafstart < p.Length - 3 && p[p.Length - 1] == '*' && p[p.Length - 2] == '*' && p[p.Length - 3] == Path.DirectorySeparatorChar && IsSubPath(path, leafstart, p))
                        {
                            // If the scan path covering the nested exclude lies inside the
                            // directory being excluded, the nested exclude still trims that scan
                            // path and is kept.
                            string pb = FindScanBasePath(p, p.Length - 3);

                            if (pb == null || IsSubPath(path, leafstart, pb) == false)
                            {
                                _gridExcludePatterns.Rows.RemoveAt(scanIndex);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds "subpath\**" only when subpath lies strictly below path and no existing directory
        /// exclude already covers subpath.
        /// </summary>
        private void ExcludeSubPath(string path, string subpath)
        {
            if (IsSubPath(path, path.Length, subpath) && FindExcludePath(subpath, subpath.Length) == null)
            {
                DataGridViewRow row = new DataGridViewRow();

                row.CreateCells(_gridExcludePatterns);

                row.Cells[_colExcludePattern.Index].Value = subpath + Path.DirectorySeparatorChar + "**";

                _gridExcludePatterns.Rows.Add(row);
            }
        }

        /// <summary>
        /// Brings the check boxes of an expanded node's loaded children in line with the current
        /// FileSelector. It descends only into children whose state changed, so the subtree of an
        /// unchanged child is not visited. Collapsed nodes are left as they are. The caller holds
        /// bit 0x01, so the Checked writes do not re-enter OnTreeViewDirectoriesAfterCheck.
        /// </summary>
        private void UpdateSubNodesSelection(TreeNode node, string path)
        {
            if (node.IsExpanded)
            {
                for (var sub = node.FirstNode; sub != null; sub = sub.NextNode)
                {
                    string subpath = Path.Combine(path, sub.Text);

                    if (sub.Checked != _fileSelector.IsDirectoryInvolved(subpath))
                    {
                        sub.Checked = !sub.Checked;

                        UpdateSubNodesSelection(sub, subpath);
                    }
                }
            }
        }

        /// <summary>
        /// Like UpdateSubNodesSelection, but sets every child and always recurses through expanded
        /// levels, for use after the whole pattern set changed.
        /// </summary>
        private void UpdateAllSubNodesSelection(TreeNode node, string path)
        {
            if (node.IsExpanded)
            {
                for (var sub = node.FirstNode; sub != null; sub = sub.NextNode)
                {
                    string subpath = Path.Combine(path, sub.Text);

                    sub.Checked = _fileSelector.IsDirectoryInvolved(subpath);

                    UpdateAllSubNodesSelection(sub, subpath);
                }
            }
        }

        /// <summary>
        /// Recomputes the check state of every loaded tree node. keepResolver = true reuses a
        /// FileSelector the caller has just built; false rebuilds it from the grids.
        /// </summary>
        private void UpdateAllNodesSelection(bool keepResolver = false)
        {
            // The assignment sets bit 0x01 before the test, so the body always runs with check
            // events suppressed, and the finally clears the bit even if building the selector
            // throws.
            if ((_status |= 1) != 0)
            {
                try
                {
                    if (keepResolver == false)
                    {
                        _fileSelector = null;
                    }

                    PrepareFileSelector();

                    foreach (TreeNode node in _tvDirectories.Nodes)
                    {
                        // Root nodes carry the drive name, such as "C:\", which is already a full
                        // path.
                        node.Checked = _fileSelector.IsDirectoryInvolved(node.Text);

                        UpdateAllSubNodesSelection(node, node.Text);
                    }
                }
                finally
                {
                    _status &= ~1;
                }
            }
        }

        /// <summary>
        /// True when subpath is longer than pathLength, starts with path[0..pathLength] ignoring
        /// case, and the boundary falls on a separator (either the last compared character of path
        /// or the next character of subpath). Only the first pathLength characters of path are
        /// used, so path may carry a trailing "\**". For example, "C:\A" with length 4 accepts
        /// "C:\A\B" but rejects "C:\AB", and root "C:\" with length 3 accepts any longer path on
        /// that drive.
        /// </summary>
        private static bool IsSubPath(string path, int pathLength, string subpath)
        {
            if (pathLength < subpath.Length)
            {
                if (Path.DirectorySeparatorChar == path[pathLength - 1] || Path.DirectorySeparatorChar == subpath[pathLength])
                {
                    return 0 == String.Compare(path, 0, subpath, 0, pathLength, true);
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a node's file-system path by joining ancestor texts from the drive root down.
        /// AddNode recurses to the root first and returns whether the text it appended lacks a
        /// trailing separator, so a separator is inserted only where needed. For example, "C:\",
        /// "Users" and "Me" yield "C:\Users\Me" with no doubled separator after the drive.
        /// </summary>
        private static string CompoundFullPath(TreeNode node)
        {
            if (node.Level == 0)
            {
                return node.Text;
            }

            System.Text.StringBuilder buffer = new System.Text.StringBuilder();

            Func<TreeNode, bool> AddNode = null;

            AddNode = (n) => 
            {
                if (n.Parent != null && AddNode(n.Parent))
                {
                    buffer.Append(System.IO.Path.DirectorySeparatorChar);
                }

                string s = n.Text;

                buffer.Append(s);

                return s[s.Length - 1] != System.IO.Path.DirectorySeparatorChar;
            };

            AddNode(node);

            return buffer.ToString();
        }

        /// <summary>
        /// Bit 0x02 of _status is set when a scan or resolve chain starts and cleared in
        /// AfterScanCompleted.
        /// </summary>
        private bool InBackgroundProcessing
        {
            get { return (_status & 0x02) != 0; }
        }

        /// <summary>
        /// Returns the default when the key is missing or its text is not a value bool.TryParse
        /// accepts, such as "True" or "false".
        /// </summary>
        private static bool ParseBool(Dictionary<string, string> dict, string key, bool defaultValue)
        {
            string value;

            bool result;

            return dict.TryGetValue(key, out value) && bool.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Returns the stored text, even when empty, and falls back only when the key is absent.
        /// </summary>
        private static string ParseString(Dictionary<string, string> dict, string key, string defaultValue)
        {
            string value;

            return dict.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Builds the FileSelector from the grids only when none is cached. Code that changes the
        /// grids sets _fileSelector to null, directly or through UpdateAllNodesSelection, so that
        /// the next call rebuilds it. The new-row placeholder is skipped, and rows with the inverse
        /// column checked become keep patterns.
        /// </summary>
        private FileSelector PrepareFileSelector()
        {
            if (_fileSelector == null)
            {
                List<string> scanPaths = new List<string>();
                List<string> keepPatterns = new List<string>();
                List<string> excludePatterns = new List<string>();

                for (int i = 0; i < _gridScanPaths.RowCount; ++i)
                {
                    if (i != _gridScanPaths.NewRowIndex)
                    {
                        // Convert.ToString turns an empty cell into an empty string, so such a row
                        // still adds an entry.
                        scanPaths.Add(Convert.ToString(_gridScanPaths[_colDirectoryPath.Index, i].Value));
                    }
                }

                for (int i = 0; i < _gridExcludePatterns.RowCount; ++i)
                {
                    if (i != _gridExcludePatterns.NewRowIndex)
                    {
                        string p = Convert.ToString(_gridExcludePatterns[_colExcludePattern.Index, i].Value);

                        if (Convert.ToBoolean(_gridExcludePatterns[_colExcludeInverse.Index, i].Value))
                        {
                            keepPatterns.Add(p);
                        }
                        else
                        {
                            excludePatterns.Add(p);
                        }
                    }
                }

                _fileSelector = new FileSelector(scanPaths.ToArray(), keepPatterns.ToArray(), excludePatterns.ToArray());
            }

            return _fileSelector;
        }

        /// <summary>
        /// Overload for callers that do not need the row index.
        /// </summary>
        private string FindScanBasePath(string path, int length)
        {
            int rowIndex;

            return FindScanBasePath(path, length, out rowIndex);
        }

        /// <summary>
        /// Returns the longest non-empty scan path that equals path[0..length] (optionally with a
        /// trailing separator) or contains it at a separator boundary, compared ignoring case,
        /// together with its row. Returns null and -1 when none fits.
        /// </summary>
        private string FindScanBasePath(string path, int length, out int rowIndex)
        {
            string result = null;

            rowIndex = -1;

            for (int i = 0; i < _gridScanPaths.RowCount; ++i)
            {
                string s = i == _gridScanPaths.NewRowIndex ? null : Convert.ToString(_gridScanPaths[_colDirectoryPath.Index, i].Value);

                // Once a match exists, shorter or equal candidates are skipped, so the longest one
                // wins regardless of row order. For example, with rows "C:\" and "C:\Data" and
                // path "C:\Data\Old" (length 11), both match and "C:\Data" is returned. A row
                // "C:\Dat" would not match, because path[6] is 'a' rather than a separator.
                if (string.IsNullOrEmpty(s) || (result != null && s.Length <= result.Length))
                {
                    continue;
                }

                // the scan path equals path[0..length] or contains it
                if ((s.Length == length || (s.Length == length + 1 && s[length] == Path.DirectorySeparatorChar)
                        || (s.Length < length && (s[s.Length - 1] == Path.DirectorySeparatorChar || path[s.Length] == Path.DirectorySeparatorChar)))
                    && 0 == String.Compare(s, 0, path, 0, s.Length, true))
                {
                    result = s;
                    rowIndex = i;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the longest non-inverse directory pattern whose directory part (the pattern
        /// length minus its last three characters) gives a full or sub match with path[0..length]
        /// under PathUtil.PatternMatch. Returns null when none does.
        /// </summary>
        private string FindExcludePath(string path, int length)
        {
            string directory = path.Substring(0, length);

            string result = null;

            for (int i = 0; i < _gridExcludePatterns.RowCount; ++i)
            {
                if (i == _gridExcludePatterns.NewRowIndex || Convert.ToBoolean(_gridExcludePatterns[_colExcludeInverse.Index, i].Value))
                {
                    continue;
                }

                string p = Convert.ToString(_gridExcludePatterns[_colExcludePattern.Index, i].Value);

                if (FileSelector.IsSubDirectoryPattern(p) && (result == null || result.Length < p.Length)
                    && (PathUtil.PatternMatch(directory, p, p.Length - 3) & (PathUtil.MatchResult.SubMatch | PathUtil.MatchResult.FullMatch)) != 0)
                {
                    result = p;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the row of the first pattern equal to the given text ignoring case, keep rows
        /// included, or -1 when there is none.
        /// </summary>
        private int IndexOfExcludePattern(string pattern)
        {
            for (int i = 0; i < _gridExcludePatterns.RowCount; ++i)
            {
                if (i != _gridExcludePatterns.NewRowIndex && string.Equals(Convert.ToString(_gridExcludePatterns[_colExcludePattern.Index, i].Value), pattern, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Lists each drive as a root node with a placeholder child, and adds a "Catalog" menu
        /// entry for every ready removable or optical drive.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            InitListViewRules();

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                bool removable = drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.CDRom;

                // Image 1 is used for removable and CD drives, 2 for network drives and 0 for all
                // others.
                int image = removable ? 1 : drive.DriveType == DriveType.Network ? 2 : 0;

                TreeNode node = new TreeNode(drive.Name, image, image);

                node.Nodes.Add(new TreeNode()); // listed on first expand

                _tvDirectories.Nodes.Add(node);

                if (removable && drive.IsReady)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem("Catalog " + drive.Name);

                    // The Tag carries the drive root, which OnScan uses to limit the scan to
                    // directories on that drive.
                    item.Tag = drive.RootDirectory.FullName;

                    item.Click += OnScan;

                    _contextMenuScan.Items.Add(item);
                }
            }

            UpdateAllNodesSelection();
        }

        /// <summary>
        /// Cancels any running chain and waits for it while pumping messages, then saves the
        /// configuration and releases the storage.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (_cancellationSource != null)
            {
                _cancellationSource.Cancel();
            }

            // the job ends through the UI thread
            while (_task != null && !_task.IsCompleted)
            {
                // RefreshStatistics and AfterScanCompleted call Invoke onto this thread, so a
                // plain blocking wait would keep the chain from finishing. DoEvents lets those
                // calls run.
                Application.DoEvents();

                Thread.Sleep(10);
            }

            if (_storage != null)
            {
                // Saving waits until the chain is done, so background steps are no longer using
                // the storage.
                SaveConfiguration();

                _storage.Dispose();

                _storage = null;
            }
        }

        /// <summary>
        /// Escape stops a running job whenever the stop button is enabled. F2 to F8 act only on the
        /// duplicates tab, and only while viewing and marking are enabled; any other key there is
        /// left unhandled.
        /// </summary>
        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape && _buttonStop.Enabled)
            {
                e.Handled = true;

                OnButtonStopScan(_buttonStop, EventArgs.Empty);
            }
            else if (_tabControl.SelectedTab == _tabPageDuplicates && _buttonView.Enabled && _buttonMark.Enabled)
            {
                // the keys that the menu items of the Open and Hold buttons show
                e.Handled = true;

                switch (e.KeyData)
                {
                    case Keys.F2: OnShowPreview(sender, EventArgs.Empty); break;
                    case Keys.F3: OnShowFile(sender, EventArgs.Empty); break;
                    case Keys.F4: OnShowFileDirectory(sender, EventArgs.Empty); break;
                    case Keys.F5: OnMarkHold(sender, EventArgs.Empty); break;
                    case Keys.F6: OnMarkDelete(sender, EventArgs.Empty); break;
                    case Keys.F8: OnMarkHardLink(sender, EventArgs.Empty); break;
                    default: e.Handled = false; break;
                }
            }
        }

        /// <summary>
        /// Clicking the button face runs the drop-down item returned by FollowDropDownItem, if
        /// there is one.
        /// </summary>
        private void OnSplitButtonClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = ((RALRAREX.WinForms.SplitButton)sender).FollowDropDownItem;

            if (item != null)
            {
                item.PerformClick();
            }
        }

        /// <summary>
        /// On first expand, replaces the placeholder child with the real sub-directories, sorted by
        /// name ignoring case. Each one gets its own placeholder and a check state from the
        /// FileSelector. A single child with empty text marks a node that has never been listed.
        /// </summary>
        private void OnTreeViewDirectoriesExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;

            if (node.Nodes.Count == 1 && node.Nodes[0].Text.Length == 0)
            {
                string path = CompoundFullPath(node);

                // The placeholder is removed before listing, so if listing fails the node stays
                // empty and is not listed again on later expands.
                node.Nodes.Clear();

                try
                {
                    foreach (DirectoryInfo directory in new DirectoryInfo(path).GetDirectories().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        TreeNode sub = new TreeNode(directory.Name, 3, 3);

                        sub.Nodes.Add(new TreeNode());

                        // PrepareFileSelector is called for each child but builds the selector
                        // only on the first call.
                        sub.Checked = PrepareFileSelector().IsDirectoryInvolved(Path.Combine(path, sub.Text));

                        node.Nodes.Add(sub);
                    }
                }
                catch (Exception)
                {
                    // an unreadable directory shows no sub-directories
                }
            }

            // Non-root nodes show image 4 while expanded and image 3 when collapsed; drive nodes
            // keep their drive image.
            if (node.Level > 0)
            {
                node.ImageIndex = node.SelectedImageIndex = 4;
            }
        }

        private void OnTreeViewDirectoriesCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Level > 0)
            {
                e.Node.ImageIndex = e.Node.SelectedImageIndex = 3;
            }
        }

        /// <summary>
        /// Refuses user check changes while a job runs. Changes made with bit 0x01 set come from
        /// the code itself and are let through.
        /// </summary>
        private void OnTreeViewDirectoriesBeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = (_status & 1) == 0 && InBackgroundProcessing;
        }

        /// <summary>
        /// Turns a user's check into a grid edit. Checking removes a matching directory exclude, or
        /// else adds the directory as a scan path; unchecking adds "dir\**" through AddExcludePath.
        /// The selector is then rebuilt and the node's box set to what it reports, so the box shows
        /// the selector's view even if the edit changed nothing. Bit 0x01 is held throughout so the
        /// resulting Checked writes do not re-enter this handler.
        /// </summary>
        private void OnTreeViewDirectoriesAfterCheck(object sender, TreeViewEventArgs e)
        {
            if ((_status & 1) != 0)
            {
                return; // the selection is being updated
            }

            string path = CompoundFullPath(e.Node);

            // For a drive root "C:\" this gives "C:\**", and for "C:\Data" it gives "C:\Data\**",
            // the form AddExcludePath treats as a directory exclude.
            string pattern = Path.Combine(path, "**");

            _status |= 1;

            try
            {
                if (e.Node.Checked)
                {
                    int index = IndexOfExcludePattern(pattern);

                    // A keep row with the same text is not removed; the directory is added as a
                    // scan path instead.
                    if (0 <= index && !Convert.ToBoolean(_gridExcludePatterns[_colExcludeInverse.Index, index].Value))
                    {
                        _gridExcludePatterns.Rows.RemoveAt(index);
                    }
                    else
                    {
                        _gridScanPaths.Rows.Add(path);
                    }
                }
                else
                {
                    AddExcludePath(pattern);
                }

                _fileSelector = null;

                e.Node.Checked = PrepareFileSelector().IsDirectoryInvolved(path);

                UpdateSubNodesSelection(e.Node, path);
            }
            finally
            {
                _status &= ~1;
            }
        }

        /// <summary>
        /// This and the next handler cancel the grid event they handle while a job runs, so the
        /// grids cannot change under a running scan.
        /// </summary>
        private void OnGridCellPreventChanges(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = InBackgroundProcessing;
        }

        private void OnGridRowPreventChanges(object sender, DataGridViewRowCancelEventArgs e)
        {
            e.Cancel = InBackgroundProcessing;
        }

        /// <summary>
        /// Any user row change rebuilds the selector from the grids and refreshes every loaded tree
        /// node.
        /// </summary>
        private void OnGridRowUserChanged(object sender, EventArgs e)
        {
            UpdateAllNodesSelection();
        }

        /// <summary>
        /// The remove-button column deletes the row only while idle, then refreshes the tree.
        /// </summary>
        private void OnGridScanPathsCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (0 <= e.RowIndex && e.ColumnIndex == _colDirectoryRemove.Index && !InBackgroundProcessing)
            {
                _gridScanPaths.Rows.RemoveAt(e.RowIndex);

                UpdateAllNodesSelection();
            }
        }

        private void OnGridExcludePatternsCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (0 <= e.RowIndex && e.ColumnIndex == _colExcludeRemove.Index && !InBackgroundProcessing)
            {
                _gridExcludePatterns.Rows.RemoveAt(e.RowIndex);

                UpdateAllNodesSelection();
            }
            else if (0 <= e.RowIndex && e.ColumnIndex == _colExcludeInverse.Index)
            {
                // Commits the checkbox edit at once, so the value-changed handler sees the new
                // keep or exclude state without waiting for the cell to lose focus.
                _gridExcludePatterns.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnGridExcludePatternsValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateAllNodesSelection();
        }

        /// <summary>
        /// A blank or whitespace-only pattern keeps the user in the row with an error mark; a valid
        /// row clears the mark.
        /// </summary>
        private void OnGridExcludePatternsRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridViewRow row = _gridExcludePatterns.Rows[e.RowIndex];

            if (string.IsNullOrWhiteSpace(Convert.ToString(row.Cells[_colExcludePattern.Index].Value)))
            {
                row.ErrorText = "An exclude pattern cannot be empty.";

                e.Cancel = true;
            }
            else
            {
                row.ErrorText = string.Empty;
            }
        }

        private void OnGridScanPathsDragEnter(object sender, DragEventArgs e)
        {
            // Accepts only file-system drops, and only while idle, as a copy.
            e.Effect = !InBackgroundProcessing && e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnGridScanPathsDragDrop(object sender, DragEventArgs e)
        {
            // Dropped directories become scan paths; dropped files are ignored.
            foreach (string path in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                if (Directory.Exists(path))
                {
                    _gridScanPaths.Rows.Add(path);
                }
            }

            UpdateAllNodesSelection();
        }

        private void OnGridExcludePatternsDragEnter(object sender, DragEventArgs e)
        {
            OnGridScanPathsDragEnter(sender, e);
        }

        private void OnGridExcludePatternsDragDrop(object sender, DragEventArgs e)
        {
            foreach (string path in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                // Directories become "dir\**" directory excludes and files are added as literal
                // patterns; AddExcludePath may skip either one as already covered.
                AddExcludePath(Directory.Exists(path) ? Path.Combine(path, "**") : path);
            }

            UpdateAllNodesSelection();
        }

        private void OnUseStrongHashMethod(object sender, EventArgs e)
        {
            // The hash combo is usable only with the strong-hash option. Turning the option on
            // selects the first listed method; turning it off clears the selection.
            _cbHashMethod.Enabled = _cbStrongHash.Checked;

            _cbHashMethod.SelectedIndex = _cbStrongHash.Checked ? 0 : -1;
        }

        /// <summary>
        /// Closes the current storage without saving its configuration and returns statistics,
        /// results and action buttons to the empty state. The scan-path and pattern grids, the rule
        /// list and the exclusion switches are left as they are. Any exception is swallowed.
        /// </summary>
        private void OnButtonNew(object sender, EventArgs e)
        {
            try
            {
                if (_storage != null)
                {
                    _storage.Dispose();

                    _storage = null;
                }

                _textBoxProjectFile.Text = null;

                _cbStrongHash.Enabled = true;
                _cbStrongHash.Checked = false;

                _cbHashMethod.Enabled = false;

                _statQTotal = 0L;
                _statLTotal = 0L;
                _statLImages = 0L;
                _statLAudioVideo = 0L;
                _statLExecutable = 0L;
                _statLOther = 0L;

                _statQNonUniqueGroups = 0L;
                _statQNonUnique = 0L;
                _statQUnique = 0L;

                _statLNonUniqueGroups = 0L;
                _statLNonUnique = 0L;
                _statLUnique = 0L;

                _tbStatQTotal.Text = null;
                _tbStatLTotal.Text = null;
                _tbStatLImages.Text = null;
                _tbStatLAudioVideo.Text = null;
                _tbStatLExecutable.Text = null;
                _tbStatLOther.Text = null;

                _tbStatQOriginals.Text = null;
                _tbStatQClones.Text = null;
                _tbStatQUnique.Text = null;

                _tbStatLOriginals.Text = null;
                _tbStatLClones.Text = null;
                _tbStatLUnique.Text = null;

                ClosePreviewForms();
                
                _cache.Clear();

                _gridVolumes.Rows.Clear();
                
                _gridFiles.RowCount = 0;
                
                _buttonResolve.Enabled = false;

                _buttonReportFiles.Enabled = false;

                _buttonMark.Enabled = false;
                _buttonDeleteFiles.Enabled = false;
                _buttonView.Enabled = false;
                _buttonApplyRules.Enabled = false;

                _boxMessages.Visible = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens a project file. Its stored switches, hash settings, scan paths, patterns and rules
        /// replace the form's, the FileSelector is built straight from the loaded lists, and the
        /// result views follow the storage's stage. Any failure resets the form through OnButtonNew
        /// and shows the message.
        /// </summary>
        private void OnButtonLoad(object sender, EventArgs e)
        {
            try
            {
                _dialogOpenFile.FileName = _textBoxProjectFile.Text;
                
                if (DialogResult.OK != _dialogOpenFile.ShowDialog())
                {
                    return;
                }

                string path = Path.GetFullPath(_dialogOpenFile.FileName);

                // Switching to another file first saves the current project's configuration.
                // Reopening the same file keeps the open storage and loads its stored
                // configuration over the form.
                if (_storage != null && _storage.DatabaseFilePath != path)
                {
                    SaveConfiguration();

                    _storage.Dispose();

                    _storage = null;
                }

                if (_storage == null)
                {
                    _storage = new ScanStorage(path);
                }

                _textBoxProjectFile.Text = _dialogOpenFile.FileName;

                _fileSelector = null;

                // Missing switches take the defaults below; for example, small files are excluded
                // up to "4K", which TryParseLength reads as 4000 bytes.
                Dictionary<string, string> dict = _storage.LoadConfigDict("Switch/%");

                _cbExcludeHidden.Checked = ParseBool(dict, "Switch/ExcludeHidden", true);
                _cbExcludeSystem.Checked = ParseBool(dict, "Switch/ExcludeSystem", true);
                _cbExcludeSmallFiles.Checked = ParseBool(dict, "Switch/ExcludeSmallFiles", true);
                _tbSmallFileLength.Text = ParseString(dict, "Switch/SmallFileLength", "4K");
                _cbKeepFileInfo.Checked = ParseBool(dict, "Switch/KeepFileInfo", true);
                _cbFuzzyImageSearch.Checked = ParseBool(dict, "Switch/FuzzyImageSearch", false);

                // The hash options stay editable only for a storage flagged IsNewStorage. Any
                // stored hash name other than MD5 counts as strong hashing.
                _cbStrongHash.Enabled = _storage.IsNewStorage;
                _cbHashMethod.Enabled = _storage.IsNewStorage;
                _cbStrongHash.Checked = !string.Equals(_storage.HashFunction, "MD5", StringComparison.OrdinalIgnoreCase);
                _cbHashMethod.SelectedItem = _storage.HashFunction;

                List<string> includePatterns = _storage.LoadConfigList("ScanPath/%");

                _gridScanPaths.Rows.Clear();

                int ip = _colDirectoryPath.Index;

                foreach (string s in includePatterns)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    row.CreateCells(_gridScanPaths);

                    row.Cells[ip].Value = s;

                    _gridScanPaths.Rows.Add(row);
                }

                List<string> excludeOverride = _storage.LoadConfigList("ExcludePattern/%");

                _gridExcludePatterns.Rows.Clear();

                ip = _colExcludePattern.Index;

                int ii = _colExcludeInverse.Index;

                List<string> keepPatterns = new List<string>();
                List<string> excludePatterns = new List<string>();

                foreach (string s in excludeOverride)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    row.CreateCells(_gridExcludePatterns);

                    // SaveConfiguration stores a keep row with a leading '^'; here it is stripped
                    // and the inverse box is checked.
                    if (s.StartsWith("^"))
                    {
                        row.Cells[ii].Value = true;
                        string t = s.Substring(1);
                        row.Cells[ip].Value = t;
                        keepPatterns.Add(t);
                    }
                    else
                    {
                        row.Cells[ip].Value = s;
                        excludePatterns.Add(s);
                    }

                    _gridExcludePatterns.Rows.Add(row);
                }

                PopulateGridVolumes();

                List<string> rules = _storage.LoadConfigList("AutomatorRule/%");

                Dictionary<FileActionRule, ListViewItemFileRule> baseList = new Dictionary<FileActionRule, ListViewItemFileRule>();

                // Walking backwards lets RemoveAt delete in place. Items that are not rules, and
                // pattern-based items that already carry a pattern, are dropped; the remaining
                // built-in items are indexed by rule. A rule appearing twice among them makes
                // Dictionary.Add throw, which ends the load through the catch below.
                for (var i = _listRules.Items.Count; 0 <= --i;)
                {
                    ListViewItemFileRule lvi = _listRules.Items[i] as ListViewItemFileRule;

                    if (lvi == null || (lvi.IsPatternBased && lvi.Pattern != null))
                    {
                        _listRules.Items.RemoveAt(i);
                    }
                    else
                    {
                        baseList.Add(lvi.Rule, lvi);
                    }
                }

                int cnt = 0;

                foreach (string r in rules)
                {
                    int x = r.IndexOf('/', 2);

                    FileActionRule rule;
                    ListViewItemFileRule lvi;

                    if (0 < x && Enum.TryParse<FileActionRule>(r.Substring(2, x - 2), out rule) && baseList.TryGetValue(rule, out lvi))
                    {
                        // A pattern-based rule gets a new item for each stored pattern, while its
                        // template stays in the list. A fixed rule moves its single item, and
                        // removing it from baseList means a second entry for the same rule is
                        // ignored.
                        if (lvi.IsPatternBased)
                        {
                            string p = r.Substring(x + 1);

                            lvi = new ListViewItemFileRule(BuildRuleLabel(rule, p), rule);
                            lvi.Pattern = p;
                        }
                        else
                        {
                            baseList.Remove(rule);

                            _listRules.Items.Remove(lvi);
                        }

                        // Stored entries are inserted at the top in stored order, ahead of
                        // templates that had no entry.
                        _listRules.Items.Insert(cnt++, lvi);

                        lvi.Checked = (r[0] == '+');
                    }
                }

                // The selector is built here from the loaded lists, and true is passed below, so
                // it is not rebuilt from the grids.
                _fileSelector = new FileSelector(includePatterns.ToArray(), keepPatterns.ToArray(), excludePatterns.ToArray());

                UpdateAllNodesSelection(true);

                UpdateFilesStatistic();
                UpdateGroupsStatistic();

                ClosePreviewForms();

                _cache.Clear();

                // The row count is capped at int.MaxValue because the storage count is a long.
                _gridFiles.RowCount = (int)Math.Min(_storage.StatisticQuantityProcessable, int.MaxValue);

                // Resolve is offered once a scan has completed; reporting only once groups exist.
                _buttonResolve.Enabled = _storage.Stage == ScanStorage.ProcessStage.ScanCompleted || _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt;

                _buttonReportFiles.Enabled = _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt;

                _buttonMark.Enabled = 0L < _storage.StatisticQuantityProcessable;
                _buttonDeleteFiles.Enabled = 0L < _storage.StatisticQuantityProcessable;
                _buttonView.Enabled = 0L < _storage.StatisticQuantityProcessable;
                _buttonApplyRules.Enabled = 0L < _storage.StatisticQuantityProcessable;

                // Opens the duplicates tab when groups exist, the progress tab after a finished
                // scan, and the configuration tab otherwise.
                _tabControl.SelectedTab = _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt ? _tabPageDuplicates : (_storage.Stage == ScanStorage.ProcessStage.ScanCompleted ? _tabPageProgress : _tabPageConfig);

                _boxMessages.Visible = false;
            }
            catch (Exception ex)
            {
                OnButtonNew(sender, e);

                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts a scan: validates the small-file limit, creates a storage if none is open, saves
        /// the configuration and chains the background steps. The drive-limited variants set
        /// omitNonRoots, which is passed to FileHashBuilder and drops the hash and grouping steps.
        /// </summary>
        private void OnScan(object sender, EventArgs e)
        {
            try
            {
                long maxOmittedFileLength = 0L;

                if (_cbExcludeSmallFiles.Checked)
                {
                    // An unparsable limit colors the box and aborts; with the option off, the
                    // limit stays 0.
                    if (!TryParseLength(_tbSmallFileLength.Text, out maxOmittedFileLength))
                    {
                        _tbSmallFileLength.BackColor = Color.OrangeRed;
                        return;
                    }
                }

                _tbSmallFileLength.BackColor = SystemColors.Window;

                if (_storage == null)
                {
                    _dialogSaveFile.FileName = _textBoxProjectFile.Text;
                
                    if (DialogResult.OK != _dialogSaveFile.ShowDialog())
                    {
                        return;
                    }

                    _storage = new ScanStorage(_dialogSaveFile.FileName);

                    _textBoxProjectFile.Text = _dialogSaveFile.FileName;

                    // A new storage takes the chosen hash function, or MD5 when strong hashing is
                    // off; an existing storage keeps its own, which is then shown. In both cases
                    // the choice is locked from now on.
                    if (_storage.IsNewStorage)
                    {
                        _storage.HashFunction = _cbStrongHash.Checked ? (string)_cbHashMethod.SelectedItem : "MD5";
                    }
                    else
                    {
                        _cbStrongHash.Checked = !string.Equals(_storage.HashFunction, "MD5", StringComparison.OrdinalIgnoreCase);
                        _cbHashMethod.SelectedItem = _storage.HashFunction;
                    }

                    _cbStrongHash.Enabled = false;
                    _cbHashMethod.Enabled = false;
                }

                // The configuration is written into the storage before the scan chain starts.
                SaveConfiguration();

                PrepareFileSelector();

                string[] scanDirectories = _fileSelector.ScanDirectories;

                bool omitNonRoots = false;

                // "Scan removable" keeps only scan directories that start with the name of a ready
                // removable or CD drive; for example, "E:\Photos" passes for drive "E:\".
                if (sender == _miScanRemovable)
                {
                    List<string> filter = new List<string>();

                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                    {
                        if(drive.IsReady && (drive.DriveType == DriveType.CDRom || drive.DriveType == DriveType.Removable))
                        {
                            filter.Add(drive.Name);
                        }
                    }

                    scanDirectories = scanDirectories.Where(p => filter.Any(d => p.StartsWith(d, StringComparison.InvariantCultureIgnoreCase))).ToArray();

                    omitNonRoots = true;
                }
                else
                {
                    // A menu item with a Tag, such as the Catalog entries added at load, limits
                    // the scan to directories under that drive root.
                    if (sender is ToolStripMenuItem tsi && tsi.Tag != null)
                    {
                        string drive = tsi.Tag.ToString();

                        scanDirectories = scanDirectories.Where(p => p.StartsWith(drive, StringComparison.InvariantCultureIgnoreCase)).ToArray();

                        omitNonRoots = true;
                    }
                }

                // If nothing is left to scan, the call ends quietly; the configuration has already
                // been saved.
                if (scanDirectories == null || scanDirectories.Length == 0)
                {
                    return;
                }

                {
                    DirectoryScanner scanner = new DirectoryScanner(_storage, 
                                                _fileSelector.IncludePatterns, 
                                                _fileSelector.ExcludePatterns, 
                                                _cbExcludeHidden.Checked, 
                                                _cbExcludeSystem.Checked,
                                                maxOmittedFileLength);

                    _cancellationSource = new CancellationTokenSource();

                    CancellationToken ctoken = _cancellationSource.Token;

                    // From here until AfterScanCompleted, the busy bit blocks grid edits, drops
                    // and user checks.
                    _status |= 0x02;

                    _buttonNew.Enabled = false;
                    _buttonLoad.Enabled = false;
                    _buttonScan.Enabled = false;
                    _buttonResolve.Enabled = false;
                    _buttonStop.Enabled = true;

                    _tabControl.SelectedTab = _tabPageProgress;

                    _buttonReportFiles.Enabled = false;
                    _buttonMark.Enabled = false;
                    _buttonDeleteFiles.Enabled = false;
                    _buttonView.Enabled = false;
                    _buttonApplyRules.Enabled = false;

                    ClosePreviewForms();

                    _cache.Clear();

                    _gridFiles.RowCount = 0;
                    _boxMessages.Visible = true;

                    _lbMessages.Items.Clear();
                    _lbMessages.Items.Add("Scanning ...");

                    ProgressMonitor scanMonitor = new ProgressMonitor(this, UpdateFilesStatistic);

                    // The full chain runs scan, refresh, catalog, refresh, hash, cleanup, group,
                    // refresh, then finish. Each RefreshStatistics step waits on the step before
                    // it, so a failed or cancelled step makes the refresh fault, and the
                    // OnlyOnRanToCompletion steps after it are cancelled in turn.
                    // AfterScanCompleted has no options and always runs. _task ends up holding
                    // that last continuation, which OnFormClosing waits for.
                    _task = Task.Run(() => scanner.Scan(ctoken, scanMonitor, scanDirectories));

                    _task = _task.ContinueWith(RefreshStatistics);

                    // Read here on the UI thread, so the workers never read the checkbox.
                    bool fuzzyImages = _cbFuzzyImageSearch.Checked;

                    FileHashBuilder solver = new FileHashBuilder(_storage, omitNonRoots, fuzzyImages);
                    ProgressMonitor hashMonitor = new ProgressMonitor(this, UpdateGroupsStatistic);

                    // Passing the token also cancels this step if cancellation was requested
                    // before it starts.
                    _task = _task.ContinueWith((t) => solver.CatalogFiles(ctoken, hashMonitor), ctoken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

                    _task = _task.ContinueWith(RefreshStatistics);

                    // Drive-limited catalog runs stop after cataloging: no hashing and no groups.
                    if (!omitNonRoots)
                    {
                        _task = _task.ContinueWith((t) => solver.CalculateHash(ctoken, hashMonitor), ctoken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                    }

                    // Cleanup is given no token, so it still runs if cancellation arrives just
                    // after the step before it succeeded.
                    _task = _task.ContinueWith((t) => _storage.Cleanup(), TaskContinuationOptions.OnlyOnRanToCompletion);

                    if (!omitNonRoots)
                    {
                        // A scan always groups with resolveAll false; the Resolve button can
                        // choose otherwise.
                        _task = _task.ContinueWith((t) => BuildGroups(false, fuzzyImages), ctoken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                    }

                    _task = _task.ContinueWith(RefreshStatistics);

                    _task = _task.ContinueWith(AfterScanCompleted);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the form's switches, scan paths, patterns and rules into the storage. The list
        /// prefixes are removed first, so rows deleted since the last save do not survive under
        /// their old keys. Keys use the grid or list index, such as "ScanPath/0".
        /// </summary>
        private void SaveConfiguration()
        {
            _storage.RemoveConfig("ScanPath/%");
            _storage.RemoveConfig("ExcludePattern/%");
            _storage.RemoveConfig("AutomatorRule/%");

            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["Switch/ExcludeHidden"] = _cbExcludeHidden.Checked.ToString();
            dict["Switch/ExcludeSystem"] = _cbExcludeSystem.Checked.ToString();
            dict["Switch/ExcludeSmallFiles"] = _cbExcludeSmallFiles.Checked.ToString();
            dict["Switch/SmallFileLength"] = _tbSmallFileLength.Text;
            dict["Switch/KeepFileInfo"] = _cbKeepFileInfo.Checked.ToString();
            dict["Switch/FuzzyImageSearch"] = _cbFuzzyImageSearch.Checked.ToString();

            for (int i = 0; i < _gridScanPaths.RowCount; ++i)
            {
                if (i != _gridScanPaths.NewRowIndex)
                {
                    string v = _gridScanPaths[_colDirectoryPath.Index, i].Value.ToString();

                    dict["ScanPath/" + i.ToString()] = v;
                }
            }

            for (int i = 0; i < _gridExcludePatterns.RowCount; ++i)
            {
                if (i != _gridExcludePatterns.NewRowIndex)
                {
                    string v = _gridExcludePatterns[_colExcludePattern.Index, i].Value.ToString();

                    if (Convert.ToBoolean(_gridExcludePatterns[_colExcludeInverse.Index, i].Value))
                    {
                        // Keep rows are stored with a leading '^', which OnButtonLoad strips
                        // again.
                        dict["ExcludePattern/" + i.ToString()] = '^' + v;
                    }
                    else
                    {
                        dict["ExcludePattern/" + i.ToString()] = v;
                    }
                }
            }

            for (int i = 0; i < _listRules.Items.Count; ++i)
            {
                ListViewItemFileRule lvi = _listRules.Items[i] as ListViewItemFileRule;

                // Pattern-based templates without a pattern are not stored; they come back from
                // the built-in list on load.
                if (lvi != null && (!lvi.IsPatternBased || lvi.Pattern != null))
                {
                    dict["AutomatorRule/" + i.ToString()] = string.Join("/", lvi.Checked ? "+" : "-", lvi.Rule, lvi.Pattern);
                }
            }

            _storage.SaveConfig(dict);
        }

        /// <summary>
        /// Parses a byte count with an optional suffix in any case: K, M or G for powers of 1000,
        /// KB, MB or GB for powers of 1024. For example, "4K" gives 4000 and "4 KB" gives 4096.
        /// Empty or null text yields 0 and true. A sign or a decimal point makes the parse fail,
        /// because those number styles are not allowed.
        /// </summary>
        private static bool TryParseLength(string p, out long result)
        {
            result = 0L;

            if (!string.IsNullOrEmpty(p))
            {
                int m = 1;

                p = p.Trim();

                // "K" is tested before "KB" without harm, since "4KB" ends in "B" and does not
                // match it.
                if (p.EndsWith("K", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1000;
                    p = p.Substring(0, p.Length - 1);
                }
                else if (p.EndsWith("KB", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1024;
                    p = p.Substring(0, p.Length - 2);
                }
                else if (p.EndsWith("M", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1000000;
                    p = p.Substring(0, p.Length - 1);
                }
                else if (p.EndsWith("MB", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1048576;
                    p = p.Substring(0, p.Length - 2);
                }
                else if (p.EndsWith("G", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1000000000;
                    p = p.Substring(0, p.Length - 1);
                }
                else if (p.EndsWith("GB", StringComparison.CurrentCultureIgnoreCase))
                {
                    m = 1073741824;
                    p = p.Substring(0, p.Length - 2);
                }

                // A null format provider means the current culture, so thousands separators follow
                // the user's locale; for example, "1,000K" gives 1000000 where ',' groups digits.
                if (false == long.TryParse(p, NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands, null, out result))
                {
                    return false;
                }

                result *= m;
            }

            return true;
        }

        /// <summary>
        /// Appends a progress line from any thread; calls from workers are queued with BeginInvoke
        /// and return at once. A NaN progress prints the text alone; otherwise the fraction is
        /// capped at 1 and shown as a whole percent, so 0.5 appends the status and 50 %. The
        /// optional action runs on the UI thread after the line is added.
        /// </summary>
        private void ReportProgress(string status, float progress, Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, float, Action>(ReportProgress), status, progress, action);
                return;
            }

            if (!this.IsDisposed)
            {
                _lbMessages.Items.Add(float.IsNaN(progress) ? status : string.Format("{0}  {1:P0}", status, Math.Min(1f, progress)));

                // Keeps the newest line in view.
                _lbMessages.TopIndex = _lbMessages.Items.Count - 1;

                action?.Invoke();
            }
        }

        private void Warn(string message)
        {
            ReportProgress("Warning: " + message, float.NaN, null);
        }

        /// <summary>
        /// Runs as a continuation that updates the statistics and the volumes grid on the UI
        /// thread.
        /// </summary>
        private void RefreshStatistics(Task task)
        {
            if (InvokeRequired)
            {
                // Invoke rather than BeginInvoke, so the refresh is done before this continuation
                // ends and the next step starts.
                Invoke(new Action<Task>(RefreshStatistics), task);
                task.Wait(); // a failed or skipped step stops the steps after it
                return;
            }

            if (!this.IsDisposed)
            {
                UpdateFilesStatistic();
                UpdateGroupsStatistic();
                PopulateGridVolumes();
            }
        }

        /// <summary>
        /// The segments are unique files, one per duplicate group, the remaining members of
        /// duplicate groups, and the rest of the total that falls in none of these.
        /// </summary>
        private void OnPanelStatFileQuantityPaint(object sender, PaintEventArgs e)
        {
            DrawStatisticPie(e.Graphics, ((Control)sender).ClientRectangle, FILE_STAT_COLORS, new long[] { _statQUnique, _statQNonUniqueGroups, _statQNonUnique - _statQNonUniqueGroups, _statQTotal - _statQUnique - _statQNonUnique });
        }

        /// <summary>
        /// The same four segments, measured by length instead of count.
        /// </summary>
        private void OnPanelStatFileLengthPaint(object sender, PaintEventArgs e)
        {
            DrawStatisticPie(e.Graphics, ((Control)sender).ClientRectangle, FILE_STAT_COLORS, new long[] { _statLUnique, _statLNonUniqueGroups, _statLNonUnique - _statLNonUniqueGroups, _statLTotal - _statLUnique - _statLNonUnique });
        }

        private void OnPanelStatFileTypesPaint(object sender, PaintEventArgs e)
        {
            // Length by file type: audio/video, images, executables and other.
            DrawStatisticPie(e.Graphics, ((Control)sender).ClientRectangle, FILE_GROUP_COLORS, new long[] { _statLAudioVideo, _statLImages, _statLExecutable, _statLOther });
        }

        /// <summary>
        /// Lists every volume stored in the project, keeping each one's UID in the row Tag for
        /// removal.
        /// </summary>
        private void PopulateGridVolumes()
        {
            _gridVolumes.Rows.Clear();

            foreach(var s in _storage.ListAllStorages())
            {
                DataGridViewRow row = new DataGridViewRow();
                
                row.CreateCells(_gridVolumes);
                
                row.Cells[_colVolumeDrive.Index].Value = s.RootPath;
                row.Cells[_colVolumeLabel.Index].Value = s.Label;
                row.Cells[_colVolumeSerialNum.Index].Value = s.SerialNumber;
                row.Cells[_colVolumeLastSeen.Index].Value = s.STime;
                row.Cells[_colVolumeNumberOfFiles.Index].Value = s.NumberOfLinks;
                row.Cells[_colVolumeLengthOfFiles.Index].Value = s.LengthOfLinks;
                row.Tag = s.UID;
                
                _gridVolumes.Rows.Add(row);
            }
        }

        /// <summary>
        /// Removes a volume's records only while idle. The file list is then emptied and the result
        /// actions disabled until a later load or run re-enables them, while Resolve follows the
        /// storage's stage.
        /// </summary>
        private void OnGridVolumesCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (0 <= e.RowIndex && e.ColumnIndex == _colVolumeActionRemove.Index)
            {
                if (!InBackgroundProcessing)
                {
                    _storage.RemoveStorage(Convert.ToInt64(_gridVolumes.Rows[e.RowIndex].Tag));

                    _gridVolumes.Rows.RemoveAt(e.RowIndex);

                    UpdateFilesStatistic();
                    UpdateGroupsStatistic();

                    ClosePreviewForms();

                    _cache.Clear();

                    _gridFiles.RowCount = 0;

                    _buttonResolve.Enabled = _storage.Stage == ScanStorage.ProcessStage.ScanCompleted || _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt;

                    _buttonReportFiles.Enabled = false;
                    _buttonMark.Enabled = false;
                    _buttonDeleteFiles.Enabled = false;
                    _buttonView.Enabled = false;
                    _buttonApplyRules.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Re-runs hashing, cleanup and grouping on the open storage, with the same UI lock as a
        /// scan. There are no RefreshStatistics steps here, so a failure reaches AfterScanCompleted
        /// through the skipped OnlyOnRanToCompletion steps.
        /// </summary>
        private void OnButtonResolve(object sender, EventArgs e)
        {
            _status |= 0x02;

            _buttonNew.Enabled = false;
            _buttonLoad.Enabled = false;
            _buttonScan.Enabled = false;
            _buttonResolve.Enabled = false;
            _buttonStop.Enabled = true;

            _tabControl.SelectedTab = _tabPageProgress;

            _boxMessages.Visible = true;

            _lbMessages.Items.Clear();
            _lbMessages.Items.Add("Resolving ...");

            _panelStatFileTypes.Invalidate();
            _panelStatFileQuantity.Invalidate();
            _panelStatFileLength.Invalidate();

            _buttonReportFiles.Enabled = false;
            _buttonMark.Enabled = false;
            _buttonDeleteFiles.Enabled = false;
            _buttonView.Enabled = false;
            _buttonApplyRules.Enabled = false;

            ClosePreviewForms();

            _cache.Clear();

            _gridFiles.RowCount = 0;

            // The drop-down item last followed by the split button decides resolveAll through its
            // Tag; an empty Tag counts as false.
            bool resolveAll = Convert.ToBoolean(_buttonResolve.FollowDropDownItem.Tag);

            bool fuzzyImages = _cbFuzzyImageSearch.Checked;

            _cancellationSource = new CancellationTokenSource();

            FileHashBuilder solver = new FileHashBuilder(_storage, false, fuzzyImages);
            CancellationToken ctoken = _cancellationSource.Token;

            ProgressMonitor monitor = new ProgressMonitor(this, UpdateGroupsStatistic);

            _task = Task.Run(() => solver.CalculateHash(ctoken, monitor));

            _task = _task.ContinueWith(t => _storage.Cleanup(), TaskContinuationOptions.OnlyOnRanToCompletion);

            _task = _task.ContinueWith((t) => BuildGroups(resolveAll, fuzzyImages), ctoken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

            _task = _task.ContinueWith(AfterScanCompleted);
        }

        /// <summary>
        /// Setting the token source to null after cancelling makes AfterScanCompleted report
        /// "Operation aborted!".
        /// </summary>
        private void OnButtonStopScan(object sender, EventArgs e)
        {
            _buttonStop.Enabled = false;

            if (_cancellationSource != null)
            {
                _cancellationSource.Cancel();
                _cancellationSource = null;
            }
        }

        /// <summary>
        /// Runs on a worker; the two messages reach the list through ReportProgress.
        /// </summary>
        private void BuildGroups(bool resolveAll, bool fuzzyImages)
        {
            ReportProgress("Build groups ... ", float.NaN, null);

            _storage.BuildFileGroups(resolveAll, fuzzyImages);

            ReportProgress("Groups' building completed. ", float.NaN, null);
        }

        /// <summary>
        /// Final continuation of every chain, run again on the UI thread through Invoke. Clears the
        /// busy bit, restores the buttons, replaces the first message line ("Scanning ..." or
        /// "Resolving ...") with the outcome, and refreshes statistics and the result list. Moves
        /// from the progress tab to the duplicates tab when there is something to show.
        /// </summary>
        private void AfterScanCompleted(Task task)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<Task>(AfterScanCompleted), task);
                return;
            }
            
            if (!this.IsDisposed)
            {
                _status &= ~0x02;

                _buttonNew.Enabled = true;
                _buttonLoad.Enabled = true;
                _buttonScan.Enabled = true;
                _buttonResolve.Enabled = _storage != null && (_storage.Stage == ScanStorage.ProcessStage.ScanCompleted || _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt);
                _buttonStop.Enabled = false;

                // Success needs a token source that is still set and not cancelled, and a last
                // step that ran to completion. Stop sets the source to null and closing cancels
                // it, so both read as aborted.
                _lbMessages.Items[0] = (_cancellationSource != null && !_cancellationSource.IsCancellationRequested && task.Status == TaskStatus.RanToCompletion) ? "Operation completed" : "Operation aborted!";

                UpdateFilesStatistic();
                UpdateGroupsStatistic();
                PopulateGridVolumes();

                _buttonReportFiles.Enabled = _storage != null && _storage.Stage == ScanStorage.ProcessStage.GroupsBuilt;

                ClosePreviewForms();

                _cache.Clear();

                // Capped the same way as in OnButtonLoad; with no storage the list is emptied.
                _gridFiles.RowCount = (_storage == null) ? 0 : (int)Math.Min(_storage.StatisticQuantityProcessable, int.MaxValue);

                if (_storage != null && 0L < _storage.StatisticQuantityProcessable)
                {
                    _buttonMark.Enabled = true;
                    _buttonDeleteFiles.Enabled = true;
                    _buttonView.Enabled = true;
                    _buttonApplyRules.Enabled = true;

                    if (_tabControl.SelectedTab == _tabPageProgress)
                    {
                        _tabControl.SelectedTab = _tabPageDuplicates;
                    }
                }
            }
        }
    }
}
