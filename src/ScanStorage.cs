/*
 * Keeps a SQLite catalog of scanned volumes, directory paths, directory entries and physical
 * files, and supplies the staged queries that a duplicate finder runs over it. The constructor
 * opens the database, creates any missing tables and restores the stored stage, scan stamp and
 * statistics. StartScanning sets a UTC scan stamp, AddFileRecord writes it on every volume and
 * entry it upserts, and PinFileInfo ties each entry to a physical-file row keyed by volume and
 * file index. FinalizeScanning drops entries that were not re-stamped; then the Count/List methods
 * pick hashing candidates and the AddFileHash methods store results that narrow the next stage.
 * BuildFileGroups ranks duplicate groups and numbers their entries for the listing methods, with a
 * command cache, a volume cache, path and volume memos, and the stage and statistics in a
 * key/value table shared throughout.
 */
using RALRAREX.Common;
using RALRAREX.WinAPI;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Drawing;

namespace RALRAREX.DeDuplicator
{
  //////////////////////////////////////////////////////////////////////////////////////////////////////

  /// <summary>
  /// Persistent catalog of scanned storages, paths and files used for duplicate detection.
  /// </summary>
  public class ScanStorage : IDisposable
  {
    /// <summary>
    /// The stage is stored by name under "RecentProcessStage". StartScanning sets ScanStartetd,
    /// StopScanning and FinalizeScanning move it to ScanCompleted, BuildFileGroups sets
    /// GroupsBuilt, and RemoveStorage drops GroupsBuilt back to ScanCompleted once entries are
    /// deleted. A stored ScanStartetd is turned into Initial or ScanCompleted by the constructor.
    /// </summary>
    public enum ProcessStage
    {
      Initial,
      ScanStartetd,
      ScanCompleted,
      GroupsBuilt,
    }

    /// <summary>
    /// One volume row of bdd_storage. The identity fields are fixed once read. The two counters are
    /// mutable so that AddFileRecord can raise them on the same cached object while a scan runs.
    /// </summary>
    public class DataStorage
    {
      public readonly long UID;
      public readonly string RootPath;
      public readonly string SerialNumber;
      public readonly string Label;
      /// <summary>
      /// Scan stamp the volume was last registered under; the removable-volume and recount queries
      /// compare it with the current scan stamp.
      /// </summary>
      public readonly DateTime STime;
      /// <summary>
      /// Value returned by GetDriveType for the root path; RegisterStorage lists the codes next to
      /// its local variable.
      /// </summary>
      public readonly int DriveType;
      public readonly bool ReadOnly;
      public readonly bool SupportHardLink;
      //---
      public long NumberOfLinks;
      /// <summary>
      /// Number of entries on this volume and their total bytes. They are loaded from
      /// numLinks/lengthLinks with null read as 0, raised in memory by AddFileRecord, and
      /// recomputed in the database only by FinalizeScanning.
      /// </summary>
      public long LengthOfLinks;

      //--
      public DataStorage(long uid, string rootPath, string SN, string label, DateTime stime, int driveType, bool readOnly, bool supportHardLink)
      {
        UID = uid;
        RootPath = rootPath;
        SerialNumber = SN;
        Label = label;
        STime = stime;
        DriveType = driveType;
        ReadOnly = readOnly;
        SupportHardLink = supportHardLink;
      }

      /// <summary>
      /// Codes 2 and 5 are the same set that the removable catalog queries select with drive_type
      /// in (2, 5).
      /// </summary>
      public bool IsOfflineStorage
      {
        get
        {
          return DriveType == 2 || DriveType == 5;   //  DRIVE_REMOVABLE, DRIVE_CDROM
        }
      }
    }

    /// <summary>
    /// One directory entry row of bdd_linkinfo, with its full path rebuilt from the volume root,
    /// the path chain and the name. UID is the entry key. RawFileID is the file_uid of the
    /// physical-file row the entry is pinned to, and 0 while it is unpinned, because null columns
    /// are read as 0.
    /// </summary>
    public class FileRecord
    {
      public readonly DataStorage Storage;
      public readonly long UID;
      public readonly string Path;
      public readonly DateTime MTime;
      public readonly long Length;
      public readonly FileContentType ContentType;
      public readonly long RawFileID;

      //--
      public FileRecord(DataStorage storage, long uid, string path, DateTime mtime, long length, FileContentType contentType, long rawfileId)
      {
        Storage = storage;
        UID = uid;
        Path = path;
        MTime = mtime;
        Length = length;
        ContentType = contentType;
        RawFileID = rawfileId;
      }
    }

    /// <summary>
    /// An entry plus what the hashing stages know about its physical file. That is the volume file
    /// index, which forms the unique key of bdd_fileinfo together with the volume uid, and up to
    /// four Base64 hash strings; null means the value has not been produced or loaded yet.
    /// </summary>
    public class ScanFileRecord : FileRecord
    {
      //--
      public readonly long RawFileIndex;

      public readonly string HashValue0;   //  file head
      public readonly string HashValue1;   //  file tail
      public readonly string HashValueF;   //  full file
      public readonly string HashValueI;   //  image data


      //--
      public ScanFileRecord(DataStorage storage, long uid, string path, DateTime mtime, long length, FileContentType contentType,
        long rawfileId, long rawFileIndex, string hashValue0, string hashValue1, string hashValueF, string hashValueI): base(storage, uid, path, mtime, length, contentType, rawfileId)
      {
        RawFileIndex = rawFileIndex;
        HashValue0 = hashValue0;
        HashValue1 = hashValue1;
        HashValueF = hashValueF;
        HashValueI = hashValueI;
      }
    }

    /// <summary>
    /// An entry as shown in duplicate listings, with full hash, resolution and grouping numbers
    /// read from a join. Null integer columns arrive as 0, so a GroupNo and FileNo of 0 mean the
    /// entry is in no group.
    /// </summary>
    public class ViewFileRecord : FileRecord
    {
      //--
      public readonly string HashFull;
      /// <summary>
      /// Resolution values written by AddFileImageHash or copied between identical files by
      /// SQL_FILEINFO_UPDATE_SAME_IMG; 0 when none is stored.
      /// </summary>
      public readonly int ResX;
      public readonly int ResY;
      public readonly int ResZ;
      /// <summary>
      /// Dense rank from BuildFileGroups; group 1 is the one that wastes the most bytes.
      /// </summary>
      public readonly long GroupNo;
      /// <summary>
      /// Position of the entry in the numbering of all grouped entries, starting at 1;
      /// FindGroupLead and ListDuplicatedFileRecords work with this number.
      /// </summary>
      public readonly long FileNo;
      /// <summary>
      /// Per-entry action code. The database stores 0 as null and keeps -1 through ResetFileActions
      /// and through regrouping.
      /// </summary>
      public long Action;

      /// <summary>
      /// Empty record: no volume, an empty path, MinValue time and zeros everywhere else.
      /// </summary>
      public ViewFileRecord() : this(null, 0L, string.Empty, DateTime.MinValue, 0L, FileContentType.Other, 0L, null, 0, 0, 0, 0L, 0L, 0L)
      {
      }

      //--
      public ViewFileRecord(DataStorage storage, long uid, string path, DateTime mtime, long length, FileContentType contentType,
        long rawfileId, 
        string hashFull, int resx, int resy, int resz, long groupno, long fileno, long action): base(storage, uid, path, mtime, length, contentType, rawfileId)
      {
        HashFull = hashFull;
        ResX = resx;
        ResY = resy;
        ResZ = resz;
        GroupNo = groupno;
        FileNo = fileno;
        Action = action;
      }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////

    private const int COMMAND_CACHE_SIZE = 8;
    private const int STORAGE_CACHE_SIZE = 32;
    /// <summary>
    /// Prepared commands keyed by their exact SQL text, at most 8 of them. PrepareCommand disposes
    /// a command the cache pushes out, and Dispose disposes the rest.
    /// </summary>
    private MRUCacheSmall<string, IDbCommand> _cachedCommands = new MRUCacheSmall<string, IDbCommand>(COMMAND_CACHE_SIZE);
    /// <summary>
    /// Volumes keyed by uid, at most 32 of them. RegisterStorage and ResolveStorage fill it and
    /// ListAllStorages refreshes it, so the records of one volume share one object.
    /// </summary>
    private MRUCacheSmall<long, DataStorage> _cachedStorage = new MRUCacheSmall<long, DataStorage>(STORAGE_CACHE_SIZE);

    /// <summary>
    /// SQLite exclusive locking mode: the locks this connection takes are kept until it closes,
    /// instead of being released after each transaction.
    /// </summary>
    private const string SQL_PREPARE_CONNECTION = "pragma locking_mode=exclusive;";
    private const string SQL_CHECK_TABLE_EXISTS = "select count(1) from pragma_table_list(?)";

    private const string SQL_CONFIG_TABLE_NAME = "bdd_state";
    /// <summary>
    /// Key/value store for everything kept between runs: "HashFunction", "RecentProcessStage",
    /// "RecentScanTimestamp", the "Statistic/..." figures, and caller settings under "Config/".
    /// </summary>
    private const string SQL_CONFIG_CREATE_TABLE = "create table bdd_state (property text primary key, pvalue text)";
    /// <summary>
    /// Matched with LIKE, so a key may carry % or _ wildcards; LoadState filters the rows back down
    /// to the exact key.
    /// </summary>
    private const string SQL_CONFIG_LIST = "select property, pvalue from bdd_state where property like @p0"; //  Prepared:  [p  ];
    private const string SQL_CONFIG_STORE = "insert or replace into bdd_state (property, pvalue) values (@p0, @p1)"; //  Prepared:  [pp ]
    /// <summary>
    /// Also a LIKE match; SaveScanStatistics passes "Statistic/%" to clear every statistic in one
    /// call.
    /// </summary>
    private const string SQL_CONFIG_DELETE = "delete from bdd_state where property like @p0"; //  Prepared:  [p  ]

    private const string SQL_FILEPATH_TABLE_NAME = "bdd_path";
    /// <summary>
    /// One directory name per row, chained to its parent through parent_uid. First-level names have
    /// a null parent, and names compare case-insensitively.
    /// </summary>
    private const string SQL_FILEPATH_CREATE_TABLE = "create table bdd_path (uid integer primary key, parent_uid integer, path text not null collate nocase, unique(parent_uid, path), foreign key (parent_uid) references bdd_path (uid))";
    /// <summary>
    /// View that joins each chain into a full relative path with backslashes, recursing downwards
    /// from the rows that have no parent.
    /// </summary>
    private const string SQL_FILEPATH_CREATE_VIEW  = "create view bdd_fpath(uid, path) as with fp as (select uid, path from bdd_path where parent_uid is null union select bdd_path.uid, fp.path  || '\\' || bdd_path.path from fp, bdd_path where bdd_path.parent_uid = fp.uid) select uid, path from fp";
    private const string SQL_FILEPATH_SELECT = "select uid from bdd_path where parent_uid is @p0 and path = @p1"; //  Prepared:  [ ii]
    /// <summary>
    /// "returning uid" hands the new key back as the scalar result, and that key becomes the parent
    /// of the next name.
    /// </summary>
    private const string SQL_FILEPATH_INSERT = "insert into bdd_path (parent_uid, path) values (@p0, @p1) returning uid"; //  Prepared:  [ ii]
    private const string SQL_FILEPATH_RSELECT = "with recursive bdd_path_rec as ("
                                              + "select 0 as level, path, parent_uid from bdd_path where uid = @p0 "
                                              + "union select bdd_path_rec.level + 1, bdd_path.path, bdd_path.parent_uid from bdd_path_rec join bdd_path on (bdd_path.uid = bdd_path_rec.parent_uid) where bdd_path_rec.parent_uid is not null"
                                              + ")"
                                              + " select path from bdd_path_rec order by level desc"
                                              ; //  Prepared:  [ i ]

