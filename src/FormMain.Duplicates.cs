/*
 * Drives the duplicate-file part of the main window: the statistics boxes and pie charts, the
 * virtual files grid, the marking commands, the preview windows, and the commands that recycle,
 * delete, hard-link or report the marked files. The grid shows no rows of its own; each cell event
 * turns its 0-based row index into a 1-based FileNo and calls GetFileRecord. GetFileRecord reads
 * records from _storage one duplicate group at a time and keeps each group as a shared array in
 * _cache. The marking and file commands write each new Action both to _storage and into those
 * cached arrays, so the grid shows the change without reloading. A record's Action is 0 to keep
 * it, -2 to mark it for deletion, -1 once it has been processed, or the UID of the record whose
 * content it should become a hard link to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RALRAREX.Common;
using RALRAREX.WinAPI;

namespace RALRAREX.DeDuplicator
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Copies the file counters from _storage into the text boxes, but only when the total
        /// count or total length has changed. The group figures are refreshed from here only in
        /// that case.
        /// </summary>
        private void UpdateFilesStatistic()
        {
            if (_statQTotal != _storage.StatisticQuantityTotal || _statLTotal != _storage.StatisticLengthTotal)
            {
                _statQTotal = _storage.StatisticQuantityTotal;
                _tbStatQTotal.Text = _statQTotal.ToString("N0");

                _statLTotal = _storage.StatisticLengthTotal;
                _tbStatLTotal.Text = _statLTotal.ToString("N0");

                // The "other" length is what is left of the total after images, audio plus video,
                // and executables are taken away. For example, a total of 1,000 with 300 in
                // images, 500 in audio and video and 100 in executables leaves 100.
                _statLOther = _storage.StatisticLengthTotal;

                _statLImages = _storage.StatisticLengthImages;
                _statLOther -= _statLImages;
                _tbStatLImages.Text = _statLImages.ToString("N0");

                _statLAudioVideo = _storage.StatisticLengthAudio + _storage.StatisticLengthVideo;
                _statLOther -= _statLAudioVideo;
                _tbStatLAudioVideo.Text = _statLAudioVideo.ToString("N0");

                _statLExecutable = _storage.StatisticLengthExecutable;
                _statLOther -= _statLExecutable;
                _tbStatLExecutable.Text = _statLExecutable.ToString("N0");

                _tbStatLOther.Text = _statLOther.ToString("N0");

                // Forces the file-type pie to repaint with the new figures.
                _panelStatFileTypes.Invalidate();

                UpdateGroupsStatistic();
            }
        }

        /// <summary>
        /// Refreshes the group counters only when one of the six cached quantity or length values
        /// differs from _storage. Each group counts as one original, and the clone figures are the
        /// non-unique totals minus the group totals. For example, 3 groups holding 10 files show 3
        /// originals and 7 clones.
        /// </summary>
        private void UpdateGroupsStatistic()
        {
            if (_statQNonUniqueGroups != _storage.StatisticQuantityNonUniqueGroups || _statQNonUnique != _storage.StatisticQuantityNonUnique || _statQUnique != _storage.StatisticQuantityUnique
                || _statLNonUniqueGroups != _storage.StatisticLengthNonUniqueGroups || _statLNonUnique != _storage.StatisticLengthNonUnique || _statLUnique != _storage.StatisticLengthUnique)
            {
                _statQNonUniqueGroups = _storage.StatisticQuantityNonUniqueGroups;
                _statQNonUnique = _storage.StatisticQuantityNonUnique;
                _statQUnique = _storage.StatisticQuantityUnique;
                _tbStatQOriginals.Text = _statQNonUniqueGroups.ToString("N0");
                _tbStatQClones.Text = (_statQNonUnique - _statQNonUniqueGroups).ToString("N0");
                _tbStatQUnique.Text = _statQUnique.ToString("N0");
                _statLNonUniqueGroups = _storage.StatisticLengthNonUniqueGroups;
                _statLNonUnique = _storage.StatisticLengthNonUnique;
                _statLUnique = _storage.StatisticLengthUnique;
                _tbStatLOriginals.Text = _statLNonUniqueGroups.ToString("N0");
                _tbStatLClones.Text = (_statLNonUnique - _statLNonUniqueGroups).ToString("N0");
                _tbStatLUnique.Text = _statLUnique.ToString("N0");

                // Both pies read the cached figures, so they are repainted only after the cache is
                // updated.
                _panelStatFileQuantity.Invalidate();
                _panelStatFileLength.Invalidate();
            }
        }

        /// <summary>
        /// Draws one pie slice per value, using brushes[i] for values[i]. The disc is centred in
        /// bounds, 36 pixels smaller than its shorter side, and at most 360 pixels across. When the
        /// sum is not positive, the whole disc is filled with the last brush.
        /// </summary>
        private void DrawStatisticPie(Graphics g, Rectangle bounds, Brush[] brushes, params long[] values)
        {
            if (values == null)
            {
                return;
            }
            var size = Math.Min(Math.Min(bounds.Width, bounds.Height) - 36, 360);
            var diamondBounds = new Rectangle(bounds.Left + (bounds.Width - size) / 2, bounds.Top + (bounds.Height - size) / 2, size, size);
            long sum = 0;
            var i = values.Length;
            while (0 <= --i )
            {
                sum += values[i];
            }
            // GDI+ angles are measured clockwise from the positive x-axis, so -90 means twelve
            // o'clock.
            if (sum <= 0)
            {
                g.FillEllipse(brushes[brushes.Length - 1], diamondBounds);
            }
            else
            {
                // The values are walked from last to first. The running total is negative, so each
                // sweep is negative and the slices follow one another counter-clockwise from the
                // top. For example, with values (1, 3) the last value fills -90 with a sweep of
                // -270, ending at -360. The first value then adds a sweep of -90, ending at -450,
                // which closes the circle.
                var start = -90;
                long length = 0;
                i = values.Length;
                while (0 <= --i)
                {
                    // A zero value is skipped, so no empty slice is drawn and start stays where it
                    // is.
                    if (values[i] == 0)
                    {
                        continue;
                    }
                    length -= values[i];
                    // The multiplication is done on the long running total before dividing by sum.
                    // Each end angle comes from the running total, not from adding up rounded
                    // slice sizes, so rounding errors do not pile up.
                    var end = Convert.ToInt32(length * 360 / sum) - 90;
                    g.FillPie(brushes[i], diamondBounds, start, end - start);
                    start = end;
                }
            }
        }

        /// <summary>
        /// Returns the record for a 1-based FileNo. It serves the record from _cache when it can;
        /// otherwise it reads from the lead of that file's group and caches whole groups. The
        /// result is never null: when the file is not found, an empty ViewFileRecord is returned.
        /// </summary>
        private ScanStorage.ViewFileRecord GetFileRecord(int fileNo)
        {
            ScanStorage.ViewFileRecord[] records;
            if (_cache.Get(fileNo, out records))
            {
                // A cached array holds one group in consecutive FileNo order, so the offset from
                // its first FileNo indexes straight into it.
                return records[fileNo - records[0].FileNo];
            }
            ScanStorage.ViewFileRecord result = null;
            // This is a read budget. Once it runs out, reading stops either when the target has
            // not been found or when a group other than the target's begins. The target's own
            // group is therefore always read to its end.
            var cacheLength = CACHE_LOAD_LENGTH;
            var chunk = new List<ScanStorage.ViewFileRecord>();
            long lastGroupNo = -1;
            foreach (var r in _storage.ListDuplicatedFileRecords(_storage.FindGroupLead(fileNo)))
            {
                if (r.FileNo == fileNo)
                {
                    result = r;
                }
                // A change of GroupNo means chunk now holds one complete group. That array is
                // stored in _cache under each of its FileNos, so any row of the group finds the
                // same array.
                if (lastGroupNo != r.GroupNo && 0 < chunk.Count)
                {
                    records = chunk.ToArray();
                    chunk.Clear();
                    for (var i = 0; i < records.Length; i++)
                    {
                        ScanStorage.ViewFileRecord[] removedChunk;
                        if (_cache.Put(records[i].FileNo, records, out removedChunk))
                        {
                            // When Put evicts a chunk, the other FileNo keys that still point at
                            // that chunk are removed as well. This is skipped when the evicted
                            // chunk spans the requested fileNo.
                            if (fileNo < removedChunk[0].FileNo || removedChunk[removedChunk.Length - 1].FileNo < fileNo)
                            {
                                foreach (var x in removedChunk)
                                {
                                    _cache.Remove(x.FileNo);
                                }
                            }
                        }
                    }
                }
                lastGroupNo = r.GroupNo;
                chunk.Add(r);
                // The budget counts records, not groups. For example, with a budget of 3 and the
                // target in a group of 5, reading carries on until the first record of the next
                // group arrives; that group change first caches the target's complete group.
                if (0 >= --cacheLength)
                {
                    if (result == null)
                    {
                        break;
                    }
                    if (result.GroupNo != lastGroupNo)
                    {
                        break;
                    }
                }
            }
            // The last chunk is cached only when it is the target's group. A trailing chunk from a
            // different group may have been cut off by the budget, so caching it could store an
            // incomplete group.
            if (0 < chunk.Count && result != null && result.GroupNo == lastGroupNo)
            {
                records = chunk.ToArray();
                chunk.Clear();
                for (var i = 0; i < records.Length; i++)
                {
                    ScanStorage.ViewFileRecord[] removedChunk;
                    if (_cache.Put(records[i].FileNo, records, out removedChunk))
                    {
                        if (fileNo < removedChunk[0].FileNo || removedChunk[removedChunk.Length - 1].FileNo < fileNo)
                        {
                            foreach (var x in removedChunk)
                            {
                                _cache.Remove(x.FileNo);
                            }
                        }
                    }
                }
            }
            return result ?? new ScanStorage.ViewFileRecord();
        }

        /// <summary>
        /// Colours each cell by its record. Groups alternate between the window and info colours by
        /// the parity of GroupNo. Processed records (Action -1) are struck out, and files rejected
        /// by the file selector are greyed.
        /// </summary>
        private void OnGridFilesCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (_storage == null)
            {
                return;
            }
            var record = GetFileRecord(1 + e.RowIndex);
            // odd/even
            if ((record.GroupNo & 1) != 0)
            {
                e.CellStyle.ForeColor = SystemColors.WindowText;
                e.CellStyle.BackColor = SystemColors.Window;
            }
            else
            {
                e.CellStyle.ForeColor = SystemColors.InfoText;
                e.CellStyle.BackColor = SystemColors.Info;
            }
            // strike out
            if (record.Action == -1)
            {
                // The strikeout font is created once, from the first cell style that needs it, and
                // then reused for every struck-out cell.
                e.CellStyle.Font = _strikeoutFont ?? (_strikeoutFont = new Font(e.CellStyle.Font, FontStyle.Strikeout));
            }
            if (!PrepareFileSelector().IsFileInvolved(record.Path))
            {
                e.CellStyle.ForeColor = SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Supplies virtual cell values by column. Column 0 shows the link icon for a positive
        /// Action, the trash icon for -2, and nothing otherwise. Column 4 shows RawFileID in
        /// hexadecimal.
        /// </summary>
        private void OnGridFilesCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (_storage == null)
            {
                return;
            }
            var record = GetFileRecord(1 + e.RowIndex);
            switch (e.ColumnIndex)
            {
                case 0:
                    if (record.Action > 0)
                    {
                        e.Value = IMG_LINK;
                    }
                    else if (record.Action == -2)
                    {
                        e.Value = IMG_TRASH_BIN;
                    }
                    else
                    {
                        e.Value = null;
                    }
                    break;
                case 1:
                    e.Value = Path.GetFileName(record.Path);
                    break;
                case 2:
                    e.Value = record.Length.ToString("N0");
                    break;
                case 3:
                    e.Value = record.MTime.ToLocalTime().ToString("G");
                    break;
                case 4:
                    e.Value = record.RawFileID.ToString("X");
                    break;
                case 5:
                    // A null or empty path is passed through as it is, instead of being handed to
                    // Path.GetDirectoryName.
                    e.Value = string.IsNullOrEmpty(record.Path) ? record.Path : Path.GetDirectoryName(record.Path);
                    break;
            }
        }

        /// <summary>
        /// Sets a row's Action in _storage and in the cached record, then repaints its icon cell.
        /// Processed rows (Action -1) and rows that already have this action are left alone.
        /// </summary>
        private void SetGridFilesAction(int rowNum, long action)
        {
            var record = GetFileRecord(1 + rowNum);
            if (record == null || record.Action == -1 || record.Action == action)
            {
                return;
            }
            ScanStorage.ViewFileRecord[] records;
            // When the row is the current link target (its Action equals its own UID), changing it
            // would leave other records linking to it. The first later record in the cached group
            // that links to it becomes the new target, and it and every later record linking to
            // the old target are moved to the new UID.
            if (record.Action == record.UID && _cache.Get(1 + rowNum, out records))
            {
                var recNo = (int)(records[0].FileNo - 1);
                // This is the index in the cached array just after the changed row. For example, a
                // chunk starting at FileNo 5 puts row 6 (FileNo 7) at index 2, so the scan starts
                // at index 3. The grid row of index j is then records[0].FileNo - 1 + j.
                var start = (int)(rowNum + 2 - records[0].FileNo);
                for (var i = start; i < records.Length; i++)
                {
                    if (records[i].Action == record.UID)
                    {
                        var origAction = records[i].UID;
                        for (var j = i; j < records.Length; j++)
                        {
                            if (records[j].Action == record.UID)
                            {
                                _storage.UpdateFileAction(records[j].UID, origAction);
                                records[j].Action = origAction;
                                _gridFiles.InvalidateCell(_colFileAction.Index, recNo + j);
                            }
                        }
                        break;
                    }
                }
            }
            _storage.UpdateFileAction(record.UID, action);
            record.Action = action;
            _gridFiles.InvalidateCell(_colFileAction.Index, rowNum);
        }

        /// <summary>
        /// The space key toggles the selection. If the lowest selected row is 0 (keep), every
        /// selected row is marked for deletion; otherwise every selected row is set back to 0.
        /// </summary>
        private void OnGridFilesKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                var rowsNums = GetSortedSelectedFileRows();
                if (rowsNums == null)
                {
                    return;
                }
                var first = GetFileRecord(1 + rowsNums[0]);
                if (first == null)
                {
                    return;
                }
                var action = first.Action == 0 ? -2 : 0;
                var i = rowsNums.Length;
                while (0 <= --i)
                {
                    SetGridFilesAction(rowsNums[i], action);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Disposes every cached preview form that the Withdraw callback receives, returning true
        /// for each one.
        /// </summary>
        private void ClosePreviewForms()
        {
            _previewForms.Withdraw((id, form) =>
            {
                form.Dispose();
                return true;
            });
        }

        /// <summary>
        /// Opens or brings forward preview windows for the selected image rows whose files still
        /// match their scan data. The number of images handled is capped at the cache capacity.
        /// Each window is laid out next to the one placed before it, starting beside the first open
        /// preview, or beside this form when no preview is open.
        /// </summary>
        private void OnShowPreview(object sender, EventArgs e)
        {
            if (_gridFiles.SelectedRows.Count == 0)
            {
                return;
            }
            var count = 0;
            Form owner = _previewForms.Values.FirstOrDefault(v => !v.IsDisposed) ?? (Form)this;
            for (var i = 0; i < _gridFiles.SelectedRows.Count; i++)
            {
                var record = GetFileRecord(1 + _gridFiles.SelectedRows[i].Index);
                if (record.ContentType == FileContentType.Image && IsFilePresent(record))
                {
                    if (count >= _previewForms.Capacity)
                    {
                        break;
                    }
                    // look up the form with the same Link UID in the cache
                    PreviewForm form;
                    // A live preview cached under the same UID is reused and un-minimized instead
                    // of opening a second window for it.
                    if (_previewForms.Get(record.UID, out form) && !form.IsDisposed)
                    {
                        if (form.WindowState == FormWindowState.Minimized)
                        {
                            form.WindowState = FormWindowState.Normal; // restore minimized window
                        }
                    }
                    else
                    {
                        form = new PreviewForm(record);
                        form.Owner = this;
                        form.FormClosed += OnPreviewFormClosed;
                        PreviewForm removedForm;
                        // When adding the new form to the cache evicts an older one, the evicted
                        // form is disposed so its window closes.
                        if (_previewForms.Put(record.UID, form, out removedForm))
                        {
                            removedForm.Dispose();
                        }
                    }

                    form.BringToFront();
                    SmartLayout(owner, form);
                    form.Show();
                    // The chain moves on, so the next preview is placed relative to this one.
                    owner = form;
                    count++;
                }
            }
        }

        /// <summary>
        /// When the user closes a preview, its cache entry is dropped, but only if the entry under
        /// its LinkUID is still this same form. The entry is kept when the application exits, when
        /// Windows shuts down, or when the owner is closing.
        /// </summary>
        private void OnPreviewFormClosed(object sender, FormClosedEventArgs e)
        {
            if (e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.FormOwnerClosing)
            {
                var form = sender as PreviewForm;
                if (form != null)
                {
                    // The check against the form itself means a newer form cached under the same
                    // key is not removed.
                    _previewForms.RemoveIff(form.LinkUID, v => object.Equals(v, form));
                }
            }
        }

        /// <summary>
        /// Positions form beside neighbourForm, trying a fixed list of spots in order and taking
        /// the first one that fits inside neighbourForm's screen working area. Most of the tries
        /// also skip spots that would overlap this main form. If none fits, Windows picks the
        /// location.
        /// </summary>
        private void SmartLayout(Form neighbourForm, Form form)
        {
            if (neighbourForm == null || neighbourForm == form)
            {
                return;
            }
            // SetDesktopLocation only sticks for a form that is shown afterwards when the start
            // position is Manual. The final fallback changes it back.
            form.StartPosition = FormStartPosition.Manual;
            var screenBounds = Screen.GetWorkingArea(neighbourForm);
            var formBounds = neighbourForm.DesktopBounds;
            var subformBounds = form.DesktopBounds;
            var ownerBounds = this.DesktopBounds;
            // try to layout right near neighbour form
            if (formBounds.Top + form.Height <= screenBounds.Bottom && formBounds.Right + form.Width <= screenBounds.Right
                && !ownerBounds.IntersectsWith(new Rectangle(formBounds.Right, formBounds.Top, subformBounds.Width, subformBounds.Height)))
            {
                form.SetDesktopLocation(formBounds.Right, formBounds.Top);
                return;
            }
            // try to layout right near owner form
            if (formBounds.Top + form.Height <= screenBounds.Bottom && formBounds.Right <= ownerBounds.Right && ownerBounds.Right + form.Width <= screenBounds.Right)
            {
                form.SetDesktopLocation(ownerBounds.Right, formBounds.Top);
                return;
            }
            // try to layout near neighbour form bottom on the screen left edge
            if (formBounds.Bottom + subformBounds.Height <= screenBounds.Bottom
                && !ownerBounds.IntersectsWith(new Rectangle(screenBounds.Left, formBounds.Bottom, subformBounds.Width, subformBounds.Height)))
            {
                form.SetDesktopLocation(screenBounds.Left, formBounds.Bottom);
                return;
            }
            // try to layout near neighbour form bottom on the right side of owner form
            if (formBounds.Bottom + subformBounds.Height <= screenBounds.Bottom && screenBounds.Left <= ownerBounds.Right && ownerBounds.Right + form.Width <= screenBounds.Right)
            {
                form.SetDesktopLocation(ownerBounds.Right, formBounds.Bottom);
                return;
            }
            // try to layout near on the screen top left corner
            if (!ownerBounds.IntersectsWith(new Rectangle(screenBounds.Left, screenBounds.Top, subformBounds.Width, subformBounds.Height)))
            {
                form.SetDesktopLocation(screenBounds.Left, screenBounds.Top);
                return;
            }
            // try to layout at the top right side of owner form
            if (screenBounds.Left <= ownerBounds.Right && ownerBounds.Right + form.Width <= screenBounds.Right)
            {
                form.SetDesktopLocation(ownerBounds.Right, screenBounds.Top);
                return;
            }
            // let Windows choose the location
            form.StartPosition = FormStartPosition.WindowsDefaultLocation;
        }

        /// <summary>
        /// Opens each selected file that still matches its scan data with its associated program.
        /// The "open" verb is used when the file type offers it.
        /// </summary>
        private void OnShowFile(object sender, EventArgs e)
        {
            for (var i = 0; i < _gridFiles.SelectedRows.Count; i++)
            {
                var record = GetFileRecord(1 + _gridFiles.SelectedRows[i].Index);
                if (IsFilePresent(record))
                {
                    var info = new ProcessStartInfo(record.Path);
                    if (info.Verbs.Contains("open"))
                    {
                        info.Verb = "open";
                    }
                    // Process.Start returns null when no new process is started, so the result is
                    // disposed only when one exists.
                    Process.Start(info)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Collects the folders of the selected, still-present files in a set, so each folder is
        /// opened in the shell only once, however many of its files are selected.
        /// </summary>
        private void OnShowFileDirectory(object sender, EventArgs e)
        {
            var directories = new HashSet<string>();
            for (var i = 0; i < _gridFiles.SelectedRows.Count; i++)
            {
                var record = GetFileRecord(1 + _gridFiles.SelectedRows[i].Index);
                if (IsFilePresent(record))
                {
                    directories.Add(Path.GetDirectoryName(record.Path));
                }
            }
            foreach (var s in directories)
            {
                Process.Start(new ProcessStartInfo(s))?.Dispose();
            }
        }

        /// <summary>
        /// Returns the selected grid row indexes in ascending order, or null when nothing is
        /// selected. Callers rely on the null to do nothing.
        /// </summary>
        private int[] GetSortedSelectedFileRows()
        {
            var count = _gridFiles.SelectedRows.Count;
            if (count == 0)
            {
                return null;
            }
            var rows = new int[count];
            while (0 <= --count)
            {
                rows[count] = _gridFiles.SelectedRows[count].Index;
            }
            Array.Sort(rows);
            return rows;
        }

        /// <summary>
        /// Sets every selected row back to 0 (keep).
        /// </summary>
        private void OnMarkHold(object sender, EventArgs e)
        {
            var rows = GetSortedSelectedFileRows();
            if (rows == null)
            {
                return;
            }
            var i = rows.Length;
            while (0 <= --i)
            {
                SetGridFilesAction(rows[i], 0);
            }
        }

        /// <summary>
        /// Marks every selected row with -2 (delete).
        /// </summary>
        private void OnMarkDelete(object sender, EventArgs e)
        {
            var rows = GetSortedSelectedFileRows();
            if (rows == null)
            {
                return;
            }
            var i = rows.Length;
            while (0 <= --i)
            {
                SetGridFilesAction(rows[i], -2);
            }
        }

        /// <summary>
        /// Plans hard links for the selected rows. Rows are grouped by storage UID and full-content
        /// hash; rows on storages without hard-link support are skipped. Within each group, every
        /// row is pointed at the smallest UID. For example, selected UIDs 12, 7 and 30 with the
        /// same key all get Action 7, so UID 7 becomes the target, because its Action equals its
        /// own UID.
        /// </summary>
        private void OnMarkHardLink(object sender, EventArgs e)
        {
            var rows = GetSortedSelectedFileRows();
            if (rows == null)
            {
                return;
            }
            var retains = new Dictionary<STuple<long, string>, long>();
            var i = rows.Length;
            while (0 <= --i)
            {
                var record = GetFileRecord(1 + rows[i]);
                if (record == null || !record.Storage.SupportHardLink)
                {
                    continue;
                }
                // The storage UID is part of the key because a hard link cannot span volumes.
                // Identical content on two storages therefore forms two separate link groups.
                var key = STuple.New(record.Storage.UID, record.HashFull);
                long action;
                if (!retains.TryGetValue(key, out action) || action > record.UID)
                {
                    retains[key] = record.UID;
                }
            }
            i = rows.Length;
            while (0 <= --i)
            {
                var record = GetFileRecord(1 + rows[i]);
                if (record == null || !record.Storage.SupportHardLink)
                {
                    continue;
                }
                var key = STuple.New(record.Storage.UID, record.HashFull);
                long action;
                if (retains.TryGetValue(key, out action))
                {
                    SetGridFilesAction(rows[i], action);
                }
            }
        }

        /// <summary>
        /// Clears all actions in _storage, then sets cached records marked -2 back to 0. Finally
        /// the whole action column is repainted.
        /// </summary>
        private void OnClearAllMarks(object sender, EventArgs e)
        {
            _storage.ResetFileActions();
            foreach (var cachedRecords in _cache.Values)
            {
                foreach (var record in cachedRecords)
                {
                    if (record.Action == -2)
                    {
                        record.Action = 0;
                    }
                }
            }
            _gridFiles.InvalidateColumn(_colFileAction.Index);
        }

        /// <summary>
        /// Reports whether the file at the record's path can still be opened and still matches its
        /// scan data: the same length, last-write time and volume serial number. Any difference
        /// counts as the file having gone away.
        /// </summary>
        private bool IsFilePresent(ScanStorage.FileRecord record)
        {
            const uint attribute = 0x08000080; // FILE_FLAG_SEQUENTIAL_SCAN | FILE_ATTRIBUTE_NORMAL
            var info = WindowsAPI.CreateFile(record.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, attribute, IntPtr.Zero);
            // CreateFile returns INVALID_HANDLE_VALUE (-1) on failure, which is negative as a
            // 64-bit value.
            if (info.ToInt64() < 0)
            {
                return false; // cannot open file, file disappeared
            }
            try
            {
                WindowsAPI.BY_HANDLE_FILE_INFORMATION fi;
                if (!WindowsAPI.GetFileInformationByHandle(info, out fi))
                {
                    return false; // cannot open file info, possibly file is locked
                }
                // The 64-bit values are rebuilt from their high and low halves. The low half of
                // the write time is cast to uint so that a set top bit is not sign-extended over
                // the high half.
                if ((((long)fi.FileSizeHigh << 32) | fi.FileSizeLow) != record.Length
                    || (((long)fi.LastWriteTime.dwHighDateTime << 32) | (uint)fi.LastWriteTime.dwLowDateTime) != record.MTime.ToFileTime()
                    || string.Equals(record.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fi.VolumeSerialNumber)) == false)
                {
                    return false; // file changed, treat it as file disappeared
                }
            }
            finally
            {
                // The handle is closed on every path after a successful open, including the early
                // false returns.
                WindowsAPI.CloseHandle(info);
            }
            return true;
        }

        /// <summary>
        /// Builds a file name in the same directory as path that does not exist yet. The first five
        /// characters of the file name are replaced with '@', three random characters from
        /// PATH_ALPHABET, and '@'. Up to 16 random picks are tried, and null is returned when all
        /// of them exist.
        /// </summary>
        private string BuildTmpFileName(string path)
        {
            var slash = 1 + path.LastIndexOf(Path.DirectorySeparatorChar);
            // The buffer is padded with '_' so there are always at least five characters after the
            // separator. For example, "C:\a" becomes eight characters, and the result looks like
            // "C:\@XYZ@". A longer name such as "C:\d\ab.txt" keeps its length and becomes
            // "C:\d\@XYZ@t".
            var capacity = path.Length + Math.Max(0, (slash + 5) - path.Length);
            var chars = new char[capacity];
            path.CopyTo(0, chars, 0, path.Length);
            for (var i = path.Length; i < capacity; i++)
            {
                chars[i] = '_';
            }
            chars[slash] = '@';
            chars[slash + 4] = '@';
            for (var i = 0; i < 16; i++)
            {
                chars[slash + 1] = PATH_ALPHABET[_rnd.Next(PATH_ALPHABET.Length)];
                chars[slash + 2] = PATH_ALPHABET[_rnd.Next(PATH_ALPHABET.Length)];
                chars[slash + 3] = PATH_ALPHABET[_rnd.Next(PATH_ALPHABET.Length)];
                var result = new string(chars);
                if (File.Exists(result) == false)
                {
                    return result; // no tmp file with the same name found
                }
            }
            return null; // no unique tmp file name found
        }

        /// <summary>
        /// After confirmation, walks every duplicated record in storage order. Records marked -2 go
        /// to the recycle bin; a -2 record whose file is gone or changed is just marked done. Link
        /// members are replaced by hard links to their target. Each processed record is stored in
        /// _storage and swapped into its cached array so the grid shows it.
        /// </summary>
        private void OnMoveFilesToRecycleBin(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Do you want to move all marked files into recycle bin now?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            ScanStorage.ViewFileRecord current = null;
            var count = 0;
            ScanStorage.ViewFileRecord[] cached;
            foreach (var r in _storage.ListDuplicatedFileRecords(0))
            {
                if (r.Action == -2)
                {
                    // The shell delete runs silently with undo allowed, which sends the file to
                    // the recycle bin. It warns only when the file cannot be recycled and would be
                    // removed for good.
                    if (IsFilePresent(r) == false || ShellFileOperation.Delete(r.Path, ShellFileOperation.OperationFlags.FOF_SILENT | ShellFileOperation.OperationFlags.FOF_NOCONFIRMATION | ShellFileOperation.OperationFlags.FOF_ALLOWUNDO | ShellFileOperation.OperationFlags.FOF_WANTNUKEWARNING))
                    {
                        r.Action = -1;
                        _storage.UpdateFileAction(r.UID, r.Action);
                        if (_cache.Get(r.FileNo, out cached))
                        {
                            cached[r.FileNo - cached[0].FileNo] = r;
                        }
                        count++;
                    }
                }
                else if (0 < r.Action && r.Action == r.UID)
                {
                    current = IsFilePresent(r) ? r : null;
                    r.Action = 0;
                    _storage.UpdateFileAction(r.UID, r.Action);
                    if (_cache.Get(r.FileNo, out cached))
                    {
                        cached[r.FileNo - cached[0].FileNo] = r;
                    }
                    count++;
                }
                else if (0 < r.Action && current != null && r.Action == current.UID && IsFilePresent(r))
                {
                    // The hard link is first made under a temporary name beside the original. It
                    // is renamed over the original path only after the original has been recycled,
                    // so that path never points at nothing while the link cannot yet be made.
                    var tmppath = BuildTmpFileName(r.Path);
                    if (tmppath == null)
                    {
                        continue; // cannot find name for tmp file
                    }
                    if (WindowsAPI.CreateHardLink(tmppath, current.Path, IntPtr.Zero) == false)
                    {
                        continue; // not enough rights?
                    }
                    if (ShellFileOperation.Delete(r.Path, ShellFileOperation.OperationFlags.FOF_SILENT | ShellFileOperation.OperationFlags.FOF_NOCONFIRMATION | ShellFileOperation.OperationFlags.FOF_ALLOWUNDO | ShellFileOperation.OperationFlags.FOF_WANTNUKEWARNING) == false)
                    {
                        // When recycling the original fails, the temporary link is removed and the
                        // original stays in place.
                        File.Delete(tmppath);
                        continue; // cannot delete source file?
                    }
                    File.Move(tmppath, r.Path);
                    // The record is stored again under the target's RawFileID. The updated record
                    // that comes back replaces the cached entry.
                    var rf = _storage.UpdateFileUID(r, current.RawFileID);
                    if (_cache.Get(rf.FileNo, out cached))
                    {
                        cached[rf.FileNo - cached[0].FileNo] = rf;
                    }
                    count++;
                    continue;
                }
            }
            if (0 < count)
            {
                _gridFiles.Invalidate();
            }
        }

        /// <summary>
        /// Works like the recycle command, but removes files for good. A -2 record is marked done
        /// even when its file has changed or gone and was therefore not deleted. The original of a
        /// link member is deleted directly before the temporary link takes its name.
        /// </summary>
        private void OnDeleteFiles(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Attention! This operation irreversible remove all marked files.\nDo you really want to do it right now?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            ScanStorage.ViewFileRecord current = null;
            var count = 0;
            ScanStorage.ViewFileRecord[] cached;
            foreach (var r in _storage.ListDuplicatedFileRecords(0))
            {
                if (r.Action == -2)
                {
                    if (IsFilePresent(r))
                    {
                        File.Delete(r.Path);
                    }
                    r.Action = -1;
                    _storage.UpdateFileAction(r.UID, r.Action);
                    if (_cache.Get(r.FileNo, out cached))
                    {
                        cached[r.FileNo - cached[0].FileNo] = r;
                    }
                    count++;
                }
                else if (0 < r.Action && r.Action == r.UID)
                {
                    current = IsFilePresent(r) ? r : null;
                    r.Action = 0;
                    _storage.UpdateFileAction(r.UID, r.Action);
                    if (_cache.Get(r.FileNo, out cached))
                    {
                        cached[r.FileNo - cached[0].FileNo] = r;
                    }
                    count++;
                }
                else if (0 < r.Action && current != null && r.Action == current.UID && IsFilePresent(r))
                {
                    var tmppath = BuildTmpFileName(r.Path);
                    if (tmppath == null)
                    {
                        continue; // cannot find name for tmp file
                    }
                    if (WindowsAPI.CreateHardLink(tmppath, current.Path, IntPtr.Zero) == false)
                    {
                        continue; // not enough rights?
                    }
                    File.Delete(r.Path); // delete source file
                    File.Move(tmppath, r.Path);
                    var rf = _storage.UpdateFileUID(r, current.RawFileID);
                    if (_cache.Get(rf.FileNo, out cached))
                    {
                        cached[rf.FileNo - cached[0].FileNo] = rf;
                    }
                    count++;
                    continue;
                }
            }
            if (0 < count)
            {
                _gridFiles.Invalidate();
            }
        }

        /// <summary>
        /// Writes the duplicate groups to the file chosen in the save dialog, using the format set
        /// picked from its extension. format[0] is written once as the header. format[2] is written
        /// when GroupNo changes, and one row per record follows. Every row receives the same
        /// arguments: group, length, write time, path, extension, content type, and the three
        /// resolution values.
        /// </summary>
        private void OnReportDuplicate(object sender, EventArgs e)
        {
            if (_dialogSaveReport.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // save report to distination file
            using (var stream = _dialogSaveReport.OpenFile())
            {
                using (var writer = new StreamWriter(stream, Encoding.Default))
                {
                    var format = GetReportFormats(Utils.GetExtension(_dialogSaveReport.FileName));
                    writer.Write(format[0]);
                    // groupNo starts at 0, so a record whose GroupNo is 0 never gets a group
                    // header line.
                    long groupNo = 0;
                    foreach (var r in _storage.ListDuplicatedFileRecords(0))
                    {
                        var ext = Utils.GetExtension(r.Path);
                        var contentType = Utils.GetFileContentTypeByExtension(ext);
                        if (groupNo != r.GroupNo)
                        {
                            groupNo = r.GroupNo;
                            writer.Write(format[2], r.GroupNo, r.Length, r.MTime, r.Path, ext, contentType, ResObject(r.ResX), ResObject(r.ResY), ResObject(r.ResZ));
                        }
                        // A negative GroupNo uses format[1], a record marked for deletion uses
                        // format[4], and any other record uses format[3].
                        var kind = r.GroupNo < 0 ? 1 : r.Action != -2 ? 3 : 4;
                        writer.Write(format[kind], r.GroupNo, r.Length, r.MTime, r.Path, ext, contentType, ResObject(r.ResX), ResObject(r.ResY), ResObject(r.ResZ));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same report as the duplicate report, but over every scanned record. A group
        /// header line is written whenever GroupNo changes, including between negative group
        /// numbers.
        /// </summary>
        private void OnReportAll(object sender, EventArgs e)
        {
            if (_dialogSaveReport.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // save report to distination file
            using (var stream = _dialogSaveReport.OpenFile())
            {
                using (var writer = new StreamWriter(stream, Encoding.Default))
                {
                    var format = GetReportFormats(Utils.GetExtension(_dialogSaveReport.FileName));
                    writer.Write(format[0]);
                    long groupNo = 0;
                    foreach (var r in _storage.ListAllFileRecords())
                    {
                        var ext = Utils.GetExtension(r.Path);
                        var contentType = Utils.GetFileContentTypeByExtension(ext);
                        if (groupNo != r.GroupNo)
                        {
                            groupNo = r.GroupNo;
                            writer.Write(format[2], r.GroupNo, r.Length, r.MTime, r.Path, ext, contentType, ResObject(r.ResX), ResObject(r.ResY), ResObject(r.ResZ));
                        }
                        var kind = r.GroupNo < 0 ? 1 : r.Action != -2 ? 3 : 4;
                        writer.Write(format[kind], r.GroupNo, r.Length, r.MTime, r.Path, ext, contentType, ResObject(r.ResX), ResObject(r.ResY), ResObject(r.ResZ));
                    }
                }
            }
        }

        /// <summary>
        /// Writes one format[1] row for each unique record, with no group header lines.
        /// </summary>
        private void OnReportUnique(object sender, EventArgs e)
        {
            if (_dialogSaveReport.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // save report to distination file
            using (var stream = _dialogSaveReport.OpenFile())
            {
                using (var writer = new StreamWriter(stream, Encoding.Default))
                {
                    var format = GetReportFormats(Utils.GetExtension(_dialogSaveReport.FileName));
                    writer.Write(format[0]);
                    foreach (var r in _storage.ListUniqueFileRecords())
                    {
                        var ext = Utils.GetExtension(r.Path);
                        writer.Write(format[1], r.GroupNo, r.Length, r.MTime, r.Path, ext, Utils.GetFileContentTypeByExtension(ext), ResObject(r.ResX), ResObject(r.ResY), ResObject(r.ResZ));
                    }
                }
            }
        }

        /// <summary>
        /// Boxes a positive resolution. Zero or a negative value becomes null, which string
        /// formatting writes as an empty field.
        /// </summary>
        private static object ResObject(int r)
        {
            return 0 < r ? (object)r : null;
        }

        /// <summary>
        /// Picks the CSV or batch format set when the extension ends with "csv" or "bat", ignoring
        /// case. Any other extension gets the text format set.
        /// </summary>
        private static string[] GetReportFormats(string extension)
        {
            if (extension.EndsWith("csv", StringComparison.InvariantCultureIgnoreCase))
            {
                return CSV_FORMATER;
            }
            if (extension.EndsWith("bat", StringComparison.InvariantCultureIgnoreCase))
            {
                return BAT_FORMATER;
            }
            return TXT_FORMATER;
        }

        /// <summary>
        /// Refills the rules list with one item per FileActionRule, in a fixed order. The four
        /// pattern entries all share one italic font instance, which marks them as entries that add
        /// a pattern when ENTER is pressed.
        /// </summary>
        private void InitListViewRules()
        {
            _listRules.Items.Clear();
            AddListViewRuleItem("Retain file with deeper path", FileActionRule.RetainDeeperPath);
            AddListViewRuleItem("Retain file with shallower path", FileActionRule.RetainShallowerPath);
            AddListViewRuleItem("Retain file with longer path", FileActionRule.RetainLongerPath);
            AddListViewRuleItem("Retain file with shorter path", FileActionRule.ShorterPath);
            AddListViewRuleItem("Retain file with first longer directory name in the path", FileActionRule.RetainLongerDirectoryName);
            AddListViewRuleItem("Retain file with first shorter directory name in the path", FileActionRule.RetainShorterDirectoryName);
            AddListViewRuleItem("Retain file with longer name", FileActionRule.RetainLongerFileName);
            AddListViewRuleItem("Retain file with shorter name", FileActionRule.RetainShorterFileName);
            AddListViewRuleItem("Retain file with older creation date", FileActionRule.RetainOlderCreationDate);
            AddListViewRuleItem("Retain file with younger creation date", FileActionRule.RetainYoungerCreationDate);
            AddListViewRuleItem("Retain image with smaller file", FileActionRule.RetainSmallerFileLength);
            AddListViewRuleItem("Retain image with larger file", FileActionRule.RetainLargerFileLength);
            AddListViewRuleItem("Retain image with lower resolution", FileActionRule.RetainLowerImageResolution);
            AddListViewRuleItem("Retain image with higher resolution", FileActionRule.RetainHigherImageResolution);
            AddListViewRuleItem("Retain image with lower DPI", FileActionRule.RetainLowerImageDPI);
            AddListViewRuleItem("Retain image with higher DPI", FileActionRule.RetainHigherImageDPI);
            var italicFont = new Font(_listRules.Font, FontStyle.Italic);
            AddListViewRuleItem("Press ENTER to add Retain match pattern", FileActionRule.RetainMatchPattern).Font = italicFont;
            AddListViewRuleItem("Press ENTER to add Retain mismatch pattern", FileActionRule.RetainMismatchPattern).Font = italicFont;
            AddListViewRuleItem("Press ENTER to add LINK match pattern", FileActionRule.LinkMatchPattern).Font = italicFont;
            AddListViewRuleItem("Press ENTER to add LINK mismatch pattern", FileActionRule.LinkMismatchPattern).Font = italicFont;
        }
    }
}
