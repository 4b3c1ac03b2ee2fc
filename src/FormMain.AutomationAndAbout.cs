/*
 * Manages an ordered, checkable list of duplicate-resolution rules. Users reorder it by
 * drag-and-drop or Shift+Up/Down and edit pattern-based entries in place. A pattern-based item
 * whose Pattern is null acts as a template row: it cannot be dragged, checked or moved, and
 * editing its label spawns a new rule above the template rows. Applying the rules walks the
 * checked items top-down, turns "Retain" rules into an ordered array of comparisons, and groups
 * "LINK" patterns by how many comparisons precede them; both go to a FileResolver whose assessed
 * actions are written to storage and patched into cached records. The About tab fills its labels
 * and help text on first paint and starts a background release check that may reveal a download
 * link on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RALRAREX.Common;
using RALRAREX.WinAPI;

namespace RALRAREX.DeDuplicator
{
    public partial class FormMain : Form
    {
        #region support for list-view of file actions

        /// <summary>
        /// Appends the new item at the end of the list and returns it so the caller can set further
        /// state, such as Checked.
        /// </summary>
        private ListViewItemFileRule AddListViewRuleItem(string message, FileActionRule rule)
        {
            ListViewItemFileRule item = new ListViewItemFileRule(message, rule);
            _listRules.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Only fixed rules, or pattern rules that already carry a pattern, can start a drag;
        /// template rows stay where they are.
        /// </summary>
        private void OnListViewRulesItemDrag(object sender, ItemDragEventArgs e)
        {
            ListViewItemFileRule item = e.Item as ListViewItemFileRule;
            if (null != item)
                if (!item.IsPatternBased || item.Pattern != null)
                    (sender as Control).DoDragDrop(e.Item, DragDropEffects.Move);
        }

        /// <summary>
        /// Accepts the drag only when the payload is a rule item owned by this same list view, so
        /// data dragged from other controls or programs shows the no-drop cursor.
        /// </summary>
        private void OnListViewRulesDragEnter(object sender, DragEventArgs e)
        {
            ListViewItemFileRule item = e.Data.GetData(
                typeof(ListViewItemFileRule)
                ) as ListViewItemFileRule;
            e.Effect = null != item && item.ListView == sender 
                ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Applies the same test as DragEnter while the pointer moves, so the effect stays Move
        /// only for items of this list view.
        /// </summary>
        private void OnListViewRulesDragOver(object sender, DragEventArgs e)
        {
            ListViewItemFileRule item = e.Data.GetData(
                typeof(ListViewItemFileRule)
                ) as ListViewItemFileRule;
            e.Effect = null != item && item.ListView == sender 
                ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// Moves the dragged item to just before the item under the drop point.
        /// </summary>
        private void OnListViewRulesDragDrop(object sender, DragEventArgs e)
        {
            ListViewItemFileRule item = e.Data.GetData(
                typeof(ListViewItemFileRule)
                ) as ListViewItemFileRule;
            if (null == item || item.ListView != sender) return;
            ListView listview = item.ListView;
            // Drop coordinates arrive in screen space and must be converted to client space before
            // hit testing.
            Point point = listview.PointToClient(new Point(e.X, e.Y));
            ListViewItem target = listview.GetItemAt(point.X, point.Y);
            // Dropping on empty space or back onto the dragged item changes nothing.
            if (null != target && target != item)
            {
                int src = item.Index, dst = target.Index;
                // Moving downward, removing the source shifts later items up by one, so dst is
                // reduced. Example: list A..F, dragging C (2) onto F (5) gives dst 4; after
                // RemoveAt(2) the list is A,B,D,E,F and Insert(4) yields A,B,D,E,C,F. Dragging E
                // (4) onto B (1) keeps dst 1 and yields A,E,B,C,D,F, again just before the target.
                if (dst > src) --dst;
                // Steps dst upward past template rows (pattern-based with a null Pattern), so a
                // rule is not placed among the template rows; index 0 is never examined.
                while (0 < dst)
                {
                    ListViewItemFileRule other = listview.Items[dst] as ListViewItemFileRule;
                    if (null == other || !other.IsPatternBased || null != other.Pattern)
                        break;
                    --dst;
                }
                // If skipping template rows brings dst back to src, the list is left as it was.
                if (dst != src)
                {
                    listview.Items.RemoveAt(src);
                    listview.Items.Insert(dst, item);
                    // Reselecting and focusing the moved item keeps keyboard reordering working on
                    // it.
                    item.Selected = true;
                    item.Focused = true;
                }
            }
        }

        /// <summary>
        /// Restores the current check state for template rows and non-rule items, so they can never
        /// become checked and never reach BuildFileRecordComparer.
        /// </summary>
        private void OnListViewRulesItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListViewItemFileRule item = _listRules.Items[e.Index] as ListViewItemFileRule;
            if (null == item || item.IsPatternBased && null == item.Pattern)
                e.NewValue = e.CurrentValue;
        }

        /// <summary>
        /// Return starts in-place editing of a pattern rule; Shift+Down and Shift+Up swap the
        /// focused movable rule with its neighbour. Handled is set for these keys even when nothing
        /// moves.
        /// </summary>
        private void OnListViewRulesKeyDown(object sender, KeyEventArgs e)
        {
            int index;
            switch (e.KeyData)
            {
                case Keys.Return:
                    e.Handled = true;
                    { 
                        ListViewItemFileRule item = _listRules.FocusedItem
                            as ListViewItemFileRule;
                        // Only pattern-based items are editable; OnListViewRulesBeforeLabelEdit
                        // enforces the same condition.
                        if (null != item && item.IsPatternBased) item.BeginEdit();
                    }
                    break;
                case Keys.Shift | Keys.Down:
                    e.Handled = true;
                    { 
                        ListViewItemFileRule item = _listRules.FocusedItem
                            as ListViewItemFileRule;
                        // Template rows cannot be moved by keyboard either.
                        if (null != item)
                            if (!item.IsPatternBased || item.Pattern != null)
                            {
                                index = item.Index;
                                // The last item has no neighbour below and stays put.
                                if (1 + index < _listRules.Items.Count)
                                {
                                    ListViewItemFileRule neighbor = _listRules.Items[1 + index] 
                                        as ListViewItemFileRule;
                                    // The item below must itself be movable, so a rule is never
                                    // pushed below a template row this way.
                                    if (null != neighbor)
                                        if (!neighbor.IsPatternBased || neighbor.Pattern != null)
                                        {
                                            _listRules.Items.RemoveAt(index);
                                            _listRules.Items.Insert(1 + index, item);
                                            _listRules.FocusedItem = item;
                                        }
                                }
                            }
                    }
                    break;
                case Keys.Shift | Keys.Up:
                    e.Handled = true;
                    { 
                        ListViewItemFileRule item = _listRules.FocusedItem
                            as ListViewItemFileRule;
                        // An item at index 0 has nowhere to go; otherwise it trades places with
                        // the item directly above it.
                        if (null != item && 0 < (index = item.Index)
                            && (!item.IsPatternBased || item.Pattern != null)
                            )
                        {
                            _listRules.Items.RemoveAt(index);
                            _listRules.Items.Insert(index - 1, item);
                            _listRules.FocusedItem = item;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels editing for non-pattern items; otherwise it replaces the edit box text, which
        /// starts as the formatted display label, with the bare pattern so the user edits only the
        /// pattern.
        /// </summary>
        private void OnListViewRulesBeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            ListViewItemFileRule item = _listRules.Items[e.Item] as ListViewItemFileRule;
            if (null == item || !item.IsPatternBased) { e.CancelEdit = true; return; }

            // LVM_GETEDITCONTROL returns the handle of the in-place edit box; a zero handle means
            // there is no box to fill, so the edit is cancelled.
            IntPtr hwnd_EditBox = USER32.SendMessage(_listRules.Handle, USER32.LVM_GETEDITCONTROL, 0, 0);
            if (IntPtr.Zero == hwnd_EditBox) { e.CancelEdit = true; return; }

            USER32.SetWindowText(hwnd_EditBox, item.Pattern);
        }

        private void OnListViewRulesAfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // The edit is always cancelled so the list view never stores the raw typed text as the
            // label; this handler sets Pattern and a formatted label itself.
            e.CancelEdit = true;
            // WinForms passes a null Label when the user abandons the edit, for example with
            // Escape.
            if (null == e.Label) return;
            ListViewItemFileRule item = _listRules.Items[e.Item] as ListViewItemFileRule;
            // Typing back the same pattern leaves the item untouched.
            if (null == item || !item.IsPatternBased || string.Equals(e.Label, item.Pattern))
                return;

            // Non-blank text either updates an existing rule or, when typed into a template row,
            // creates a new rule item.
            if (!string.IsNullOrWhiteSpace(e.Label))
            {
                string label = BuildRuleLabel(item.Rule, e.Label);
                if (null != item.Pattern)
                {
                    item.Pattern = e.Label;
                    item.Text = label;
                }
                else
                {
                    // item is new, insert after last existing rule item
                    int last = e.Item - 1;
                    // Walks up from the row above the edited template past further template rows.
                    // Example: real rules at 0..3, templates at 4 and 5, editing row 5: last
                    // starts at 4, a template, moves to 3, a real rule, and the new item goes in
                    // at index 4, ahead of both templates, which stay available for reuse.
                    while (0 < last)
                    {
                        ListViewItemFileRule existing = _listRules.Items[last] as ListViewItemFileRule;
                        if (null == existing || !existing.IsPatternBased || existing.Pattern != null)
                            break;
                        --last;
                    }
                    item = new ListViewItemFileRule(label, item.Rule, e.Label);
                    _listRules.Items.Insert(1 + last, item);
                    // The new rule starts checked so it takes part in the next apply.
                    item.Checked = true;
                    item.Focused = true;
                    item.Selected = true;
                }
            }
            else
            {
                // label empty, remove existing item
                if (null != item.Pattern) _listRules.Items.RemoveAt(e.Item);
            }
        }

        /// <summary>
        /// Formats the label for the four pattern rule kinds with the pattern in angle brackets;
        /// any other rule yields "~~~", and the pattern is dropped because that text has no {0}.
        /// </summary>
        private static string BuildRuleLabel(FileActionRule rule, string pattern)
        {
            string label;
            switch (rule)
            {
                case FileActionRule.LinkMismatchPattern:
                    label = "LINK mismatch pattern <{0}>";
                    break;
                case FileActionRule.LinkMatchPattern:
                    label = "LINK match pattern <{0}>";
                    break;
                case FileActionRule.RetainMismatchPattern:
                    label = "Retain mismatch pattern <{0}>";
                    break;
                case FileActionRule.RetainMatchPattern:
                    label = "Retain match pattern <{0}>";
                    break;
                default:
                    label = "~~~";
                    break;
            }
            return string.Format(label, pattern);
        }

        #endregion

        /// <summary>
        /// Builds the comparer and LINK selectors from the checked rules, clears all stored
        /// actions, reassesses every duplicated record and saves the results.
        /// </summary>
        private void OnButtonApplyRules(object sender, EventArgs e)
        {
            FileRecordComparer comparer;
            FileLinkGroupSelector[] selectors;
            BuildFileRecordComparer(out comparer, out selectors);

            FileResolver resolver = new FileResolver(PrepareFileSelector(), comparer, selectors);
            _storage.ResetFileActions();
            foreach (var record in resolver.AssessAction(_storage.ListDuplicatedFileRecords(0)))
            {
                // After ResetFileActions a zero action needs no write, so only nonzero actions are
                // stored.
                if (0 != record.Action)
                    _storage.UpdateFileAction(record.UID, record.Action);
                ScanStorage.ViewFileRecord[] collection;
                // If the cached block holding this FileNo is loaded, the record is replaced in
                // place so the duplicates view shows the new action without reloading. The slot is
                // the offset from the block's first FileNo: first 200 and record 203 give slot 3.
                if (_cache.Get(record.FileNo, out collection))
                    collection[record.FileNo - collection[0].FileNo] = record;
            }

            _tabControl.SelectedTab = _tabPageDuplicates;
        }

        #region support for custom duplicate file resolution rules

        /// <summary>
        /// Walks the checked rule items in list order. Each Retain rule appends a comparison, and
        /// each LINK pattern is tagged with the number of comparisons added before it.
        /// </summary>
        private void BuildFileRecordComparer(out FileRecordComparer comparer, 
            out FileLinkGroupSelector[] groupSelectors)
        {
            List<Comparison<ScanStorage.ViewFileRecord>> comparers
                = new List<Comparison<ScanStorage.ViewFileRecord>>();
            List<STuple<int, string>> matchPatterns = new List<STuple<int, string>>();
            List<STuple<int, string>> mismatchPatterns = new List<STuple<int, string>>();
            for (int i = 0; i < _listRules.Items.Count; ++i)
            {
                ListViewItem item = _listRules.Items[i];
                if (!item.Checked) continue;
                ListViewItemFileRule ritem = item as ListViewItemFileRule;
                if (null == ritem) continue;

                switch (ritem.Rule)
                {
                    //
                    //  LINK rules
                    //
                    case FileActionRule.LinkMatchPattern:
                        // LINK patterns add no comparison; they remember comparers.Count, their
                        // position in the chain of comparisons. Because that count only grows,
                        // both pattern lists are sorted by position.
                        matchPatterns.Add(STuple.New(comparers.Count, ritem.Pattern));
                        break;
                    case FileActionRule.LinkMismatchPattern:
                        mismatchPatterns.Add(STuple.New(comparers.Count, ritem.Pattern));
                        break;
                    //
                    // Retain rules
                    //
                    case FileActionRule.RetainDeeperPath:
                        // All comparisons return a negative value when x is the file the rule
                        // favours. Example for deeper path: x at level 5 and y at level 3 give 3 -
                        // 5 = -2, so x sorts first.
                        comparers.Add((x, y) => PathUtil.DirectoryLevel(y.Path)
                            - PathUtil.DirectoryLevel(x.Path));
                        break;
                    case FileActionRule.RetainShallowerPath:
                        comparers.Add((x, y) => PathUtil.DirectoryLevel(x.Path)
                            - PathUtil.DirectoryLevel(y.Path));
                        break;
                    case FileActionRule.RetainLongerPath:
                        comparers.Add((x, y) => y.Path.Length - x.Path.Length);
                        break;
                    case FileActionRule.ShorterPath:
                        comparers.Add((x, y) => x.Path.Length - y.Path.Length);
                        break;
                    case FileActionRule.RetainLongerDirectoryName:
                        comparers.Add((x, y) => Utils.CompareFirstLongerPath(y.Path, x.Path));
                        break;
                    case FileActionRule.RetainShorterDirectoryName:
                        comparers.Add((x, y) => Utils.CompareFirstLongerPath(x.Path, y.Path));
                        break;
                    case FileActionRule.RetainLongerFileName:
                        comparers.Add((x, y) => Utils.CompareLongerFileName(y.Path, x.Path));
                        break;
                    case FileActionRule.RetainShorterFileName:
                        comparers.Add((x, y) => Utils.CompareLongerFileName(x.Path, y.Path));
                        break;
                    case FileActionRule.RetainOlderCreationDate:
                        // Both creation-date rules compare the records' MTime values.
                        comparers.Add((x, y) => x.MTime.CompareTo(y.MTime));
                        break;
                    case FileActionRule.RetainYoungerCreationDate:
                        comparers.Add((x, y) => y.MTime.CompareTo(x.MTime));
                        break;
                    case FileActionRule.RetainSmallerFileLength:
                        comparers.Add((x, y) => x.Length.CompareTo(y.Length));
                        break;
                    case FileActionRule.RetainLargerFileLength:
                        comparers.Add((x, y) => y.Length.CompareTo(x.Length));
                        break;
                    case FileActionRule.RetainLowerImageResolution:
                        comparers.Add((x, y) => Utils.CompareImageResolution(x.ResX, 
                            x.ResY, y.ResX, y.ResY));
                        break;
                    case FileActionRule.RetainHigherImageResolution:
                        comparers.Add((x, y) => Utils.CompareImageResolution(y.ResX, 
                            y.ResY, x.ResX, x.ResY));
                        break;
                    case FileActionRule.RetainLowerImageDPI:
                        comparers.Add((x, y) => x.ResZ - y.ResZ);
                        break;
                    case FileActionRule.RetainHigherImageDPI:
                        comparers.Add((x, y) => y.ResZ - x.ResZ);
                        break;
                    case FileActionRule.RetainMatchPattern:
                        // ritem is declared inside the loop, so each lambda keeps its own item and
                        // pattern. A bool compares false below true, so when only x matches,
                        // false.CompareTo(true) is -1 and x sorts first.
                        comparers.Add((x, y) => PathUtil.IsFullMatch(y.Path, ritem.Pattern)
                            .CompareTo(PathUtil.IsFullMatch(x.Path, ritem.Pattern)));
                        break;
                    case FileActionRule.RetainMismatchPattern:
                        comparers.Add((x, y) => PathUtil.IsFullMatch(x.Path, ritem.Pattern)
                            .CompareTo(PathUtil.IsFullMatch(y.Path, ritem.Pattern)));
                        break;
                }
            }

            var comparisons = comparers.ToArray();
            comparer = new FileRecordComparer(comparisons, comparisons.Length);

            // Without LINK patterns there are no group selectors, and the resolver receives null.
            if (0 == matchPatterns.Count && 0 == mismatchPatterns.Count)
            {
                groupSelectors = null;
                return;
            }

            int patterns = 0, exceptions = 0;
            List<string> patternsBuilder = new List<string>(), exceptionsBuilder = new List<string>();
            List<FileLinkGroupSelector> selectors = new List<FileLinkGroupSelector>();
            // Merges the two position-sorted lists. Each pass takes the smallest pending position
            // and builds one selector from all match and mismatch patterns at that position.
            // Example: match positions [0, 2] and mismatch [2] give a selector at 0 with one
            // pattern and no exceptions, then one at 2 with one pattern and one exception.
            while (patterns < matchPatterns.Count || exceptions < mismatchPatterns.Count)
            {
                // comparisons.Length is an upper bound, because no recorded position can exceed
                // the final comparison count.
                int group = comparisons.Length;
                if (patterns < matchPatterns.Count && matchPatterns[patterns].Item1 < group)
                    group = matchPatterns[patterns].Item1;
                if (exceptions < mismatchPatterns.Count && mismatchPatterns[exceptions].Item1 < group)
                    group = mismatchPatterns[exceptions].Item1;
                while (patterns < matchPatterns.Count && matchPatterns[patterns].Item1 == group)
                    patternsBuilder.Add(matchPatterns[patterns++].Item2);
                while (exceptions < mismatchPatterns.Count && mismatchPatterns[exceptions].Item1 == group)
                    exceptionsBuilder.Add(mismatchPatterns[exceptions++].Item2);
                selectors.Add(new FileLinkGroupSelector(comparisons, group, 
                    patternsBuilder.ToArray(), exceptionsBuilder.ToArray()));
                patternsBuilder.Clear();
                exceptionsBuilder.Clear();
            }
            groupSelectors = selectors.ToArray();
        }

        #endregion

        #region support for the "help/about" tab of the main UI

        /// <summary>
        /// The handler detaches itself so this setup runs only on the first paint. The release
        /// check runs on the thread pool, and the label update is posted to the UI context only if
        /// the check completes without an exception.
        /// </summary>
        private void OnTabPageAboutPaint(object sender, PaintEventArgs e)
        {
            _tabPageAbout.Paint -= OnTabPageAboutPaint;
            Task.Run(() => { CheckLatestRelease(); }
                ).ContinueWith(task => ShowUpdateLabel(task), CancellationToken.None, 
                TaskContinuationOptions.OnlyOnRanToCompletion, 
                TaskScheduler.FromCurrentSynchronizationContext());

            _labelProductName.Text = Application.ProductName;
            _labelVersion.Text = string.Format("Version {0}", Application.ProductVersion);
            var assembly = Assembly.GetExecutingAssembly();

            var copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
            if (null != copyright)
                _labelCopyright.Text = copyright.Copyright;
            var company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
            if (null != company)
                _labelCompanyName.Text = company.Company;

            try
            {
                // The help text is embedded as gzip-compressed RTF named after the form's
                // namespace; a missing resource or any read or decode failure leaves the help box
                // unchanged.
                using (Stream resstrm = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType().Namespace + ".Resources.HELP.rtf.gz"))
                    if (null != resstrm)
                        using (Stream unziper = new GZipStream(resstrm, CompressionMode.Decompress))
                            using (StreamReader reader = new StreamReader(unziper))
                            {
                                _textBoxHelp.Rtf = reader.ReadToEnd();
                            }
            }
            catch { }
        }

        private void OnLinkSendMessageClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var proc = new Process())
            {
                // The mailto URI is handed to the shell, which opens the default mail client.
                proc.StartInfo.FileName = string.Format("mailto:{0}?subject=Feedback", SUPPORT_EMAIL);
                proc.Start();
            }
        }

        private void OnLinkVisitHomepageClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var proc = new Process())
            {
                proc.StartInfo.FileName = URL_PRODUCT_SITE;
                proc.Start();
            }
        }

        private void OnLinkDownloadNewVersionClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Until a release check has produced an http or https address, the link does nothing.
            if (string.IsNullOrEmpty(_latestReleaseURI)) return;
            using (var proc = new Process())
            {
                proc.StartInfo.FileName = _latestReleaseURI;
                proc.Start();
            }
        }

        /// <summary>
        /// Clears the shared static release fields, then reads four lines from the release info
        /// response: version, date, release address (relative or absolute) and a Base64 value.
        /// </summary>
        private static void CheckLatestRelease()
        {
            _latestReleaseVersion = null;
            _latestReleaseDate = DateTime.MinValue;
            _latestReleaseURI = null;
            _latestReleaseSignature = null;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL_RELEASE_INFO);
            request.Accept = "text/text, */*";
            request.UserAgent = Application.ProductName + '-' + Application.ProductVersion;
            request.Headers.Add("Accept-Encoding: identity");
            request.Headers.Add("Cache-Control: max-age=" + (8 * 3600));
            request.Proxy = WebRequest.DefaultWebProxy;
            request.KeepAlive = false;
            // Redirects are not followed, so a 3xx answer fails the OK check below and leaves
            // every field cleared.
            request.AllowAutoRedirect = false; // do not redirect
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpStatusCode.OK == response.StatusCode)
                    {
                        // Without a charset in the response, the body is decoded as ASCII.
                        Encoding encoding = string.IsNullOrEmpty(response.CharacterSet)
                            ? Encoding.ASCII : Encoding.GetEncoding(response.CharacterSet);
                        using (Stream stream = response.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream, encoding))
                        {
                            _latestReleaseVersion = reader.ReadLine();
                            // The parse result is ignored; a bad or missing date leaves
                            // _latestReleaseDate at DateTime.MinValue.
                            DateTime.TryParse(reader.ReadLine(), DateTimeFormatInfo.InvariantInfo,
                                DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowInnerWhite 
                                | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite, 
                                out _latestReleaseDate);
                            // A relative address is resolved against the info URL, and only http
                            // or https results are kept. A missing line or malformed text here, or
                            // in the Base64 line below, throws something other than WebException,
                            // which faults the task so OnTabPageAboutPaint's continuation never
                            // calls ShowUpdateLabel.
                            Uri releaseUri = new Uri(new Uri(URL_RELEASE_INFO), reader.ReadLine());
                            if (releaseUri.Scheme == Uri.UriSchemeHttp || releaseUri.Scheme == Uri.UriSchemeHttps)
                                _latestReleaseURI = releaseUri.AbsoluteUri;
                            _latestReleaseSignature = Convert.FromBase64String(reader.ReadLine());
                        }
                    }
                }
            }
            catch (WebException) { }
        }

        /// <summary>
        /// Reveals the link whenever the fetched version differs from the running one. The label's
        /// designer text serves as a format string receiving the version in {0}, and the whole
        /// resulting text becomes clickable.
        /// </summary>
        private void ShowUpdateLabel(Task task)
        {
            if (task.IsCompleted && null != _latestReleaseVersion 
                && _latestReleaseVersion != Application.ProductVersion)
            {
                string linktext = string.Format(_linkLabelNewVersion.Text, _latestReleaseVersion);
                _linkLabelNewVersion.Text = linktext;
                _linkLabelNewVersion.LinkArea = new LinkArea(0, linktext.Length);
                _linkLabelNewVersion.Visible = true;
            }
        }

        #endregion        

        #region auto-generated

        /// <summary>
        /// Disposes designer-created components when disposing explicitly, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

    }
}