    private const string SQL_STORAGE_TABLE_NAME = "bdd_storage";
    /// <summary>
    /// A volume is identified by serial, label and the creation time read in RegisterStorage, not
    /// by its root path. A volume mounted under another root therefore reuses its row and uid.
    /// </summary>
    private const string SQL_STORAGE_CREATE_TABLE = "create table bdd_storage (uid integer primary key, root_path text not null collate nocase, SN text not null, label text not null, ctime text, stime text not null, drive_type integer not null, read_only integer not null, support_hlink integer not null, numLinks integer, lengthLinks integer, unique (SN, label, ctime))";
    /// <summary>
    /// An insert starts the counters at 0. On a known volume the root, stamp, type and flags are
    /// refreshed and the counters set to null until SQL_STORAGE_RECOUNT_FILES runs. Both branches
    /// return the row's uid.
    /// </summary>
    private const string SQL_STORAGE_UPSERT = "insert into bdd_storage (root_path, SN, label, ctime, stime, drive_type, read_only, support_hlink, numLinks, lengthLinks) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, 0)"
                                              + " on conflict (SN, label, ctime) do update set (root_path, stime, drive_type, read_only, support_hlink, numLinks, lengthLinks) = (@p0, @p4, @p5, @p6, @p7, null, null)"
                                              + " returning uid"
                                              ; //  Prepared:  [TZZII I ]
    /// <summary>
    /// ResolveStorage reads these columns by position.
    /// </summary>
    private const string SQL_STORAGE_SELECT = "select root_path, SN, label, stime, drive_type, read_only, support_hlink, numLinks, lengthLinks from bdd_storage where uid = @p0"; //  Prepared:  [ i ]
    /// <summary>
    /// Newest scan first, then ordered by root, label, serial and uid so the order is stable.
    /// </summary>
    private const string SQL_STORAGE_SELECT_ALL = "select uid, root_path, SN, label, stime, drive_type, read_only, support_hlink, numLinks, lengthLinks from bdd_storage order by stime desc, root_path, label, SN, uid";
    private const string SQL_STORAGE_DELETE = "delete from bdd_storage where uid = @p0";
    private const string SQL_STORAGE_RECOUNT_FILES = "with g as (select storage_uid, count(*) as numLinks, sum(length) as lengthLinks from bdd_linkinfo where stime = @p0 group by storage_uid)"
                                                   + " update bdd_storage set(numLinks, lengthLinks) = (select numLinks, lengthLinks from g where g.storage_uid = bdd_storage.uid) where stime = @p0"
                                                   ;
    /// <summary>
    /// Totals over all entries: the count, the bytes, and the bytes per type text. AddFileRecord
    /// writes that type text as the FileContentType name.
    /// </summary>
    private const string SQL_RECOUNT_TOTAL_FILES = "select count(*), sum(length), sum(case when type = 'Image' then length else 0 end), sum(case when type = 'Video' then length else 0 end),"
                                                 + " sum(case when type = 'Audio' then length else 0 end), sum(case when type = 'Executable' then length else 0 end) from bdd_linkinfo";

    /// <summary>
    /// Classifies each physical file, meaning the entries grouped by length and file_uid and
    /// weighted by their count, using windows over length and then length plus hash0, hash1 and
    /// hashfull. flg_uncert marks a length that still has unpinned entries. A file is unique when
    /// its length is unique (and it is fully pinned if it has several entries). It is also unique
    /// when it is alone in its hash0, hash1 or hashfull bucket while every other file of that
    /// length is accounted for at that level or an earlier one. Files in a shared full-hash bucket
    /// are clones, and the smallest file_uid there is also a duplicate.
    /// </summary>
    private const string SQL_RECOUNT_AMBIGUOUS_FILES = "select sum(num_links) as total_cnt, sum(num_links* length) as total_length, sum(case when flg_unique = 1 then num_links else 0 end) as uniq_cnt,"
                                                     + " sum(case when flg_unique = 1 then num_links * length else 0 end) as uniq_length, sum(case when flg_duplicate = 1 then num_links else 0 end) as orig_cnt,"
                                                     + " sum(case when flg_duplicate = 1 then num_links * length else 0 end) as orig_length, sum(case when flg_clone = 1 then num_links else 0 end) as clones_cnt,"
                                                     + " sum(case when flg_clone = 1 then num_links * length else 0 end) as clones_length "
                                                     + "from( select num_links, length,"
                                                     /*     */ + " case when (cnt_same_length = 1 and (num_links = 1 or flg_uncert = 0)) or"
                                                     /*                      */ + "(flg_uncert = 0 and cnt_same_h0 = 1 and cnt_h0 = cnt_same_length) or"
                                                     /*                      */ + "(flg_uncert = 0 and cnt_same_h1 = 1 and cnt_h1 + cnt_h0 - cnt_same_h0 = cnt_same_length) or"
                                                     /*                      */ + "(flg_uncert = 0 and cnt_same_hf = 1 and cnt_hf + cnt_h1 - cnt_same_h1 + cnt_h0 - cnt_same_h0 = cnt_same_length)"
                                                     /*           */ + " then 1 else 0 end as flg_unique, case when cnt_same_hf > 1 and file_uid = lead_file_uid then 1 else 0 end as flg_duplicate, case when cnt_same_hf > 1 then 1 else 0 end as flg_clone"
                                                     + " from(select s0.num_links, s0.length, s0.file_uid, max(case when s0.file_uid is null then 1 else 0 end) over w0 as flg_uncert, sum(1) over w0 as cnt_same_length,"
                                                     /*          */  + " sum(1) filter(where s1.hash0 is not null) over w0 as cnt_h0, sum(1) filter(where s1.hash0 is not null) over w1  as cnt_same_h0,"
                                                     /*          */  + " sum(1) filter(where s1.hash1 is not null) over w1 as cnt_h1, sum(1) filter(where s1.hash1 is not null) over w2  as cnt_same_h1,"
                                                     /*          */  + " sum(1) filter(where s1.hashfull is not null) over w2 as cnt_hf, sum(1) filter(where s1.hashfull is not null) over w3 as cnt_same_hf,"
                                                     /*          */  + " min(s0.file_uid) over w3 as lead_file_uid"
                                                     + " from (select s0.length, s0.file_uid, count(*) as num_links from bdd_linkinfo s0 group by s0.length, s0.file_uid) s0 left join bdd_fileinfo s1"
                                                     /*          */ + " on(s1.uid = s0.file_uid and s1.length = s0.length)"
                                                     + " window w0 as (partition by s0.length), w1 as (partition by s0.length, s1.hash0), w2 as (partition by s0.length, s1.hash0, s1.hash1), w3 as (partition by s0.length, s1.hash0, s1.hash1, s1.hashfull)))"
                                                     ;

    private const string SQL_FILEINFO_TABLE_NAME = "bdd_fileinfo";
    /// <summary>
    /// One physical file per (volume uid, file index), so hard links on one volume share a row and
    /// its hashes. Length and mtime are kept so queries can tell when a row no longer describes the
    /// entry's current content.
    /// </summary>
    private const string SQL_FILEINFO_CREATE_TABLE = "create table bdd_fileinfo (uid integer primary key, storage_uid integer not null, file_index integer not null, length integer not null, mtime text not null, resx integer, resy integer, resz integer, hash0 text, hash1 text, hashfull text, hashimg text, unique (storage_uid, file_index), foreign key (storage_uid) references bdd_storage (uid))";

    /// <summary>
    /// Upsert keyed by volume and file index. In SQLite's DO UPDATE the bare columns on the right
    /// still hold the old values, so hashes and resolution survive only when length and mtime are
    /// unchanged. Example: a row hashed at length 500 that now reports length 600 has all of them
    /// set to null. The uid and the surviving hashes are returned.
    /// </summary>
    private const string SQL_FILEINFO_INSERT = "insert into bdd_fileinfo (storage_uid, file_index, length, mtime) values (@p0, @p1, @p2, @p3)"
                                             + " on conflict (storage_uid, file_index)"
                                             + " do update set length = @p2, mtime = @p3, hash0 = case when length = @p2 and mtime = @p3 then hash0 else null end, hash1 = case when length = @p2 and mtime = @p3 then hash1 else null end, hashfull = case when length = @p2 and mtime = @p3 then hashfull else null end, hashimg = case when length = @p2 and mtime = @p3 then hashimg else null end, resx = case when length = @p2 and mtime = @p3 then resx else null end, resy = case when length = @p2 and mtime = @p3 then resy else null end, resz = case when length = @p2 and mtime = @p3 then resz else null end"
                                             + " returning uid, hash0, hash1, hashfull, hashimg"
                                             ; //  Prepared:  [ Ziz]
    /// <summary>
    /// Guarded by volume, length and mtime, so an entry that changed after it was listed is not
    /// attached to this file row.
    /// </summary>
    private const string SQL_LINKINFO_UPDATE_FILE = "update bdd_linkinfo set file_uid = @p0 where uid = @p1 and storage_uid = @p2 and length = @p3 and mtime = @p4"; //  Prepared:  [ iiiZ]

    /// <summary>
    /// The join also matches length and mtime, so a file row describing older content contributes
    /// no hash. SQLite sorts nulls first, so ungrouped entries come before group 1.
    /// </summary>
    private const string SQL_FILEINFO_SELECT_ALL = "select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.hashfull, s1.resx, s1.resy, s1.resz, s0.grpno, s0.fileno, s0.action"
                                                 + " from bdd_linkinfo s0 left join bdd_fileinfo s1 on (s1.uid = s0.file_uid and s1.length = s0.length and s1.mtime = s0.mtime) order by s0.grpno, s0.uid"
                                                 ;
    private const string SQL_FILEINFO_SELECT_DUPLICATED = "select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.hashfull, s1.resx, s1.resy, s1.resz, s0.grpno, s0.fileno, s0.action"
                                                        + " from bdd_linkinfo s0 join bdd_fileinfo s1 on (s1.uid = s0.file_uid and s1.length = s0.length and s1.mtime = s0.mtime) where s0.fileno >= @p0 order by s0.fileno"
                                                        ; //  Prepared:  [ i ]
    /// <summary>
    /// Keeps entries with no full hash and entries whose (length, full hash) bucket holds a single
    /// entry; the window counts entries, not physical files.
    /// </summary>
    private const string SQL_FILEINFO_SELECT_UNIQUE = "select * from (select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.hashfull, s1.resx, s1.resy, s1.resz, s0.grpno, s0.fileno, s0.action,"
                                                    + " sum(1) over w0 as cnt_same_hash from bdd_linkinfo s0 left join bdd_fileinfo s1 on (s1.uid = s0.file_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                    + " window w0 as (partition by s1.length, s1.hashfull)) where hashfull is null or cnt_same_hash = 1"
                                                    ;

    private const string SQL_LINKINFO_TABLE_NAME = "bdd_linkinfo";
    /// <summary>
    /// One row per directory entry, unique per volume, path and name. stime is the scan stamp that
    /// marks it as seen, file_uid pins it to bdd_fileinfo, and fileno, grpno and action are written
    /// by grouping and by the listing views.
    /// </summary>
    private const string SQL_LINKINFO_CREATE_TABLE = "create table bdd_linkinfo (uid integer primary key, storage_uid integer not null, path_uid integer, name text not null collate nocase, ext text, type text not null, stime text not null, mtime text not null, length integer not null, file_uid integer, fileno integer, grpno integer, action integer, unique (storage_uid, path_uid, name), foreign key (storage_uid) references bdd_storage (uid), foreign key (path_uid) references bdd_path (uid), foreign key (file_uid) references bdd_fileinfo (uid))";

    /// <summary>
    /// An entry seen again is re-stamped and its metadata refreshed, and its file link and all
    /// grouping data are cleared, so it must be pinned and grouped again. "returning" gives the row
    /// as written, so file_uid comes back null on both branches.
    /// </summary>
    private const string SQL_LINKINFO_UPSERT = "insert into bdd_linkinfo(storage_uid, path_uid, name, ext, type, stime, mtime, length) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)"
                                             + " on conflict (storage_uid, path_uid, name) do update set (ext, type, stime, mtime, length, file_uid, fileno, grpno, action) = (@p3, @p4, @p5, @p6, @p7, null, null, null, null)"
                                             + " returning uid, file_uid"
                                             ; //  Prepared:  [ ii zzii]
    private const string SQL_LINKINFO_DELETE_OBSOLETE = "delete from bdd_linkinfo where stime != @p0 and storage_uid in (select uid from bdd_storage s where s.stime = @p0)";
    /// <summary>
    /// Deletes path rows that are neither a parent nor used by an entry. One pass frees only the
    /// current leaves: for an unused chain a\b\c the first pass removes c, the next removes b and
    /// the next a, so callers repeat until nothing is deleted.
    /// </summary>
    private const string SQL_FILEPATH_DELETE_UNREFERENCED = "with g as (select distinct parent_uid as id from bdd_path where parent_uid is not null union select distinct path_uid from bdd_linkinfo where path_uid is not null)"
                                                       + " delete from bdd_path where uid not in (select id from g)"
                                                       ;
    private const string SQL_LINKINFO_DELETE_STORAGE = "delete from bdd_linkinfo where storage_uid = @p0";
    private const string SQL_FILEINFO_DELETE_STORAGE = "delete from bdd_fileinfo where storage_uid = @p0";

