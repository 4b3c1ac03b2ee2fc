/*
 * Sets an Action on each record in a stream of duplicate-file records that arrive grouped
 * consecutively by GroupNo. AssessAction buffers one group in _groupMember and collects the
 * indexes of records the FileSelector involves. It then calls ResolveGroup, which sorts those
 * indexes with the supplied comparer through this class's IComparer<int> implementation.
 * ResolveGroup first lets each link selector point records at a shared UID, then marks the
 * remaining involved records -2. The group is then yielded in input order, so a record changes
 * only once the enumerator moves past its group.
 */
using System;
using System.Collections.Generic;

using RALRAREX.Common;

namespace RALRAREX.DeDuplicator
{
    internal class FileResolver : IComparer<int>
    {
        private readonly FileSelector _selector;
        private readonly IComparer<ScanStorage.ViewFileRecord> _comparer;
        private readonly FileLinkGroupSelector[] _linkSelectors;

        /// <summary>
        /// Buffer for the current group, shared with Compare; because it lives on the instance, one
        /// resolver can serve only one enumeration at a time.
        /// </summary>
        private ScanStorage.ViewFileRecord[] _groupMember;

        public FileResolver(FileSelector selector, IComparer<ScanStorage.ViewFileRecord> comparer, params FileLinkGroupSelector[] linkSelectors)
        {
            _selector = selector;
            _comparer = comparer;
            _linkSelectors = linkSelectors;
        }

        private void ResolveGroup(int[] orderIndex, int countIndex)
        {
            // With no involved records there is nothing to resolve, and orderIndex may still be
            // null.
            if(countIndex == 0)
                return;

            // Sorting indexes rather than records keeps _groupMember in input order for the later
            // yield.
            Array.Sort(orderIndex, 0, countIndex, this);

            int idxIndex;

            // Phase 1: Resolve involved files according to LinkSelector(s)
            if (_linkSelectors != null && 0 < _linkSelectors.Length)
            {
                // For each selector, maps a pair of storage UID and full hash to the smallest of
                // the UIDs and positive Actions seen for that pair.
                var tracking = new Dictionary<STuple<long, string>, long>();

                foreach (var linkSel in _linkSelectors)
                {
                    ScanStorage.ViewFileRecord firstRecord = _groupMember[orderIndex[0]];

                    // Only the leading run of sorted records that this link selector ranks equal
                    // to the first one takes part; the loop stops at the first difference and
                    // idxIndex keeps the run length.
                    for (idxIndex = 0; idxIndex < countIndex; idxIndex++)
                    {
                        ScanStorage.ViewFileRecord currRecord = _groupMember[orderIndex[idxIndex]];

                        if (linkSel.Compare(firstRecord, currRecord) != 0)
                            break;

                        if (currRecord.Storage.SupportHardLink && linkSel.AcceptPath(currRecord.Path))
                        {
                            var linkKey = STuple.New(currRecord.Storage.UID, currRecord.HashFull);
                            // Example: records with UID 7 and then UID 4, both with Action 0, on
                            // the same storage and hash store 7 and then 4, because 4 is smaller.
                            // A positive Action below the stored value lowers it too.
                            if (!tracking.TryGetValue(linkKey, out var baseUID) || baseUID > currRecord.UID || 0 < currRecord.Action && baseUID > currRecord.Action)
                                tracking[linkKey] = (0 < currRecord.Action) ? Math.Min(currRecord.Action, currRecord.UID) : currRecord.UID;
                        }
                    }

                    // A second pass over the same run gives each qualifying record the tracked
                    // minimum as its Action.
                    for (int revIdx = 0; revIdx < idxIndex; revIdx++)
                    {
                        ScanStorage.ViewFileRecord prevRecord = _groupMember[orderIndex[revIdx]];
                        if (!prevRecord.Storage.SupportHardLink)
                            continue;

                        if (!tracking.TryGetValue(STuple.New(prevRecord.Storage.UID, prevRecord.HashFull), out var result))
                            continue;

                        if (prevRecord.Action == result)
                            continue;

                        if (!linkSel.AcceptPath(prevRecord.Path))
                            continue;

                        // A record whose Action equals its own UID has been a link target. Later
                        // records in the run that still point at it are moved to the new target
                        // before it changes.
                        if (prevRecord.Action == prevRecord.UID)
                        {
                            int nextIdx = revIdx;
                            while (++nextIdx < idxIndex)
                            {
                                ScanStorage.ViewFileRecord nextRecord = _groupMember[orderIndex[nextIdx]];
                                if (nextRecord.Action == prevRecord.UID)
                                    nextRecord.Action = result;
                            }
                        }

                        prevRecord.Action = result;
                    }

                    tracking.Clear();
                }
            }

            // Phase 2: Mark all identical files as redundant
            var representative = _groupMember[orderIndex[0]];

            // Records that tie with the first sorted record under the comparer stay untouched.
            // Each later involved record with Action 0 becomes -2, and positive targets set in
            // phase 1 are kept.
            idxIndex = 1;
            while (idxIndex < countIndex && 0 == _comparer.Compare(representative, _groupMember[orderIndex[idxIndex]]))
                ++idxIndex;

            while (idxIndex < countIndex)
            {
                var member = _groupMember[orderIndex[idxIndex++]];
                if (member.Action == 0)
                    member.Action = -2;
            }
        }

        public IEnumerable<ScanStorage.ViewFileRecord> AssessAction(IEnumerable<ScanStorage.ViewFileRecord> src)
        {
            long grpno = 0;
            int countMember = 0;
            int countIndex = 0;
            int[] orderIndex = null;

            foreach (ScanStorage.ViewFileRecord rec in src)
            {
                if (grpno != rec.GroupNo)
                {
                    grpno = rec.GroupNo;
                    if (0 < countMember)
                    {
                        ResolveGroup(orderIndex, countIndex);
                        for (int i = 0; i < countMember; i++)
                        {
                            var membr = _groupMember[i];
                            // Clearing the slot drops the buffer's reference once the record has
                            // been handed out.
                            _groupMember[i] = null;
                            yield return membr;
                        }
                        countMember = 0;
                        countIndex = 0;
                    }
                }
                // A record with Action -1 keeps it and is never resolved. Every other record is
                // reset to 0 and, if involved, has its buffer position added to orderIndex.
                if (rec.Action != -1)
                {
                    rec.Action = 0;
                    if (_selector.IsFileInvolved(rec.Path))
                    {
                        if (0 <= countIndex)
                        {
                            if (orderIndex == null || orderIndex.Length == countIndex)
                                Array.Resize(ref orderIndex, Math.Max(countIndex << 1, countIndex + 30));
                            orderIndex[countIndex++] = countMember;
                        }
                    }
                }
                if (_groupMember == null || _groupMember.Length == countMember)
                    Array.Resize(ref _groupMember, Math.Max(countMember << 1, countMember + 30));
                _groupMember[countMember++] = rec;
            }
            // Flushes the last group, which no change of GroupNo triggers.
            if (0 < countMember)
            {
                ResolveGroup(orderIndex, countIndex);
                for (int i = 0; i < countMember; i++)
                {
                    var membr = _groupMember[i];
                    _groupMember[i] = null;
                    yield return membr;
                }
            }
        }

        int IComparer<int>.Compare(int x, int y)
        {
            return _comparer.Compare(_groupMember[x], _groupMember[y]);
        }
    }
}