    private const string SQL_LINKINFO_SELECT4CATALOG_ALL_FILES = " select * from ("
                                                               + " select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hash0, s1.hash1,"
                                                               + " min(s0.uid) over w0 as lead_uid from bdd_linkinfo s0"
                                                               + " left join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                               + " where s0.stime = @p0 and (s1.hashfull is null or s1.hash1 is null or s1.hash0 is null)"
                                                               + " window w0 as (partition by s0.length, s0.file_uid)"
                                                               + ") where uid = lead_uid"
                                                               ;
    /// <summary>
    /// Same selection, limited by an inner join to volumes of drive type 2 or 5 that carry the same
    /// stamp as the entry.
    /// </summary>
    private const string SQL_LINKINFO_SELECT4CATALOG_REMOVABLE_FILES = " select * from ("
                                                               + " select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hash0, s1.hash1,"
                                                               + " min(s0.uid) over w0 as lead_uid from bdd_linkinfo s0"
                                                               + " join bdd_storage s2 on (s0.storage_uid = s2.uid and s2.stime = s0.stime and s2.drive_type in (2, 5))"
                                                               + " left join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                               + " where s0.stime = @p0 and (s1.hashfull is null or s1.hash1 is null or s1.hash0 is null)"
                                                               + " window w0 as (partition by s0.length, s0.file_uid)"
                                                               + ") where uid = lead_uid"
                                                               ;
    private const string SQL_LINKINFO_SELECT4CATALOG_IMAGES_ALL = "select * from ("
                                                               + " select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hashfull, min(s0.uid) over w0 as lead_uid, max(case when s0.stime = @p0 then 1 else 0 end) over w0 as flg_process"
                                                               + " from bdd_linkinfo s0 left join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                               + " where s1.hashimg is null and s0.type = 'Image' and s0.length <= @p1"
                                                               + " window w0 as (partition by s0.length, coalesce(s1.hashfull, s0.file_uid))"
                                                               + ") where uid = lead_uid and flg_process = 1"
                                                               ;
    /// <summary>
    /// Same selection, but entries come only from volumes of drive type 2 or 5, and flg_process
    /// also needs such a volume.
    /// </summary>
    private const string SQL_LINKINFO_SELECT4CATALOG_IMAGES_REMOVABLE = "select * from ("
                                                               + " select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hashfull, min(s0.uid) over w0 as lead_uid, max(case when s2.drive_type in (2, 5) and s0.stime = @p0 then 1 else 0 end) over w0 as flg_process"
                                                               + " from bdd_linkinfo s0 join bdd_storage s2 on(s0.storage_uid = s2.uid and s2.stime = s0.stime and s2.drive_type in (2, 5)) left join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                               + " where s1.hashimg is null and s0.type = 'Image' and s0.length <= @p1"
                                                               + " window w0 as (partition by s0.length, coalesce(s1.hashfull, s0.file_uid))"
                                                               + ") where uid = lead_uid and flg_process = 1"
                                                               ;
    private const string SQL_COUNT_STAT = "select count(*), sum(case when length <= @p2 then length else @p1 end) from (";
    private const string SQL_LINKINFO_SELECT4HASH0 = "select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index"
                                                   + " from"
                                                   + " (select * from (select uid, storage_uid, path_uid, name, length, mtime, file_uid,"
                                                   + " count(1) over w0 as cnt_same_length, min(case when stime = @p0 then uid else null end) over w1 as lead_uid from bdd_linkinfo"
                                                   + " window w0 as (partition by length), w1 as (partition by length, file_uid)) where 1 < cnt_same_length and (file_uid is null or uid = lead_uid) ) as s0"
                                                   + " left join bdd_fileinfo s1 on (s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime) where s1.hash0 is null"
                                                   ;
    /// <summary>
    /// Middle-hash candidates: file rows with hash0, bucketed by (length, hash0). Only buckets with
    /// more than one entry count, with one entry per file row and only rows still lacking hash1.
    /// </summary>
    private const string SQL_LINKINFO_SELECT4HASH1 = "select * from (select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hash0,"
                                                   + " case when s1.hash1 is null then 1 else 0 end as flg_calc, count(1) over w0 as cnt_same_length, min(s0.uid) over w1 as lead_uid"
                                                   + " from bdd_linkinfo s0 join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime) where s1.hash0 is not null"
                                                   + " window w0 as (partition by s0.length, s1.hash0), w1 as (partition by s0.length, s1.hash0, s0.file_uid)"
                                                   + ") where 1 < cnt_same_length and uid = lead_uid and flg_calc = 1"
                                                   ;
    /// <summary>
    /// Full-hash candidates follow the same pattern, bucketed by (length, hash1), for rows that
    /// have hash0 and hash1 but no full hash.
    /// </summary>
    private const string SQL_LINKINFO_SELECT4HASHF = "select * from (select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hash0, s1.hash1,"
                                                   + " case when s1.hashfull is null then 1 else 0 end as flg_calc, count(1) over w0 as cnt_same_length, min(s0.uid) over w1 as lead_uid"
                                                   + " from bdd_linkinfo s0 join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                   + " where s1.hash1 is not null and s1.hash0 is not null "
                                                   + " window w0 as (partition by s0.length, s1.hash1), w1 as (partition by s0.length, s1.hash1, s0.file_uid)"
                                                   + ") where 1 < cnt_same_length and uid = lead_uid and flg_calc = 1"
                                                   ;
    private const string SQL_LINKINFO_SELECT4IMAGETRACE = "select * from (select s0.uid, s0.storage_uid, s0.path_uid, s0.name, s0.mtime, s0.length, s1.uid, s1.file_index, s1.hashfull, min(s0.uid) over w0 as lead_uid"
                                                        + " from bdd_linkinfo s0 left join bdd_fileinfo s1 on(s1.uid = s0.file_uid and s1.storage_uid = s0.storage_uid and s1.length = s0.length and s1.mtime = s0.mtime)"
                                                        + " where s1.hashimg is null and s0.type = 'Image' and s0.length <= @p1 window w0 as (partition by s0.length, coalesce(s1.hashfull, s0.file_uid)))"
                                                        + " where uid = lead_uid"
                                                        ;

    private const string SQL_FILEINFO_UPDATE_HASH0 = "update bdd_fileinfo set hash0 = @p0, hash1 = case when length <= @p1 then @p0 else null end, hashfull = case when length <= @p1 then @p0 else null end where uid = @p2 and storage_uid = @p3 and file_index = @p4 and length = @p5 and mtime = @p6"; //  Prepared sql, params [TIizIZ]
    private const string SQL_FILEINFO_UPDATE_HASH1 = "update bdd_fileinfo set hash1 = @p0, hashfull = case when length <= @p1 then @p0 else null end where uid = @p2 and storage_uid = @p3 and file_index = @p4 and length = @p5 and mtime = @p6"; //  Prepared sql, params [TIizIZ]
    /// <summary>
    /// Writes only the full hash, guarded by the same key, volume, index, length and mtime values
    /// as the other two updates.
    /// </summary>
    private const string SQL_FILEINFO_UPDATE_HASHF = "update bdd_fileinfo set hashfull = @p0 where uid = @p2 and storage_uid = @p3 and file_index = @p4 and length = @p5 and mtime = @p6"; //  Prepared sql, params [TIizIZ]
    /// <summary>
    /// Copies image hash and resolution within (length, full hash) buckets that hold at least one
    /// row with an image hash and at least one without; max picks one value when rows differ.
    /// </summary>
    private const string SQL_FILEINFO_UPDATE_SAME_IMG = "with g as ("
                                                      + " select length, hashfull, max(resx) as resx, max(resy) as resy, max(resz) as resz, max(hashimg) as hashimg from bdd_fileinfo where hashfull is not null"
                                                      + " group by length, hashfull having max(hashimg) is not null and 0 < sum(case when hashimg is null then 1 else 0 end)"
                                                      + ")"
                                                      + " update bdd_fileinfo set(resx, resy, resz, hashimg) = (select resx, resy, resz, hashimg from g where g.hashfull = bdd_fileinfo.hashfull and g.length = bdd_fileinfo.length)"
                                                      + " where hashfull is not null and hashimg is null"
                                                      + " and exists (select 1 from g where g.hashfull = bdd_fileinfo.hashfull and g.length = bdd_fileinfo.length)"
                                                      ;
    private const string SQL_FILEINFO_UPDATE_HASHIMG = "update bdd_fileinfo set hashimg = @p0, resx = @p2, resy = @p3, resz = @p4 where (uid = @p5 and length = @p6 and mtime = @p7) or (@p1 is not null and hashfull = @p1 and length = @p6)"; //  Prepared sql, params [TTffffiiiZ]

    private const string SQL_FILEINFO_REGROUP1 = "with g as ("
                                               + " select uid, dense_rank() over(order by length * (cnt_files - 1) desc, length, cnt_files, hashfull) as grpno from ("
                                               + " select s1.uid, s1.length, s1.hashfull, min(s2.read_only) over w0 as read_only, max(case when s2.stime <> @p0 then 0 else 1 end) over w0 as recent_scan, count() over w0 as cnt_files"
                                               + " from bdd_fileinfo s1 join bdd_storage s2 on (s1.storage_uid = s2.uid)"
                                               + " where s1.hashfull is not null window w0 as (partition by s1.length, s1.hashfull)) where read_only = 0 and recent_scan = 1 and 1 < cnt_files)"
                                               + " update bdd_linkinfo set fileno = null, action = case when action = -1 then -1 else null end, grpno = (select g.grpno from g where g.uid = bdd_linkinfo.file_uid)"
                                               ;
    /// <summary>
    /// Image variant: the bucket key is the image hash, else the full hash, regardless of length.
    /// Buckets rank by total bytes minus the largest copy. Example: copies of 3000, 2000 and 1000
    /// bytes waste 6000 - 3000 = 3000.
    /// </summary>
    private const string SQL_FILEINFO_REGROUP1IMG = "with g as ("
                                                  + " select uid, dense_rank() over(order by (tlength - slength) desc, cnt_files, groupkey) as grpno from ("
                                                  + " select s1.uid, coalesce(s1.hashimg, s1.hashfull) as groupkey, max(s1.length) over w0 as slength, sum(s1.length) over w0 as tlength, min(s2.read_only) over w0 as read_only, max(case when s2.stime <> @p0 then 0 else 1 end) over w0 as recent_scan, count() over w0 as cnt_files"
                                                  + " from bdd_fileinfo s1 join bdd_storage s2 on (s1.storage_uid = s2.uid)"
                                                  + " where coalesce(s1.hashimg, s1.hashfull) is not null window w0 as (partition by coalesce(s1.hashimg, s1.hashfull))) where read_only = 0 and recent_scan = 1 and 1 < cnt_files)"
                                                  + " update bdd_linkinfo set fileno = null, action = case when action = -1 then -1 else null end, grpno = (select g.grpno from g where g.uid = bdd_linkinfo.file_uid)"
                                                  ;
    /// <summary>
    /// Numbers grouped entries 1..N in group-then-uid order, so each group occupies a contiguous
    /// fileno range.
    /// </summary>
    private const string SQL_FILEINFO_REGROUP2 = "with g as (select uid, row_number() over(order by grpno, uid) as fileno from bdd_linkinfo where grpno is not null)"
                                               + " update bdd_linkinfo set fileno = (select g.fileno from g where g.uid = bdd_linkinfo.uid) where grpno is not null"
                                               ;
    /// <summary>
    /// Clears bdd_grouplead and stores the lowest fileno of each group, which is the start of its
    /// range.
    /// </summary>
    private const string SQL_FILEINFO_REGROUP3 = "delete from bdd_grouplead;"
                                               + " insert into bdd_grouplead select min(fileno) from bdd_linkinfo where grpno is not null group by grpno"
                                               ;
    /// <summary>
    /// fileno runs from 1 without gaps, so the maximum equals the number of grouped entries; it is
    /// null when there are none.
    /// </summary>
    private const string SQL_FILEINFO_REGROUP4 = "select max(fileno) from bdd_linkinfo";

    /// <summary>
    /// Drops the file link of entries whose file row is gone or no longer matches their volume,
    /// length and mtime.
    /// </summary>
    private const string SQL_LINKINFO_UNLINK_OBSOLETE_FILE = "update bdd_linkinfo set file_uid = null"
                                                           + " where file_uid is not null and not exists (select 1 from bdd_fileinfo s where s.uid = bdd_linkinfo.file_uid and s.length = bdd_linkinfo.length and s.mtime = bdd_linkinfo.mtime and s.storage_uid = bdd_linkinfo.storage_uid)"
                                                           ;
    /// <summary>
    /// Deletes file rows that no entry of the same length points to.
    /// </summary>
    private const string SQL_FILEINFO_DELETE_UNREFERENCED = "delete from bdd_fileinfo"
                                                       + " where not exists (select 1 from bdd_linkinfo s where s.file_uid = bdd_fileinfo.uid and s.length = bdd_fileinfo.length)"
                                                       ;

    /// <summary>
    /// Deletes volumes left without entries.
    /// </summary>
    private const string SQL_STORAGE_DELETE_UNREFERENCED = "delete from bdd_storage where uid not in (select distinct storage_uid as id from bdd_linkinfo)";

    private const string SQL_GROUPLEAD_TABLE_NAME = "bdd_grouplead";
    /// <summary>
    /// One row per group, holding the fileno at which its range starts.
    /// </summary>
    private const string SQL_GROUPLEAD_CREATE_TABLE = "create table bdd_grouplead (fileno integer primary key)";
    private const string SQL_GROUPLEAD_SELECT = "select max(fileno) from bdd_grouplead where fileno <= @p0"; //  Prepared:  [ i ]

    /// <summary>
    /// Clears every action except -1, which survives.
    /// </summary>
    private const string SQL_LINKINFO_RESET_ACTION = "update bdd_linkinfo set action = null where action <> -1";
    /// <summary>
    /// nullif stores an action of 0 as null.
    /// </summary>
    private const string SQL_LINKINFO_SET_ACTION = "update bdd_linkinfo set action = nullif(@p1, 0) where uid = @p0"; //  Prepared:  [ ii]
    private const string SQL_LINKINFO_SET_FILE_UID = "update bdd_linkinfo set (file_uid, mtime, length, action) = (select s.uid, s.mtime, s.length, null from bdd_fileinfo s where s.uid = @p1) where uid = @p0 returning mtime, length"; //  Prepared:  [ ii]

    //--
    private readonly string _databasePath;
    /// <summary>
    /// Single connection for all commands. Dispose sets it to null, after which PrepareCommand
    /// creates no new commands.
    /// </summary>
    private IDbConnection _connection;

    /// <summary>
    /// Memo of the last directory path registered or resolved, together with its uid, shared by
    /// RegisterFilePath and ResolveFilePath. The path is relative to the volume root.
    /// </summary>
    private long _recentPathUID;
    private string _recentPath;

    /// <summary>
    /// Last volume registered. Consecutive files under the same root skip GetVolumeInformation and
    /// the upsert.
    /// </summary>
    private DataStorage _recentDataStorage;

    //---
    private ProcessStage _stage;
    private DateTime _scanTimestamp;       //  refere UTC timing
    /// <summary>
    /// Name of the hash function: "MD5" unless a stored value or the setter changes it.
    /// </summary>
    private string _hashFunction;
    /// <summary>
    /// Figures kept between runs under "Statistic/". The totals grow in AddFileRecord and are
    /// recounted by FinalizeScanning and RemoveStorage; the unique, non-unique and group figures
    /// come from RecountAmbiguousFiles.
    /// </summary>
    private long _statQuantityTotal;
    private long _statQuantityUnique;
    private long _statQuantityNonUnique;
    private long _statQuantityNonUniqueGroups;
    private long _statLengthTotal;
    private long _statLengthUnique;
    private long _statLengthNonUnique;
    private long _statLengthNonUniqueGroups;
    private long _statLengthImages;
    private long _statLengthAudio;
    private long _statLengthVideo;
    private long _statLengthExecutable;
    /// <summary>
    /// Highest fileno after BuildFileGroups, which equals the number of grouped entries.
    /// </summary>
    private long _statQuantityProcessable;

    //--
    public ScanStorage(string fileName)
    {
      // Stays MinValue unless LoadScanStatistics finds a stored scan stamp.
      _scanTimestamp = DateTime.MinValue;
      _databasePath = fileName;

      // Synchronous=Off and the WAL journal favour write speed over durability if the process or
      // machine stops abruptly.
      var cstr = string.Format("DataSource=\"{0}\";Synchronous=Off;Journal Mode=Wal;", fileName);
      _connection = new System.Data.SQLite.SQLiteConnection(cstr);
      _connection.Open();
      _hashFunction = "MD5";

      // PrepareDatabase returns true only when every table already existed, so stored state is
      // read only from a complete catalog; otherwise the defaults stay.
      if (PrepareDatabase())
      {
        _hashFunction = this.LoadState("HashFunction") ?? _hashFunction;

        // The stage has to be read before LoadScanStatistics, which loads the grouping figures
        // only for GroupsBuilt.
        var str = LoadState("RecentProcessStage");
        // A value that does not parse leaves _stage at its default, Initial.
        if (!string.IsNullOrEmpty(str))
          Enum.TryParse<ScanStorage.ProcessStage>(str, out _stage);
        LoadScanStatistics();
        // A run that ended while scanning counts as completed if any entries were counted, and as
        // never scanned otherwise.
        if (_stage == ScanStorage.ProcessStage.ScanStartetd)
        {
          _stage = _statQuantityTotal == 0 ? ProcessStage.Initial : ProcessStage.ScanCompleted;
        }
      }
    }

    /// <summary>
    /// Clears the memos and the volume cache, hands every cached command to a callback that
    /// disposes it, then disposes the connection.
    /// </summary>
    public void Dispose()
    {
      _recentDataStorage = null;
      _recentPathUID = 0L;
      _recentPath = null;

      //--
      _cachedStorage.Clear();

      _cachedCommands.Withdraw((_, c) =>
        {
          c.Dispose();
          return true;
        }
      );

      if (_connection != null)
      {
        _connection.Dispose();
        _connection = null;
      }
    }

    public string DatabaseFilePath
    {
      get { return _databasePath; }
    }

    /// <summary>
    /// True until StartScanning sets a stamp or a stored stamp is loaded.
    /// </summary>
    public bool IsNewStorage
    {
      get { return _scanTimestamp == DateTime.MinValue; }
    }

    public ProcessStage Stage
    {
      get { return _stage; }
    }

    public DateTime ScanTimestamp
    {
      get { return _scanTimestamp; }
    }

    /// <summary>
    /// The setter acts only while no scan exists, and ignores null and the current value; a new
    /// name is stored at once.
    /// </summary>
    public string HashFunction
    {
      get { return _hashFunction;  }
      set
      {
        if (this.IsNewStorage && value != null && _hashFunction != value)
        {
          _hashFunction = value;
          SaveState("HashFunction", value);
        }
      }
    }

    public long StatisticQuantityTotal  { get { return _statQuantityTotal; } }
    public long StatisticQuantityUnique { get { return _statQuantityUnique; } }
    public long StatisticQuantityNonUnique { get { return _statQuantityNonUnique; } }
    public long StatisticQuantityNonUniqueGroups { get { return _statQuantityNonUniqueGroups; } }
    public long StatisticLengthTotal    { get { return _statLengthTotal; } }
    public long StatisticLengthUnique   { get { return _statLengthUnique; } }
    public long StatisticLengthNonUnique { get { return _statLengthNonUnique; } }
    public long StatisticLengthNonUniqueGroups { get { return _statLengthNonUniqueGroups; } }
    public long StatisticLengthImages   { get { return _statLengthImages; } }
    public long StatisticLengthAudio   { get { return _statLengthAudio; } }
    public long StatisticLengthVideo   { get { return _statLengthVideo; } }
    public long StatisticLengthExecutable   { get { return _statLengthExecutable; } }

    public long StatisticQuantityProcessable   { get { return _statQuantityProcessable; } }

    //--
    private static void PrepareSqlT1(IDbCommand cmd)
    {
      // Declares @p0 as String; SQL_CONFIG_LIST and SQL_CONFIG_DELETE use this shape.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlT2(IDbCommand cmd)
    {
      // Declares @p0 and @p1 as String: the key and value for SQL_CONFIG_STORE.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI1(IDbCommand cmd)
    {
      // Declares @p0 as Int64, for queries keyed by one uid or fileno: the path chain, the volume
      // row, the group start and the duplicate listing.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI2(IDbCommand cmd)
    {
      // Declares @p0 and @p1 as Int64: the entry uid, then the action code or the file row uid.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI1T1(IDbCommand cmd)
    {
      // Declares @p0 as Int64 for the parent uid, which callers set to DBNull for first-level
      // names, and @p1 as String for the directory name.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI3T1(IDbCommand cmd)
    {
      // Declares @p0 to @p2 as Int64 and @p3 as String.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlT1I5D1(IDbCommand cmd)
    {
      // Order matches the three hash updates: hash text, block size or length, file row uid,
      // volume uid, file index, length and mtime.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p4";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p5";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p6";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlT2I5D1(IDbCommand cmd)
    {
      // Order matches SQL_FILEINFO_UPDATE_HASHIMG: image hash, full hash, three resolution values,
      // file row uid, length and mtime.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p4";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p5";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p6";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p7";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI3D1(IDbCommand cmd)
    {
      // Volume uid, file index, length and mtime for SQL_FILEINFO_INSERT.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI4D1(IDbCommand cmd)
    {
      // File row uid, entry uid, volume uid, length and mtime for SQL_LINKINFO_UPDATE_FILE.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p4";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlT3D2I3(IDbCommand cmd)
    {
      // Root path, serial, label, creation time, scan stamp, drive type and the two flags for
      // SQL_STORAGE_UPSERT.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p4";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p5";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p6";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p7";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);
    }

    private static void PrepareSqlI2T3D2I1(IDbCommand cmd)
    {
      // Volume uid, path uid, name, extension, type, scan stamp, mtime and length for
      // SQL_LINKINFO_UPSERT.
      IDbDataParameter prm;

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p0";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p1";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p2";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p3";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p4";
      prm.DbType = DbType.String;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p5";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p6";
      prm.DbType = DbType.DateTime;
      cmd.Parameters.Add(prm);

      prm = cmd.CreateParameter();
      prm.ParameterName = "@p7";
      prm.DbType = DbType.Int64;
      cmd.Parameters.Add(prm);
    }

    private static long ToInt64(object value)
    {
      // Null and DBNull become 0, so an aggregate over no rows, such as max(fileno) before any
      // group exists, reads as 0.
      return value == null || value == DBNull.Value ? 0L : Convert.ToInt64(value);
    }

    private static int GetInt32(IDataReader reader, int index)
    {
      // Integer readers give 0 for a null column instead of throwing.
      return reader.IsDBNull(index) ? 0 : reader.GetInt32(index);
    }

    private static long GetInt64(IDataReader reader, int index)
    {
      return reader.IsDBNull(index) ? 0L : reader.GetInt64(index);
    }

    private static string GetString(IDataReader reader, int index)
    {
      // Null stays null here, so callers can tell a missing hash from a stored one.
      return reader.IsDBNull(index) ? null : reader.GetString(index);
    }

    /// <summary>
    /// Creates whatever tables, indexes and view are missing, and returns true only when nothing
    /// had to be created.
    /// </summary>
    private bool PrepareDatabase()
    {
      bool empty = true;

      using (var cmd = _connection.CreateCommand())
      {
        // Statements are pushed in reverse, so popping runs bdd_state, bdd_path, bdd_storage,
        // bdd_fileinfo, bdd_linkinfo and bdd_grouplead in that order. Each table is created before
        // its index or view, and referenced tables before the tables with foreign keys to them.
        Stack<string> cmds = new Stack<string>();
        IDbDataParameter prm;

        // turn on exclusive mode for the database connection
        cmd.CommandText = SQL_PREPARE_CONNECTION;
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_CHECK_TABLE_EXISTS;

        prm = cmd.CreateParameter();
        prm.DbType = DbType.String;
        cmd.Parameters.Add(prm);
        // One unnamed parameter is reused; each check only swaps its value.
        cmd.Prepare();

        prm.Value = SQL_GROUPLEAD_TABLE_NAME; // "bdd_grouplead";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          cmds.Push(SQL_GROUPLEAD_CREATE_TABLE);
        }

        prm.Value = SQL_LINKINFO_TABLE_NAME; // "bdd_linkinfo";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          // Pushed before the table so they pop, and run, after the table exists.
          cmds.Push("create index bdd_linkinfo_i5 on bdd_linkinfo (path_uid)");
          cmds.Push("create index bdd_linkinfo_i4 on bdd_linkinfo (file_uid)");
          cmds.Push("create index bdd_linkinfo_i3 on bdd_linkinfo (fileno)");
          cmds.Push("create index bdd_linkinfo_i2 on bdd_linkinfo (grpno)");
          cmds.Push("create index bdd_linkinfo_i1 on bdd_linkinfo (length, file_uid)");
          cmds.Push(SQL_LINKINFO_CREATE_TABLE);
        }

        prm.Value = SQL_FILEINFO_TABLE_NAME;  // "bdd_fileinfo";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          cmds.Push("create index bdd_fileinfo_i1 on bdd_fileinfo(length, hashfull)");
          cmds.Push(SQL_FILEINFO_CREATE_TABLE);
        }

        prm.Value = SQL_STORAGE_TABLE_NAME; //  "bdd_storage";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          cmds.Push(SQL_STORAGE_CREATE_TABLE);
        }

        prm.Value = SQL_FILEPATH_TABLE_NAME; //  "bdd_path";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          // Pushed before the table, so the view is created after bdd_path.
          cmds.Push(SQL_FILEPATH_CREATE_VIEW);
          cmds.Push(SQL_FILEPATH_CREATE_TABLE);
        }

        prm.Value = SQL_CONFIG_TABLE_NAME; //  "bdd_state";
        if (0 == Convert.ToInt32(cmd.ExecuteScalar()))
        {
          cmds.Push(SQL_CONFIG_CREATE_TABLE);
        }

        // True only when no statement was queued; a partly existing database returns false even
        // though some tables were there.
        empty = cmds.Count == 0;
        while (0 < cmds.Count)
        {
          cmd.CommandText = cmds.Pop();
          cmd.ExecuteNonQuery();
        }
      }

      return empty;
    }

    /// <summary>
    /// Returns the cached command for this exact SQL text. On a miss it creates one, adds
    /// parameters through prepare, prepares and caches it, and disposes any command the cache hands
    /// back as pushed out. Callers share the object and overwrite its values, so a reader from it
    /// must be finished before the same SQL runs again. Returns null when the text is not cached
    /// and the connection is gone.
    /// </summary>
    private IDbCommand PrepareCommand(string sql, Action<IDbCommand> prepare = null)
    {
      IDbCommand cmd;

      if (!_cachedCommands.Get(sql, out cmd) && _connection != null)
      {
        cmd = _connection.CreateCommand(); //  cache command object
        cmd.CommandText = sql;
        prepare?.Invoke(cmd);
        cmd.Prepare();

        if (_cachedCommands.Put(sql, cmd, out IDbCommand xcmd))
        {
          xcmd.Dispose();
        }
      }

      return cmd;
    }


    /// <summary>
    /// Restores figures saved earlier: the base totals only when a scan stamp is stored, and the
    /// grouping figures only when the stage is GroupsBuilt. Unique values are derived; for example,
    /// a total of 1000 and non-unique 300 give unique 700.
    /// </summary>
    private void LoadScanStatistics()
    {
      string tstr = LoadState("RecentScanTimestamp");
      if (!string.IsNullOrEmpty(tstr))
      {
        // Stored in the "o" round-trip format and parsed as UTC, so comparisons with stored stamps
        // keep the same kind.
        this._scanTimestamp = DateTime.Parse(tstr, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);

        //--
        long.TryParse(LoadState("Statistic/QuantityTotal"), out _statQuantityTotal);
        // Missing or unparsable values leave 0, since TryParse writes 0 on failure.
        long.TryParse(LoadState("Statistic/LengthTotal"), out _statLengthTotal);
        long.TryParse(LoadState("Statistic/LengthAudio"), out _statLengthAudio);
        long.TryParse(LoadState("Statistic/LengthVideo"), out _statLengthVideo);
        long.TryParse(LoadState("Statistic/LengthImages"), out _statLengthImages);
        long.TryParse(LoadState("Statistic/LengthExecutable"), out _statLengthExecutable);
      }

      if (_stage == ProcessStage.GroupsBuilt)
      {
        long.TryParse(LoadState("Statistic/QuantityProcessable"), out _statQuantityProcessable);
        long.TryParse(LoadState("Statistic/QuantityUniqueGroups"), out _statQuantityNonUniqueGroups);
        long.TryParse(LoadState("Statistic/QuantityNonUnique"), out _statQuantityNonUnique);
        //--
        long.TryParse(LoadState("Statistic/LengthUniqueGroups"), out _statLengthNonUniqueGroups);
        long.TryParse(LoadState("Statistic/LengthNonUnique"), out _statLengthNonUnique);
        _statQuantityUnique = _statQuantityTotal - _statQuantityNonUnique;
        _statLengthUnique = _statLengthTotal - _statLengthNonUnique;
      }
    }

    /// <summary>
    /// Deletes every "Statistic/" key first, so grouping figures saved by BuildFileGroups do not
    /// outlive a new scan, then stores the stage, stamp and base totals.
    /// </summary>
    private void SaveScanStatistics()
    {
      RemoveState("Statistic/%");

      SaveState("RecentProcessStage", _stage.ToString());
      SaveState("RecentScanTimestamp", _scanTimestamp.ToString("o"));

      SaveState("Statistic/QuantityTotal", _statQuantityTotal.ToString());
      SaveState("Statistic/LengthTotal", _statLengthTotal.ToString());
      SaveState("Statistic/LengthAudio", _statLengthAudio.ToString());
      SaveState("Statistic/LengthVideo", _statLengthVideo.ToString());
      SaveState("Statistic/LengthImages", _statLengthImages.ToString());
      SaveState("Statistic/LengthExecutable", _statLengthExecutable.ToString());
    }

    /// <summary>
    /// Inserts or replaces the key and reports whether a row was written.
    /// </summary>
    private bool SaveState(string key, string val)
    {
      int cnt;
      IDbDataParameter prmKey;
      IDbDataParameter prmVal;
      IDbCommand cmd = this.PrepareCommand(SQL_CONFIG_STORE, PrepareSqlT2);
      IDataParameterCollection prms = cmd.Parameters;    //  order defined in DD: [PP],  see PrepareSqlT2

      prmKey = (IDbDataParameter)(prms[0]);
      prmKey.Value = key;
      prmVal = (IDbDataParameter)(prms[1]);
      prmVal.Value = val;
      cnt = cmd.ExecuteNonQuery();

      return 0 < cnt;
    }

    /// <summary>
    /// The key is a LIKE pattern, so wildcards remove several keys at once.
    /// </summary>
    private void RemoveState(string key)
    {
      IDbDataParameter prmKey;
      IDbCommand cmd = this.PrepareCommand(SQL_CONFIG_DELETE, PrepareSqlT1);
      IDataParameterCollection prms = cmd.Parameters;    //  order defined in DD: [P],  see PrepareSqlT1

      prmKey = (IDbDataParameter)(prms[0]);
      prmKey.Value = key;

      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Caller settings live under "Config/" to stay apart from internal state.
    /// </summary>
    public bool SaveConfig(string key, string val)
    {
      return SaveState("Config/" + key, val);
    }

    /// <summary>
    /// Each pair is stored by its own statement.
    /// </summary>
    public void SaveConfig(IEnumerable<KeyValuePair<string, string>> configs)
    {
      foreach (var kvp in configs)
        SaveState("Config/" + kvp.Key, kvp.Value);
    }

    public void RemoveConfig(string key)
    {
      RemoveState("Config/" + key);
    }

    /// <summary>
    /// Returns every property matching prefix + key as a LIKE pattern, with the prefix cut off the
    /// names. Example: prefix "Config/" and key "Dirs/%" turn "Config/Dirs/0" into "Dirs/0".
    /// </summary>
    private Dictionary<string, string> LoadStateDict(string key, string prefix = null)
    {
      int offset;
      IDbDataParameter prmKey;
      IDbCommand cmd = this.PrepareCommand(SQL_CONFIG_LIST, PrepareSqlT1);
      Dictionary<string, string> list = new Dictionary<string, string>();
      IDataParameterCollection prms = cmd.Parameters;    //  order defined in DD: [P],  see PrepareSqlT1
      IDataReader reader;

      // Number of leading characters to cut from each returned name; 0 without a prefix.
      offset = prefix == null ? 0 : prefix.Length;

      prmKey = (IDbDataParameter)(prms[0]);
      prmKey.Value = prefix + key;

      reader = cmd.ExecuteReader();
      while (reader.Read())
      {
        list[reader.GetString(0).Substring(offset)] = reader.GetString(1);
      }
      reader.Dispose();

      return list;
    }

    /// <summary>
    /// Builds a list from properties named ".../&lt;n&gt;", using n as the index and filling gaps
    /// with null. Example: ".../0" and ".../3" give four items with null at 1 and 2. Names with no
    /// number after the last '/' are skipped.
    /// </summary>
    private List<string> LoadStateList(string key, string prefix = null)
    {
      IDbDataParameter prmKey;
      IDbCommand cmd = this.PrepareCommand(SQL_CONFIG_LIST, PrepareSqlT1);
      List<string> list = new List<string>();
      IDataParameterCollection prms = cmd.Parameters;    //  order defined in DD: [P],  see PrepareSqlT1
      IDataReader reader;

      prmKey = (IDbDataParameter)(prms[0]);
      prmKey.Value = prefix + key;

      reader = cmd.ExecuteReader();
      while (reader.Read())
      {
        int index;
        string name = reader.GetString(0);

        // For a name without '/', LastIndexOf gives -1, so the whole name is parsed.
        if (int.TryParse(name.Substring(1 + name.LastIndexOf('/')), out index))
        {
          string item = reader.GetString(1);

          for (; list.Count <= index; list.Add(null));
          list[index] = item;
        }
      }
      reader.Dispose();

      return list;
    }

    /// <summary>
    /// LIKE can match more than the key ("_" matches any character and the match ignores ASCII
    /// case). So only the row whose name equals the key exactly is returned, or null when there is
    /// none.
    /// </summary>
    private string LoadState(string key)
    {
      IDbDataParameter prmKey;
      IDbCommand cmd = this.PrepareCommand(SQL_CONFIG_LIST, PrepareSqlT1);
      IDataParameterCollection prms = cmd.Parameters;    //  order defined in DD: [P],  see PrepareSqlT1
      string val = null;
      IDataReader reader;

      prmKey = (IDbDataParameter)(prms[0]);
      prmKey.Value = key;

      reader = cmd.ExecuteReader();
      while (reader.Read())
      {
        if (key == reader.GetString(0))
        {
          val = reader.GetString(1);
        }
      }
      reader.Dispose();

      return val;
    }

    public string LoadConfig(string key)
    {
      return this.LoadState("Config/" + key);
    }

    public Dictionary<string, string> LoadConfigDict(string key)
    {
      return LoadStateDict(key, "Config/");
    }

    public List<string> LoadConfigList(string key)
    {
      return LoadStateList(key, "Config/");
    }

    /// <summary>
    /// Maps a directory path relative to the volume root to the uid of its last name in bdd_path,
    /// creating missing names. Stored names are looked up from the top until one is missing; the
    /// rest are inserted, each under the uid just returned. Example: "docs\2020\x" with docs and
    /// 2020 stored makes three lookups and one insert. An empty path (the root itself) gives 0.
    /// </summary>
    private long RegisterFilePath(string path)
    {
      if (string.IsNullOrEmpty(path))
        return 0L;

      // Same case-insensitive comparison as the collate nocase column, so a repeated path skips
      // the database.
      if (!string.Equals(_recentPath, path, StringComparison.OrdinalIgnoreCase))
      {
        IDbCommand cmd;
        IDataReader reader;
        var sep = Path.DirectorySeparatorChar;
        long uid = 0L;
        int i = 0;

        cmd = PrepareCommand(SQL_FILEPATH_SELECT, PrepareSqlI1T1);

        while (i < path.Length)
        {
          int j = path.IndexOf(sep, i);

          // When a separator sits at i, the name runs to the next separator and keeps the leading
          // separator, so no empty name is stored.
          if (j == i)  //  ignore double separator
          {
            j = path.IndexOf(sep, j + 1);
          }
          // With no further separator, the name runs to the end of the path.
          j = j < 0 ? path.Length : j;

          ((IDataParameter)cmd.Parameters[0]).Value = uid <= 0L ? DBNull.Value : (object)uid;
          ((IDataParameter)cmd.Parameters[1]).Value = path.Substring(i, j - i);

          reader = cmd.ExecuteReader();
          bool found = reader.Read();
          if (found)            //  Entry found in table,
          {                     //  no need for insert
            i = j + 1;
            uid = reader.GetInt64(0);
          }
          reader.Dispose();

          // Stops at the first name that is not stored; i still points at its start and uid holds
          // its parent.
          if (!found)
            break;
        }

        // Every name after the first missing one is new, so they are inserted without further
        // lookups.
        if (i < path.Length)
        {
          cmd = PrepareCommand(SQL_FILEPATH_INSERT, PrepareSqlI1T1);

          while (i < path.Length)
          {
            int j = path.IndexOf(sep, i);

            if (j == i)  //  ignore double separator
            {
              j = path.IndexOf(sep, j + 1);
            }
            j = j < 0 ? path.Length : j;

            ((IDataParameter)cmd.Parameters[0]).Value = uid <= 0L ? DBNull.Value : (object)uid;
            ((IDataParameter)cmd.Parameters[1]).Value = path.Substring(i, j - i);

            // The uid returned becomes the parent of the next name.
            uid = ToInt64(cmd.ExecuteScalar());
            i = j + 1;
          }
        }
        // The memo now holds the path as given and the uid of its last name.
        _recentPathUID = uid;
        _recentPath = path;
      }
      return _recentPathUID;
    }

    /// <summary>
    /// Rebuilds the relative directory path for a uid by climbing bdd_path, unless that uid is the
    /// memoized one. An entry in the root has a null path_uid read as 0; looked up, that finds no
    /// rows and gives an empty string.
    /// </summary>
    private string ResolveFilePath(long pathUID)
    {
      if (_recentPathUID != pathUID)
      {
        IDbCommand cmd = PrepareCommand(SQL_FILEPATH_RSELECT, PrepareSqlI1);
        StringBuilder sb = new StringBuilder();
        IDataReader reader;

        ((IDataParameter)cmd.Parameters[0]).Value = pathUID;
        reader = cmd.ExecuteReader();
        while (reader.Read())
        {
          // Separators go only between names, so the result has no leading or trailing separator.
          if (0 < sb.Length)
            sb.Append(Path.DirectorySeparatorChar);

          sb.Append(reader.GetString(0));
        }
        reader.Dispose();

        _recentPath = sb.ToString();
        _recentPathUID = pathUID;
      }
      return _recentPath;
    }

    /// <summary>
    /// Splits the serial into two four-digit hex halves; 0x1234ABCD gives "1234-ABCD".
    /// </summary>
    public static string FormatVolumeSerialNumber(uint serialNumber)
    {
      return string.Format("{0:X4}-{1:X4}", serialNumber >> 16, serialNumber & 0xFFFF);
    }

    /// <summary>
    /// Returns the volume record for a root path, reusing the last one when the root matches.
    /// Otherwise it reads label, serial and flags with GetVolumeInformation, plus the drive type
    /// and a creation time. It then upserts the row stamped with the current scan and caches the
    /// result. Returns null when volume information cannot be read.
    /// </summary>
    private DataStorage RegisterStorage(string rootPath)
    {
      if (_recentDataStorage == null || !string.Equals(_recentDataStorage.RootPath, rootPath, StringComparison.OrdinalIgnoreCase))
      {
        StringBuilder volumeName = new StringBuilder(256);
        StringBuilder fileSystem = new StringBuilder(24);
        int maxComponentLength;
        int fileSystemFlags;
        int serialNumber;
        int driveType;  //  DRIVE_REMOVABLE    2
                        //  DRIVE_FIXED        3
                        //  DRIVE_REMOTE       4
                        //  DRIVE_CDROM        5
                        //  DRIVE_RAMDISK      6
        bool readOnly;
        bool supportHardLink;
        string label;
        string sn;
        DateTime ctime;
        // This folder's creation time is the third part of a volume's identity; it is MinValue
        // when the folder does not exist.
        var vroot = new DirectoryInfo(Path.Combine(rootPath, "System Volume Information"));
        IDbCommand cmd;

        if (false == WindowsAPI.GetVolumeInformation(rootPath, volumeName, volumeName.Capacity, out serialNumber, out maxComponentLength, out fileSystemFlags, fileSystem, fileSystem.Capacity))
        {
          // AddFileRecord then skips the file.
          return null;
        }

        driveType = WindowsAPI.GetDriveType(rootPath);
        label = volumeName.ToString();
        sn = FormatVolumeSerialNumber((uint)serialNumber);
        readOnly = (fileSystemFlags & 0x00080000) != 0;         //  FILE_READ_ONLY_VOLUME
        supportHardLink = (fileSystemFlags & 0x00400000) != 0;  //  FILE_SUPPORTS_HARD_LINKS
        ctime = vroot.Exists ? vroot.CreationTimeUtc : DateTime.MinValue;
        cmd = PrepareCommand(SQL_STORAGE_UPSERT, PrepareSqlT3D2I3);

        ((IDataParameter)cmd.Parameters[0]).Value = rootPath;
        ((IDataParameter)cmd.Parameters[1]).Value = sn;
        ((IDataParameter)cmd.Parameters[2]).Value = label;
        ((IDataParameter)cmd.Parameters[3]).Value = ctime;
        ((IDataParameter)cmd.Parameters[4]).Value = _scanTimestamp;
        ((IDataParameter)cmd.Parameters[5]).Value = driveType;
        ((IDataParameter)cmd.Parameters[6]).Value = readOnly ? 1 : 0;
        ((IDataParameter)cmd.Parameters[7]).Value = supportHardLink ? 1 : 0;

        // The new object starts with zero counters, which AddFileRecord raises during this scan.
        _recentDataStorage = new DataStorage
        (
          ToInt64(cmd.ExecuteScalar()),
          rootPath,
          sn,
          label,
          _scanTimestamp,
          driveType,
          readOnly,
          supportHardLink
        );

        // Cached so that ResolveStorage hands out this same object.
        _cachedStorage.Put(_recentDataStorage.UID, _recentDataStorage);
      }
      return _recentDataStorage;
    }

    /// <summary>
    /// Returns the cached volume or reads its row; returns null when the uid has no row.
    /// </summary>
    private DataStorage ResolveStorage(long storageUID)
    {
      DataStorage dataStorage;
      IDbCommand cmd;
      IDataReader reader;

      if (_cachedStorage.Get(storageUID, out dataStorage))
      {
        return dataStorage;
      }

      cmd = PrepareCommand(SQL_STORAGE_SELECT, PrepareSqlI1);

      ((IDataParameter)cmd.Parameters[0]).Value = storageUID;
      reader = cmd.ExecuteReader();
      if (reader.Read())
      {
        dataStorage = new DataStorage
        (
          storageUID,
          reader.GetString(0),
          reader.GetString(1),
          reader.GetString(2),
          reader.IsDBNull(3) ? DateTime.MinValue : reader.GetDateTime(3),
          reader.GetInt32(4),
          0 < reader.GetInt32(5),
          0 < reader.GetInt32(6)
        );
        // Null counters, as left by the upsert on a known volume, read as 0.
        dataStorage.NumberOfLinks = GetInt64(reader, 7);
        dataStorage.LengthOfLinks = GetInt64(reader, 8);
      }
      reader.Dispose();

      _cachedStorage.Put(storageUID, dataStorage);
      return dataStorage;
    }

    /// <summary>
    /// Lazily lists every volume, newest scan first, with its own command because the reader stays
    /// open between yields. Fresh objects replace only cache entries that already exist and the
    /// last registered volume, so later lookups see current counters.
    /// </summary>
    public IEnumerable<DataStorage> ListAllStorages()
    {
      IDbCommand cmd;

      using (cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_STORAGE_SELECT_ALL;

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var storage = new DataStorage
            (
              reader.GetInt64(0),
              reader.GetString(1),
              reader.GetString(2),
              reader.GetString(3),
              reader.IsDBNull(4) ? DateTime.MinValue : reader.GetDateTime(4),
              reader.GetInt32(5),
              0 < reader.GetInt32(6),
              0 < reader.GetInt32(7)
            );
            storage.NumberOfLinks = GetInt64(reader, 8);
            storage.LengthOfLinks = GetInt64(reader, 9);

            if (_cachedStorage.Contains(storage.UID))
            {
              _cachedStorage.Put(storage.UID, storage);
            }
            if (_recentDataStorage != null && _recentDataStorage.UID == storage.UID)
            {
              _recentDataStorage = storage;
            }
            yield return storage;
          }
        }
      }
    }

    /// <summary>
    /// Deletes a volume with its entries and file rows, children first, so no foreign key points at
    /// a deleted row. When entries were removed, it prunes paths, recounts the totals from what is
    /// left, and saves them.
    /// </summary>
    public void RemoveStorage(long storageUID)
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;
        bool cntLinks;

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.Int64;
        prm.Value = storageUID;
        cmd.Parameters.Add(prm);

        cmd.CommandText = SQL_LINKINFO_DELETE_STORAGE; // DELETE FROM bdd_linkinfo WHERE storage_uid=@p0
        // True only when the volume had entries; otherwise paths and figures are left alone.
        cntLinks = 0 < cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_FILEINFO_DELETE_STORAGE; // DELETE FROM bdd_fileinfo...
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_STORAGE_DELETE; // DELETE FROM bdd_storage...
        cmd.ExecuteNonQuery();


        if (cntLinks)
        {
          cmd.CommandText = SQL_FILEPATH_DELETE_UNREFERENCED; //  DELETE FROM bdd_path
          // Repeated because each pass frees only the current leaf names.
          do
          {
          }
          while (0 < cmd.ExecuteNonQuery());
          _recentPathUID = 0L;  //  the recent path may be gone
          _recentPath = null;

          // Grouping figures are zeroed and not recomputed here; only the totals are read back
          // below.
          _statQuantityTotal  = 0L;
          _statQuantityUnique = 0L;
          _statQuantityProcessable = 0L;
          _statQuantityNonUnique = 0L;
          _statQuantityNonUniqueGroups = 0L;
          _statLengthTotal    = 0L;
          _statLengthUnique   = 0L;
          _statLengthNonUnique = 0L;
          _statLengthNonUniqueGroups = 0L;
          _statLengthImages   = 0L;
          _statLengthAudio    = 0L;
          _statLengthVideo    = 0L;
          _statLengthExecutable   = 0L;

          cmd.CommandText = SQL_RECOUNT_TOTAL_FILES;
          using (var reader = cmd.ExecuteReader())
          {
            if (reader.Read())
            {
              _statQuantityTotal  = reader.GetInt64(0);
              _statLengthTotal    = GetInt64(reader, 1);
              _statLengthImages   = GetInt64(reader, 2);
              _statLengthVideo    = GetInt64(reader, 3);
              _statLengthAudio    = GetInt64(reader, 4);
              _statLengthExecutable   = GetInt64(reader, 5);
            }
          }

          // The groups were built over entries that are now deleted, so grouping has to be run
          // again.
          if (_stage == ProcessStage.GroupsBuilt)
          {
            _stage = ProcessStage.ScanCompleted;
          }
          SaveScanStatistics();
        }
      }
    }


    /// <summary>
    /// Starts a scan with a new UTC stamp. Clearing the last volume makes the first file on every
    /// volume run RegisterStorage's upsert, which stamps the volume for this scan. All figures
    /// restart at 0.
    /// </summary>
    public void StartScanning()
    {
      _scanTimestamp = DateTime.UtcNow;
      _recentDataStorage = null;

      _statQuantityTotal = 0L;
      _statQuantityUnique = 0L;
      _statQuantityProcessable = 0L;
      _statQuantityNonUnique = 0L;
      _statQuantityNonUniqueGroups = 0L;
      _statLengthTotal = 0L;
      _statLengthUnique = 0L;
      _statLengthNonUnique = 0L;
      _statLengthNonUniqueGroups = 0L;
      _statLengthImages = 0L;
      _statLengthAudio = 0L;
      _statLengthVideo = 0L;
      _statLengthExecutable = 0L;

      // The stage is not saved here; SaveScanStatistics stores it later.
      _stage = ProcessStage.ScanStartetd; //  Start catalog scanning
    }

    /// <summary>
    /// Records one file seen by the current scan. It registers the volume and the relative
    /// directory, upserts the entry stamped with the scan, and adds the file to the volume's and
    /// the global figures. Returns null outside a scan, for null input, when volume information is
    /// unavailable, or when no row comes back.
    /// </summary>
    public ScanFileRecord AddFileRecord(FileInfo fileInfo)
    {
      if (_stage != ProcessStage.ScanStartetd || fileInfo == null)
        return null; //  Wrong stage

      string dirname = fileInfo.DirectoryName;
      // Example: directory "C:\data\x" has root "C:\", so "data\x" is registered. A file in the
      // root gives an empty path, uid 0 and a null path_uid.
      string rootpath = Path.GetPathRoot(dirname);
      DataStorage stor = RegisterStorage(rootpath);
      if (stor == null)
        return null; //  Volume information unavailable
      long uid = RegisterFilePath(dirname.Substring(rootpath.Length));
      IDbCommand cmd = PrepareCommand(SQL_LINKINFO_UPSERT, PrepareSqlI2T3D2I1);

      // The type name stored here is what the recount queries compare with 'Image', 'Video',
      // 'Audio' and 'Executable'.
      var extension = Utils.GetExtension(fileInfo.Name);
      var contentType = Utils.GetFileContentTypeByExtension(extension);

      ((IDataParameter)cmd.Parameters[0]).Value = stor.UID;
      ((IDataParameter)cmd.Parameters[1]).Value = uid == 0L ? DBNull.Value : (object)uid;
      ((IDataParameter)cmd.Parameters[2]).Value = fileInfo.Name;
      ((IDataParameter)cmd.Parameters[3]).Value = extension;
      ((IDataParameter)cmd.Parameters[4]).Value = contentType.ToString();
      ((IDataParameter)cmd.Parameters[5]).Value = _scanTimestamp;
      ((IDataParameter)cmd.Parameters[6]).Value = fileInfo.LastWriteTimeUtc;
      ((IDataParameter)cmd.Parameters[7]).Value = fileInfo.Length;

      ScanFileRecord rec;
      using (var reader = cmd.ExecuteReader())
      {
        if (!reader.Read())
        {
          return null;
        }

        // The upsert returns file_uid as null, so the record starts unpinned with RawFileID 0 and
        // index 0; its path is rebuilt from directory and name.
        rec = new ScanFileRecord(stor, reader.GetInt64(0), Path.Combine(dirname, fileInfo.Name), fileInfo.LastWriteTimeUtc, fileInfo.Length, contentType, ScanStorage.GetInt64(reader, 1), 0L, null, null, null, null);
      }

      // Only the shared in-memory object changes here; FinalizeScanning recomputes the database
      // columns.
      stor.NumberOfLinks++;
      stor.LengthOfLinks += rec.Length;

      _statQuantityTotal++;
      _statLengthTotal += rec.Length;

      // Types not listed here add to the totals only.
      switch (contentType)
      {
      case FileContentType.Audio:
        _statLengthAudio += rec.Length;
        break;
      case FileContentType.Video:
        _statLengthVideo += rec.Length;
        break;
      case FileContentType.Image:
        _statLengthImages += rec.Length;
        break;
      case FileContentType.Executable:
        _statLengthExecutable += rec.Length;
        break;
      }

      return rec;
    }

    /// <summary>
    /// Ends the scan without removing entries the scan did not see, and saves the stage, stamp and
    /// totals.
    /// </summary>
    public void StopScanning()
    {
      if (_stage != ProcessStage.ScanStartetd)
        return;  //  Wrong stage

      _stage = ProcessStage.ScanCompleted; //  Stop catalog scanning
      SaveScanStatistics();
    }

    /// <summary>
    /// Ends the scan and makes the catalog match it. Entries not re-stamped on visited volumes are
    /// deleted, unused paths are pruned, and the per-volume and global figures are recounted and
    /// saved.
    /// </summary>
    public void FinalizeScanning()
    {
      if (_stage != ProcessStage.ScanStartetd)
        return;  //  Wrong stage

      // Set before the database work, so a second call returns at once.
      _stage = ProcessStage.ScanCompleted; //  Stop catalog scanning, delete obsolete records

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        cmd.CommandText = SQL_LINKINFO_DELETE_OBSOLETE; // DELETE FROM bdd_linkinfo WHERE stime!=@p0
        // Must run before path pruning, which frees only names that no entry uses.
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_FILEPATH_DELETE_UNREFERENCED; //  DELETE FROM bdd_path
        do
        {
        }
        while (0 < cmd.ExecuteNonQuery());

        cmd.CommandText = SQL_STORAGE_RECOUNT_FILES;
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_RECOUNT_TOTAL_FILES;
        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read())
          {
            _statQuantityTotal = reader.GetInt64(0);
            _statLengthTotal   = GetInt64(reader, 1);
            _statLengthImages  = GetInt64(reader, 2);
            _statLengthVideo   = GetInt64(reader, 3);
            _statLengthAudio   = GetInt64(reader, 4);
            _statLengthExecutable  = GetInt64(reader, 5);
          }
        }
      }

      SaveScanStatistics();
    }

    /// <summary>
    /// Runs the classification query and copies its eight sums into the statistics. They are the
    /// totals, the unique figures, then the duplicate-class sums into the NonUniqueGroups fields
    /// and the clone-class sums into the NonUnique fields. Nothing is saved here; BuildFileGroups
    /// saves the non-unique figures.
    /// </summary>
    public void RecountAmbiguousFiles(bool considerImageHash)
    {
      // Example: three pinned files of 100 bytes share hash0 and hash1 and have full hashes X, X
      // and Y. The two X files share a bucket, so both are clones and the smaller file_uid is also
      // a duplicate. For Y, cnt_same_hf is 1 and cnt_hf + cnt_h1 - cnt_same_h1 + cnt_h0 -
      // cnt_same_h0 = 3 + 3 - 3 + 3 - 3 = 3, which equals the three files of that length, so Y is
      // unique.
      using (var reader = PrepareCommand(SQL_RECOUNT_AMBIGUOUS_FILES).ExecuteReader())
      {
        if (reader.Read())
        {
          _statQuantityTotal = GetInt64(reader, 0);
          _statLengthTotal = GetInt64(reader, 1);
          _statQuantityUnique = GetInt64(reader, 2);
          _statLengthUnique = GetInt64(reader, 3);
          _statQuantityNonUniqueGroups = GetInt64(reader, 4);
          _statLengthNonUniqueGroups = GetInt64(reader, 5);
          _statQuantityNonUnique = GetInt64(reader, 6);
          _statLengthNonUnique = GetInt64(reader, 7);
        }
      }
    }

    /// <summary>
    /// Pins an entry to the physical-file row for its volume and file index, creating or refreshing
    /// that row. Returns a record carrying the row uid, the index and any hashes already stored. An
    /// index of 0 is replaced by the negated entry uid, for the reason given in the comment that
    /// follows.
    /// </summary>
    public ScanFileRecord PinFileInfo(ScanFileRecord record, long fileIndex)
    {
      IDbCommand cmd;
      long resFileID = 0L;
      string resHash0 = record.HashValue0;
      string resHash1 = record.HashValue1;
      string resHashF = record.HashValueF;
      string resHashI = record.HashValueI;
      IDbCommand dcmd;

      if (fileIndex == 0L)
      {
        // It`s assumed the worst case:
        //  If filesystem where the file currently resides on supports hard/soft links: fileIndex for each link is different,
        //  because NTFS provides unique index for each file. So fileinfo table will contain the pointer for each hardlink
        //  that means this file will be counted as many times as many hard links to it are created.
        //
        //  Comment: if fileIndex is 0L then it obviously means the storage doesn`t supports hard links at all
        //  so there is the simplest solution to take negative value of table`s primary key
        fileIndex = -record.UID;
      }

      // Already pinned to this index, so there is nothing to do. Example: RawFileID 42 with
      // RawFileIndex 7 and fileIndex 7 returns the record unchanged.
      if (record.RawFileID != 0L && record.RawFileIndex == fileIndex)
      {
        return record;
      }

      cmd = PrepareCommand(SQL_FILEINFO_INSERT, PrepareSqlI3D1);
      ((IDataParameter)cmd.Parameters[0]).Value = record.Storage.UID;
      ((IDataParameter)cmd.Parameters[1]).Value = fileIndex;
      ((IDataParameter)cmd.Parameters[2]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[3]).Value = record.MTime;

      using (var reader = cmd.ExecuteReader())
      {
        if (!reader.Read())
        {
          return record;
        }

        resFileID = reader.GetInt64(0);
        // A null column keeps the hash the record already had.
        resHash0 = reader.IsDBNull(1) ? resHash0 : reader.GetString(1);
        resHash1 = reader.IsDBNull(2) ? resHash1 : reader.GetString(2);
        resHashF = reader.IsDBNull(3) ? resHashF : reader.GetString(3);
        resHashI = reader.IsDBNull(4) ? resHashI : reader.GetString(4);
      }

      dcmd = PrepareCommand(SQL_LINKINFO_UPDATE_FILE, PrepareSqlI4D1);
      ((IDataParameter)dcmd.Parameters[0]).Value = resFileID;
      ((IDataParameter)dcmd.Parameters[1]).Value = record.UID;
      ((IDataParameter)dcmd.Parameters[2]).Value = record.Storage.UID;
      ((IDataParameter)dcmd.Parameters[3]).Value = record.Length;
      ((IDataParameter)dcmd.Parameters[4]).Value = record.MTime;

      // Updates nothing if the entry changed length or mtime since it was listed; the returned
      // record still names the file row.
      dcmd.ExecuteNonQuery();


      return new ScanFileRecord(record.Storage, record.UID, record.Path, record.MTime, record.Length, record.ContentType, resFileID, fileIndex, resHash0, resHash1, resHashF, resHashI);
    }

    /// <summary>
    /// Counts the catalog candidates and their bytes by wrapping the selection in count and sum.
    /// </summary>
    public void CountFiles4Catalog(bool catalogAll, out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = "select count(*), sum(length) from (" + (catalogAll ? SQL_LINKINFO_SELECT4CATALOG_ALL_FILES : SQL_LINKINFO_SELECT4CATALOG_REMOVABLE_FILES) + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          // With no candidates the sum is null, so both outputs stay 0.
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Lazily lists catalog candidates with full paths. The command is not cached because its
    /// reader stays open across yields, while ResolveStorage and ResolveFilePath run cached
    /// commands in between.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListFile4Catalog(bool catalogAll)
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = catalogAll ? SQL_LINKINFO_SELECT4CATALOG_ALL_FILES : SQL_LINKINFO_SELECT4CATALOG_REMOVABLE_FILES;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            DataStorage stor = ResolveStorage(reader.GetInt64(1));
            string s1 = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(s1));
            // Root plus relative directory plus name: "D:\" + "photos\2020" with "a.jpg" gives
            // "D:\photos\2020\a.jpg"; the root already ends in a separator.
            s1 = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), s1);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              s1,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              GetString(reader, 8),
              GetString(reader, 9),
              null,
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Same count for image candidates of up to maxImageFileLength bytes.
    /// </summary>
    public void CountImageFiles4Catalog(bool catalogAll, long maxImageFileLength, out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = "select count(*), sum(length) from (" + (catalogAll ? SQL_LINKINFO_SELECT4CATALOG_IMAGES_ALL : SQL_LINKINFO_SELECT4CATALOG_IMAGES_REMOVABLE) + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = maxImageFileLength;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Lazily lists image candidates. The full hash is carried so that AddFileImageHash can spread
    /// the image hash to files with the same content.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListImageFiles4Catalog(bool catalogAll, long maxImageFileLength)
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = catalogAll ? SQL_LINKINFO_SELECT4CATALOG_IMAGES_ALL : SQL_LINKINFO_SELECT4CATALOG_IMAGES_REMOVABLE;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = maxImageFileLength;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var stor = ResolveStorage(reader.GetInt64(1));
            var name = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(name));
            name = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), name);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              name,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              null,
              null,
              GetString(reader, 8),
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Counts short-hash candidates; files longer than lengthTill count as lengthFrom bytes in the
    /// total. Example: lengthFrom 4096 and lengthTill 65536 count a 1 MB file as 4096.
    /// </summary>
    public void CountFiles4ShortHash(long lengthFrom, long lengthTill, out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_COUNT_STAT + SQL_LINKINFO_SELECT4HASH0 + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = lengthFrom;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p2";
        prm.DbType = DbType.Int64;
        prm.Value = lengthTill;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Same estimate for the middle-hash candidates.
    /// </summary>
    public void CountFiles4MiddleHash(long lengthFrom, long lengthTill, out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_COUNT_STAT + SQL_LINKINFO_SELECT4HASH1 + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = lengthFrom;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p2";
        prm.DbType = DbType.Int64;
        prm.Value = lengthTill;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Full-hash candidates, counted at their full lengths.
    /// </summary>
    public void CountFiles4FullHash(out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = "select count(*), sum(length) from (" + SQL_LINKINFO_SELECT4HASHF + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Image-hash candidates over every volume and scan, up to maxImageFileLength bytes.
    /// </summary>
    public void CountFiles4ImageHash(long maxImageFileLength, out long totalNumber, out long totalLength)
    {
      IDbDataParameter prm;

      totalNumber = 0L;
      totalLength = 0L;

      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = "select count(*), sum(length) from (" + SQL_LINKINFO_SELECT4IMAGETRACE + ")";
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = this._scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = maxImageFileLength;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          if (reader.Read() && !reader.IsDBNull(1))
          {
            totalNumber = GetInt64(reader, 0);
            totalLength = GetInt64(reader, 1);
          }
        }
      }
    }

    /// <summary>
    /// Short-hash candidates carry no hashes, because the query returns only files without hash0.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListFile4ShortHash()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = SQL_LINKINFO_SELECT4HASH0;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var stor = ResolveStorage(reader.GetInt64(1));
            var name = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(name));
            name = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), name);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              name,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              null,
              null,
              null,
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Middle-hash candidates carry hash0.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListFiles4MiddleHash()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = SQL_LINKINFO_SELECT4HASH1;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var stor = ResolveStorage(reader.GetInt64(1));
            var name = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(name));
            name = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), name);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              name,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              GetString(reader, 8),
              null,
              null,
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Full-hash candidates carry hash0 and hash1.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListFiles4FullHash()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = SQL_LINKINFO_SELECT4HASHF;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var stor = ResolveStorage(reader.GetInt64(1));
            var name = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(name));
            name = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), name);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              name,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              GetString(reader, 8),
              GetString(reader, 9),
              null,
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Image candidates carry the full hash, which AddFileImageHash uses to reach rows with the
    /// same content.
    /// </summary>
    public IEnumerable<ScanFileRecord> ListFiles4ImageHash(long maxImageFileLength)
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        cmd.CommandText = SQL_LINKINFO_SELECT4IMAGETRACE;
        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = _scanTimestamp;
        cmd.Parameters.Add(prm);

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p1";
        prm.DbType = DbType.Int64;
        prm.Value = maxImageFileLength;
        cmd.Parameters.Add(prm);

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            var stor = ResolveStorage(reader.GetInt64(1));
            var name = reader.GetString(3);
            var content = Utils.GetFileContentTypeByExtension(Utils.GetExtension(name));
            name = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), name);

            yield return new ScanFileRecord
            (
              stor,
              reader.GetInt64(0),
              name,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetInt64(reader, 7),
              null,
              null,
              GetString(reader, 8),
              null
            );
          }
        }
      }
    }

    /// <summary>
    /// Stores the short hash as Base64; blockSize decides whether it also stands for the middle and
    /// full hash. The record's file uid, volume, index, length and mtime must still match the row
    /// for the update to apply.
    /// </summary>
    public void AddFileHash0(ScanFileRecord record, byte[] hashValue, long blockSize)
    {
      //HashValue0, HashValue1, HashValueF
      IDbCommand cmd = PrepareCommand(SQL_FILEINFO_UPDATE_HASH0, PrepareSqlT1I5D1);
      ((IDataParameter)cmd.Parameters[0]).Value = Convert.ToBase64String(hashValue);
      ((IDataParameter)cmd.Parameters[1]).Value = blockSize;
      ((IDataParameter)cmd.Parameters[2]).Value = record.RawFileID;
      ((IDataParameter)cmd.Parameters[3]).Value = record.Storage.UID;
      ((IDataParameter)cmd.Parameters[4]).Value = record.RawFileIndex;
      ((IDataParameter)cmd.Parameters[5]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[6]).Value = record.MTime;

      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Stores the middle hash. The full hash equals it when the length fits blockSize and is
    /// cleared otherwise.
    /// </summary>
    public void AddFileHash1(ScanFileRecord record, byte[] hashValue, long blockSize)
    {
      //HashValue1, HashValueF
      IDbCommand cmd = PrepareCommand(SQL_FILEINFO_UPDATE_HASH1, PrepareSqlT1I5D1);
      ((IDataParameter)cmd.Parameters[0]).Value = Convert.ToBase64String(hashValue);
      ((IDataParameter)cmd.Parameters[1]).Value = blockSize;
      ((IDataParameter)cmd.Parameters[2]).Value = record.RawFileID;
      ((IDataParameter)cmd.Parameters[3]).Value = record.Storage.UID;
      ((IDataParameter)cmd.Parameters[4]).Value = record.RawFileIndex;
      ((IDataParameter)cmd.Parameters[5]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[6]).Value = record.MTime;

      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Stores the full hash; the parameters keep the positions they share with the other two
    /// updates.
    /// </summary>
    public void AddFileHashF(ScanFileRecord record, byte[] hashValue)
    {
      //HashValueF
      IDbCommand cmd = PrepareCommand(SQL_FILEINFO_UPDATE_HASHF, PrepareSqlT1I5D1);
      ((IDataParameter)cmd.Parameters[0]).Value = Convert.ToBase64String(hashValue);
      ((IDataParameter)cmd.Parameters[1]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[2]).Value = record.RawFileID;
      ((IDataParameter)cmd.Parameters[3]).Value = record.Storage.UID;
      ((IDataParameter)cmd.Parameters[4]).Value = record.RawFileIndex;
      ((IDataParameter)cmd.Parameters[5]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[6]).Value = record.MTime;

      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Spreads image data within groups of identical content and reports whether any row changed.
    /// </summary>
    public bool UpdateImageWithSameFullHash()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        //--
        cmd.CommandText = SQL_FILEINFO_UPDATE_SAME_IMG;

        return 0 < cmd.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Stores an image hash and resolution. Without a hash it stores the negated file row uid as
    /// text, e.g. "-42". That text contains '-' and so never equals a Base64 string; it matches
    /// only rows that were given the same value.
    /// </summary>
    public void AddFileImageHash(ScanFileRecord record, byte[] hashValue, long resX, long resY, long resZ)
    {
      IDbCommand cmd;

      cmd = PrepareCommand(SQL_FILEINFO_UPDATE_HASHIMG, PrepareSqlT2I5D1);
      ((IDataParameter)cmd.Parameters[0]).Value = hashValue == null ? Convert.ToString(-record.RawFileID) : Convert.ToBase64String(hashValue);
      ((IDataParameter)cmd.Parameters[1]).Value = record.HashValueF;
      ((IDataParameter)cmd.Parameters[2]).Value = resX;
      ((IDataParameter)cmd.Parameters[3]).Value = resY;
      ((IDataParameter)cmd.Parameters[4]).Value = resZ;
      ((IDataParameter)cmd.Parameters[5]).Value = record.RawFileID;
      ((IDataParameter)cmd.Parameters[6]).Value = record.Length;
      ((IDataParameter)cmd.Parameters[7]).Value = record.MTime;

      cmd.ExecuteNonQuery();
    }

    public void BuildFileGroups(bool allFiles, bool fuzzyImages)
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        IDbDataParameter prm;

        prm = cmd.CreateParameter();
        prm.ParameterName = "@p0";
        prm.DbType = DbType.DateTime;
        prm.Value = (allFiles ? null : (object)this._scanTimestamp);
        cmd.Parameters.Add(prm);

        cmd.CommandText = fuzzyImages ? SQL_FILEINFO_REGROUP1IMG : SQL_FILEINFO_REGROUP1;
        // The steps must run in this order: numbering needs grpno, and the group starts need
        // fileno.
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_FILEINFO_REGROUP2;
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_FILEINFO_REGROUP3;
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_FILEINFO_REGROUP4;
        this._statQuantityProcessable = ToInt64(cmd.ExecuteScalar());
      }
      _stage = ProcessStage.GroupsBuilt;
      SaveState("RecentProcessStage", _stage.ToString());
      SaveState("Statistic/QuantityProcessable",      this._statQuantityProcessable.ToString());
      SaveState("Statistic/QuantityUniqueGroups",     this._statQuantityNonUniqueGroups.ToString());
      SaveState("Statistic/QuantityNonUnique",        this._statQuantityNonUnique.ToString());
      SaveState("Statistic/LengthUniqueGroups",       this._statLengthNonUniqueGroups.ToString());
      SaveState("Statistic/LengthNonUnique",          this._statLengthNonUnique.ToString());
    }

    /// <summary>
    /// Removes stale links first, then file rows no entry uses, then volumes without entries. The
    /// first step frees file rows for the second.
    /// </summary>
    public void Cleanup()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_LINKINFO_UNLINK_OBSOLETE_FILE;
        cmd.ExecuteNonQuery();


        cmd.CommandText = SQL_FILEINFO_DELETE_UNREFERENCED;
        cmd.ExecuteNonQuery();

        cmd.CommandText = SQL_STORAGE_DELETE_UNREFERENCED;
        cmd.ExecuteNonQuery();

      }
    }

    /// <summary>
    /// Returns the fileno that starts the group containing fileNr, or 0 when there is none; for
    /// example, starts 1, 4 and 9 with fileNr 6 give 4.
    /// </summary>
    public long FindGroupLead(long fileNr)
    {
      IDbCommand cmd = PrepareCommand(SQL_GROUPLEAD_SELECT, PrepareSqlI1);

      ((IDataParameter)cmd.Parameters[0]).Value = fileNr;

      return ToInt64(cmd.ExecuteScalar());
    }

    /// <summary>
    /// Lazily lists grouped entries from fileNr to the last one in fileno order. The command comes
    /// from the shared cache, so starting this listing again before the current one ends reuses the
    /// same command object.
    /// </summary>
    public IEnumerable<ViewFileRecord> ListDuplicatedFileRecords(long fileNr)
    {
      IDbCommand cmd = PrepareCommand(SQL_FILEINFO_SELECT_DUPLICATED, PrepareSqlI1);

      ((IDataParameter)cmd.Parameters[0]).Value = fileNr;

      using (var reader = cmd.ExecuteReader())
      {
        while (reader.Read())
        {
          DataStorage stor = ResolveStorage(reader.GetInt64(1));
          
          string extension = Utils.GetExtension(reader.GetString(3));
          string s1;
          var content = Utils.GetFileContentTypeByExtension(extension);
          s1 = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), reader.GetString(3));
          yield return new ViewFileRecord
          (
            stor,
            reader.GetInt64(0),
            s1,
            reader.GetDateTime(4).ToUniversalTime(),
            reader.GetInt64(5),
            content,
            GetInt64(reader, 6),
            GetString(reader, 7),
            GetInt32(reader, 8),
            GetInt32(reader, 9),
            GetInt32(reader, 10),
            GetInt64(reader, 11),
            GetInt64(reader, 12),
            GetInt64(reader, 13)
          );
        }
      }
    }

    /// <summary>
    /// Lazily lists every entry, ungrouped first, then by group and uid, with hash and resolution
    /// when its file row still matches.
    /// </summary>
    public IEnumerable<ViewFileRecord> ListAllFileRecords()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_FILEINFO_SELECT_ALL;

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            DataStorage stor = ResolveStorage(reader.GetInt64(1));

            string extension = Utils.GetExtension(reader.GetString(3));
            string s1;
            var content = Utils.GetFileContentTypeByExtension(extension);
            s1 = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), reader.GetString(3));
            yield return new ViewFileRecord
            (
              stor,
              reader.GetInt64(0),
              s1,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetString(reader, 7),
              GetInt32(reader, 8),
              GetInt32(reader, 9),
              GetInt32(reader, 10),
              GetInt64(reader, 11),
              GetInt64(reader, 12),
              GetInt64(reader, 13)
            );
          }
        }
      }
    }

    /// <summary>
    /// Lazily lists entries that have no full hash or are alone in their (length, full hash)
    /// bucket.
    /// </summary>
    public IEnumerable<ViewFileRecord> ListUniqueFileRecords()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_FILEINFO_SELECT_UNIQUE;

        using (var reader = cmd.ExecuteReader())
        {
          while (reader.Read())
          {
            DataStorage stor = ResolveStorage(reader.GetInt64(1));

            string extension = Utils.GetExtension(reader.GetString(3));
            string s1;
            var content = Utils.GetFileContentTypeByExtension(extension);
            s1 = Path.Combine(stor.RootPath + ResolveFilePath(GetInt64(reader, 2)), reader.GetString(3));
            yield return new ViewFileRecord
            (
              stor,
              reader.GetInt64(0),
              s1,
              reader.GetDateTime(4).ToUniversalTime(),
              reader.GetInt64(5),
              content,
              GetInt64(reader, 6),
              GetString(reader, 7),
              GetInt32(reader, 8),
              GetInt32(reader, 9),
              GetInt32(reader, 10),
              GetInt64(reader, 11),
              GetInt64(reader, 12),
              GetInt64(reader, 13)
            );
          }
        }
      }
    }

    /// <summary>
    /// Returns true when any action was cleared.
    /// </summary>
    public bool ResetFileActions()
    {
      using (IDbCommand cmd = _connection.CreateCommand())
      {
        cmd.CommandText = SQL_LINKINFO_RESET_ACTION;
        return 0 < cmd.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Sets one entry's action, storing 0 as null; the result says whether the entry exists.
    /// </summary>
    public bool UpdateFileAction(long linkUID, long action)
    {
      IDbCommand cmd = PrepareCommand(SQL_LINKINFO_SET_ACTION, PrepareSqlI2);
      ((IDataParameter)cmd.Parameters[0]).Value = linkUID;
      ((IDataParameter)cmd.Parameters[1]).Value = action;
      return 0 < cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Repoints an entry to file row rawFileID and returns it with that row's mtime and length and
    /// an action of 0. Returns rec unchanged when the entry uid is unknown.
    /// </summary>
    public ViewFileRecord UpdateFileUID(ViewFileRecord rec, long rawFileID)
    {
      IDbCommand cmd = PrepareCommand(SQL_LINKINFO_SET_FILE_UID, PrepareSqlI2);

      ((IDataParameter)cmd.Parameters[0]).Value = rec.UID;
      ((IDataParameter)cmd.Parameters[1]).Value = rawFileID;

      using (var reader = cmd.ExecuteReader())
      {
        if (reader.Read())
        {
          return new ViewFileRecord(rec.Storage, rec.UID, rec.Path, reader.GetDateTime(0).ToUniversalTime(), reader.GetInt64(1), rec.ContentType, rawFileID, rec.HashFull, rec.ResX, rec.ResY, rec.ResZ, rec.GroupNo, rec.FileNo, 0L);
        }
      }
      return rec;
    }

  }
}
