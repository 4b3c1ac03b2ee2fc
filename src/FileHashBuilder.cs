/*
 * Computes content fingerprints for the files a ScanStorage lists, so that duplicates can be
 * found, and with fuzzy lookup on, a 144-bit visual trace of each image file. Each file is opened
 * through the Win32 API and checked against its stored size, last write time and volume serial; it
 * is skipped if any of these changed. Digests are chained: the first-block digest seeds the
 * second-block digest, which seeds the full digest. CatalogFiles does every stage for a file in
 * one pass. CalculateHash runs each stage as a separate pass and reads the earlier digests back
 * from storage. Both methods write the same storage fields with the same chaining.
 */
using RALRAREX.Common;
using RALRAREX.WinAPI;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;

namespace RALRAREX.DeDuplicator
{
    /// <summary>
    /// Keeps only the storage and the two flags given to the constructor. Each public hashing call
    /// creates its own HashAlgorithm from _storage.HashFunction, and all file selection and
    /// persistence go through ScanStorage.
    /// </summary>
    public class FileHashBuilder
    {
        // Limit of size of first block: 16KiB
        private const Int64 BLOCK_HASH0_LENGTH = 16384L;

        // Limit of size of second block: 128KiB
        private const Int64 BLOCK_HASH1_LENGTH = 131072L;

        // Limit of max image size to build it's trace: 64MiB
        private const Int64 LIMIT_MAX_IMAGE_SIZE = 67108864L;

        // Size of hasher internal buffer
        private const Int32 READ_BUFFER_SIZE = 8192;

        // Margin for image trace builder when squeeze: 12x12=144 pixels
        private const Int32 IMAGE_SQUEEZED_SIZE = 12;

        // Margin for image trace builder when filter: 16-12=4 pixels
        private const Int32 IMAGE_SPLAIN_SIZE = 4;

        /// <summary>
        /// A 5x5 kernel with twenty weights of 1 around a centre of -20, so the weights sum to
        /// zero. A flat area filters to 0, and only local changes in brightness survive. It is
        /// symmetric, so flipping it during convolution has no effect.
        /// </summary>
        private static readonly Single[,] FILTER =
        {
            { 0, 1, 1, 1, 0 },
            { 1, 1, 1, 1, 1 },
            { 1, 1, -20, 1, 1 },
            { 1, 1, 1, 1, 1 },
            { 0, 1, 1, 1, 0 }
        };

        /// <summary>
        /// Supplies the files to process and the hash algorithm name, and receives every AddFile
        /// call.
        /// </summary>
        private readonly ScanStorage _storage;

        /// <summary>
        /// Passed unchanged to the catalog count and list queries; those queries decide its effect.
        /// </summary>
        private readonly Boolean _catalogAllFiles;

        /// <summary>
        /// When true, both public methods add the image-trace pass and pass the flag to
        /// RecountAmbiguousFiles.
        /// </summary>
        private readonly Boolean _supportFuzzyImageLookup;

        #region "Buffered hashing of a file stream"

        /// <summary>
        /// Resets the digest, optionally feeds a previous digest as a prefix, then streams the
        /// input to its end, so the result is one hash over startHash followed by every byte read.
        /// Calling Initialize first lets one HashAlgorithm instance be reused across files and
        /// stages.
        /// </summary>
        private static byte[] ComputeHash(HashAlgorithm digest, byte[] startHash, FramedStream inputStream)
        {
            digest.Initialize();
            if (startHash != null)
            {
                // This is the chaining step. With startHash set, two files share this hash only if
                // their earlier digests also matched, barring collisions.
                digest.TransformBlock(startHash, 0, startHash.Length, null, 0);
            }

            Byte[] buffer = new Byte[READ_BUFFER_SIZE];
            Int32 count;
            // Read returns 0 only at the end of the input, so a short read just feeds fewer bytes.
            // An empty frame yields the hash of startHash alone, or of nothing when startHash is
            // null.
            while (0 < (count = inputStream.Read(buffer, 0, READ_BUFFER_SIZE)))
            {
                digest.TransformBlock(buffer, 0, count, null, 0);
            }
            // An empty final block finishes the digest so that Hash can be read; the buffer is
            // passed only because the call needs an array.
            digest.TransformFinalBlock(buffer, 0, 0);

            return digest.Hash;
        }

        private static byte[] ComputeHash(HashAlgorithm digest, string hashValue, FramedStream inputStream)
        {
            // Stored digests come back as Base64 strings. A null value means no prefix, as in the
            // byte overload.
            return ComputeHash(digest, hashValue == null ? null : Convert.FromBase64String(hashValue), inputStream);
        }

        #endregion

        #region "Build image hash"

        /// <summary>
        /// Performs a full 2D convolution. Every source cell adds its weighted value to each output
        /// cell the kernel covers, so the output grows by the kernel size minus one in each
        /// dimension, and cells near the border see implicit zeros.
        /// </summary>
        private static Single[,] ApplyFilter(Single[,] source, Single[,] filter)
        {
            Int32 margin0 = filter.GetLength(0);
            Int32 margin1 = filter.GetLength(1);
            Int32 height = source.GetLength(0);
            Int32 width = source.GetLength(1);
            // For the 16x16 canvas and the 5x5 FILTER this gives 20x20.
            Single[,] result = new Single[height + margin0 - 1, width + margin1 - 1];
            for (Int32 i0 = margin0; 0 <= --i0; )
            {
                for (Int32 i1 = margin1; 0 <= --i1; )
                {
                    // Reading the kernel in reverse makes this a true convolution rather than a
                    // correlation; this matters only for asymmetric kernels.
                    Single m = filter[margin0 - i0 - 1, margin1 - i1 - 1];
                    for (Int32 j0 = height; 0 <= --j0; )
                    {
                        for (Int32 j1 = width; 0 <= --j1; )
                        {
                            result[j0 + i0, j1 + i1] += m * source[j0, j1];
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rotates a square array in place by a quarter, half or three-quarter turn, or leaves it
        /// as is, so that the edge band with the most strongly marked cells ends up at the top. A
        /// cell counts as quiet when it lies within disp of avg, and the band with the fewest quiet
        /// cells wins.
        /// </summary>
        private static void NormalizeRotation(Single[,] source, Double avg, Double disp)
        {
            Single winCountR0 = 0;
            Single winCountR1 = 0;
            Single winCountR2 = 0;
            Single winCountR3 = 0;
            Int32 height = source.GetLength(0);
            Int32 width = source.GetLength(1);
            // Each band is the rows or columns 2 to 4 from an edge; for the 20x20 filtered array
            // that means rows 2–4 and 15–17, and the same columns.
            for (int margin = 2; margin < 5; margin++)
            {
                for (int j1 = width; 0 <= --j1; )
                {
                    // R0 counts quiet cells in the top band, R1 the right, R2 the bottom and R3
                    // the left. Each count lies between 0 and three times the side, which is 0 to
                    // 60 for a 20x20 array.
                    winCountR0 += Math.Abs(source[margin, j1] - avg) > disp ? 0 : 1;
                    winCountR2 += Math.Abs(source[height - 1 - margin, j1] - avg) > disp ? 0 : 1;
                }
                for (int j0 = height; 0 <= --j0; )
                {
                    winCountR1 += Math.Abs(source[j0, width - 1 - margin] - avg) > disp ? 0 : 1;
                    winCountR3 += Math.Abs(source[j0, margin] - avg) > disp ? 0 : 1;
                }
            }
            Single min = winCountR0;
            Int32 type = 0;
            Int32 i = 0;
            Int32 j = 0;
            Int32 di = 1;
            Int32 dj = 0;
            // The comparisons are strict, so on a tie the earlier orientation wins. The default
            // top edge means no rotation; i, j, di and dj set the mapping used below.
            if (winCountR1 < min)
            {
                min = winCountR1;
                type = 1;
                i = 0;
                j = height - 1;
                di = 0;
                dj = 1;
            }
            if (winCountR2 < min)
            {
                min = winCountR2;
                type = 2;
                i = width - 1;
                j = height - 1;
                di = -1;
                dj = 0;
            }
            if (winCountR3 < min)
            {
                min = winCountR2;
                type = 3;
                i = width - 1;
                j = 0;
                di = 0;
                dj = -1;
            }

            // Rotate the image's pixels for best markable part in the left-top corner
            if (type != 0)
            {
                // Reading from a copy is required, because in-place writes would overwrite pixels
                // that have not yet been moved.
                Single[,] temp = (Single[,])source.Clone();
                for (int j1 = width; 0 <= --j1; )
                {
                    for (int j0 = height; 0 <= --j0; )
                    {
                        // A cell moves to (j - dj*j1 + di*j0, i + di*j1 + dj*j0). For type 1 on a
                        // 20x20 array, i=0, j=19, di=0 and dj=1, so (j0, j1) goes to (19 - j1,
                        // j0), and the right column becomes row 0. The formula mixes height and
                        // width indices, so it expects a square array.
                        int to1 = i + di * j1 + dj * j0;
                        int to0 = j - dj * j1 + di * j0;
                        source[to0, to1] = temp[j0, j1];
                    }
                }
            }
        }

        /// <summary>
        /// Decodes an image, reports its width, height and bits per pixel through the out
        /// parameters, and returns an 18-byte trace. The image is stretched to 16x16, reduced to
        /// brightness, edge-filtered and rotation-normalised. Each of the 144 central cells then
        /// becomes a bit that tells whether it deviates from the mean by more than the threshold.
        /// Returns null for images under 12 pixels in either dimension; decoding errors propagate
        /// to the caller.
        /// </summary>
        private static byte[] BuildImageTrace(Stream stream, out Int32 resX, out Int32 resY, out Int32 resZ)
        {
            // The fixed 24-bit format makes the bytes read after LockBits always three per pixel.
            using (Bitmap canvas = new Bitmap(IMAGE_SQUEEZED_SIZE + IMAGE_SPLAIN_SIZE, IMAGE_SQUEEZED_SIZE + IMAGE_SPLAIN_SIZE, PixelFormat.Format24bppRgb))
            {
                using (Image image = Image.FromStream(stream))
                {
                    resX = image.Width;
                    resY = image.Height;
                    // These are set before the size check, so callers learn the dimensions even
                    // when null is returned.
                    resZ = Image.GetPixelFormatSize(image.PixelFormat);

                    if (image.Width < IMAGE_SQUEEZED_SIZE || image.Height < IMAGE_SQUEEZED_SIZE)
                    {
                        return null;
                    }

                    using (Graphics g = Graphics.FromImage(canvas))
                    {
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        // Stretches the image to the full square regardless of aspect ratio. The
                        // decoded image is disposed right after this; only the canvas is used from
                        // here on.
                        g.DrawImage(image, 0, 0, canvas.Width, canvas.Height);
                    }
                }

                // Indexed as [row, column], matching the canvas height and width.
                Single[,] source = new Single[canvas.Height, canvas.Width];
                // Lock the bitmap's bits
                BitmapData bmpData = canvas.LockBits(new Rectangle(0, 0, canvas.Width, canvas.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    // Stride is the byte length of one row including any padding, so this copies
                    // the whole locked buffer.
                    Int32 bytes = bmpData.Stride * bmpData.Height;

                    // Declare an array to hold the bytes of the bitmap
                    Byte[] rgbValues = new Byte[bytes];

                    // Copy the RGB values to the array
                    Marshal.Copy(bmpData.Scan0, rgbValues, 0, bytes);

                    // Convert the pixels to 1 value
                    for (Int32 y = 0; y < bmpData.Height; y++)
                    {
                        // Each row starts at its stride offset, which skips padding bytes at the
                        // end of the previous row.
                        Int32 ix = bmpData.Stride * y;
                        for (Int32 x = 0; x < bmpData.Width; x++)
                        {
                            // The three channel bytes are summed without weights, giving 0 to 765,
                            // which fits a UInt16; for a plain sum the channel order does not
                            // matter.
                            UInt16 color = 0;
                            color += rgbValues[ix++];
                            color += rgbValues[ix++];
                            color += rgbValues[ix++];
                            source[y, x] = color;
                        }
                    }
                }
                finally
                {
                    // Unlock the bits.
                    canvas.UnlockBits(bmpData);
                }

                // The result is 20x20. From here on, only rows and columns 4 to 15 feed the
                // statistics and the bits.
                source = ApplyFilter(source, FILTER);

                // These accumulate the sum and the sum of squares over the 144 window cells. After
                // division they hold the mean and the mean square, whose difference is the
                // variance.
                Double avg = 0, disp = 0;
                // counting average and dispersion of color
                for (Int32 margin = IMAGE_SQUEEZED_SIZE; 0 <= --margin; )
                {
                    for (Int32 j1 = IMAGE_SQUEEZED_SIZE; 0 <= --j1; )
                    {
                        Single color = source[margin + IMAGE_SPLAIN_SIZE, j1 + IMAGE_SPLAIN_SIZE];
                        avg += color;
                        disp += color * color;
                    }
                }
                avg /= IMAGE_SQUEEZED_SIZE * IMAGE_SQUEEZED_SIZE;
                disp /= IMAGE_SQUEEZED_SIZE * IMAGE_SQUEEZED_SIZE;
                // winDisp is a size of dispersion area which equal to 70% of standard deviation
                // in 2D random distribution normal (Gauss') the maximum PDF is 0.1591 (1/(2*Pi)) for the area of ones standard deviation 
                disp = 0.7 * Math.Sqrt(disp - avg * avg);

                // The statistics are taken before rotating. They stay valid because a quarter or
                // half turn of the 20x20 array maps indices 4..15 onto 4..15 (19 - 15 = 4), so the
                // window keeps the same cells.
                NormalizeRotation(source, avg, disp);

                // (144 + 7) / 8 = 18 bytes. Since 144 is a multiple of 8, the last byte is stored
                // inside the loop and no partial byte remains.
                Byte[] result = new Byte[(IMAGE_SQUEEZED_SIZE * IMAGE_SQUEEZED_SIZE + 7) / 8];
                Int32 resultIdx = 0;
                Byte accum = 0;
                Byte mask = 0;
                // Cells are visited from the bottom-right of the window to the top-left, and each
                // bit is shifted in at the low end, so the first cell visited ends up in the top
                // bit of byte 0.
                for (Int32 margin = IMAGE_SQUEEZED_SIZE; 0 <= --margin; )
                {
                    for (Int32 j1 = IMAGE_SQUEEZED_SIZE; 0 <= --j1; )
                    {
                        accum <<= 1;
                        // A bit is 1 when the filtered value lies farther than the threshold from
                        // the mean, on either side.
                        if (Math.Abs(source[margin + IMAGE_SPLAIN_SIZE, j1 + IMAGE_SPLAIN_SIZE] - avg) > disp)
                        {
                            accum |= 1;
                        }
                        // Counts the bits in the current byte. It wraps to 0 on every eighth bit,
                        // which is when accum is stored and cleared.
                        mask = (Byte)((mask + 1) % 8);
                        if (mask == 0)
                        {
                            result[resultIdx++] = accum;
                            accum = 0;
                        }
                    }
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Only stores its arguments; no file work happens until a public method runs.
        /// </summary>
        public FileHashBuilder(ScanStorage storage, bool catalogAllFiles, bool supportFuzzyImageLookup)
        {
            _storage = storage;
            _catalogAllFiles = catalogAllFiles;
            _supportFuzzyImageLookup = supportFuzzyImageLookup;
        }

        /// <summary>
        /// Brings each file listed for cataloguing to a full set of digests, opening it once and
        /// computing the block 0, block 1 and full hashes it lacks, each seeded with the previous
        /// one and stored as soon as it is done. With fuzzy lookup on, image traces follow.
        /// Cancellation is checked before each file and stage and returns at once.
        /// </summary>
        public void CatalogFiles(CancellationToken ct, IProgressMonitor monitor)
        {
            monitor?.Report("Catalog files ...", Single.NaN);
            if (ct.IsCancellationRequested)
            {
                return;
            }

            // This instance is replaced for each file below; the last one is disposed after the
            // loop.
            HashAlgorithm digest = HashAlgorithm.Create(_storage.HashFunction);
            Int64 totalCount = 0L;
            Int64 totalSize = 0L;
            if (monitor != null)
            {
                // The totals serve only the progress fraction, so without a monitor they are not
                // queried and stay at 0.
                _storage.CountFiles4Catalog(_catalogAllFiles, out totalCount, out totalSize);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }

            Int64 summedCount = 0L;
            Int64 summedSize = 0L;
            foreach (ScanStorage.ScanFileRecord file in _storage.ListFile4Catalog(_catalogAllFiles))
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (monitor != null && monitor.IsUpdateRequested())
                {
                    // summedCount is reported before it is incremented, so it shows files already
                    // handled; the fraction is the bytes of listed files so far over the total.
                    monitor.Report($"Catalog files ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                }
                ++summedCount;
                summedSize += file.Length;

                // 0x08000000 (FILE_FLAG_SEQUENTIAL_SCAN) |
                // 0x00000080 (FILE_ATTRIBUTE_NORMAL)
                IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                // A negative handle value, such as INVALID_HANDLE_VALUE (-1), means CreateFile
                // failed.
                if (handle.ToInt64() < 0L)
                {
                    // Ignore problem and continue
                    continue;
                }

                try
                {
                    WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                    // The file must still match its record: the size is built from its two 32-bit
                    // halves, the last write time is compared as a FILETIME with
                    // DateTime.ToFileTime, and the volume serial is compared in the storage's
                    // string format. The low time half is cast unchecked to UInt32 so it is not
                    // sign-extended when its top bit is set.
                    if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                        (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                        ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                        !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                    {
                        // Ignore changed in FS file and continue
                        continue;
                    }
                    // The two halves form the 64-bit file identifier that Windows reports for the
                    // volume, which is handed to PinFileInfo.
                    Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                    // The checks below use the returned record, which may be a different object
                    // than file.
                    ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                    // A continue here still runs the finally block, so the handle is closed.
                    if (pinnedFile.HashValue0 != null && pinnedFile.HashValue1 != null && pinnedFile.HashValueF != null)
                    {
                        // Skip already calculated files
                        continue;
                    }

                    // ownsHandle is false, so disposing the FileStream leaves the handle open, and
                    // the finally block closes it exactly once.
                    using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                    {
                        Byte[] startHash = null;
                        // ComputeHash also calls Initialize, so no digest state carries over
                        // between files.
                        digest.Dispose();
                        digest = HashAlgorithm.Create(_storage.HashFunction);
                        Int64 segmentLength = 0L;

                        // Calculate hash for block 0
                        if (pinnedFile.HashValue0 == null || pinnedFile.HashValue1 == null || pinnedFile.HashValueF == null)
                        {
                            // A 20000-byte file is within 32768, so segmentLength is 20000 and
                            // both later stages are skipped, since segmentLength is not less than
                            // the length. A 1 MiB file hashes 16384 bytes here.
                            segmentLength = pinnedFile.Length <= 32768L ? pinnedFile.Length : BLOCK_HASH0_LENGTH;
                            using (FramedStream inputStream = new FramedStream(stream, false, 0L, segmentLength))
                            {
                                startHash = ComputeHash(digest, startHash, inputStream);
                            }
                            _storage.AddFileHash0(pinnedFile, startHash, segmentLength);
                        }

                        // segmentLength still holds block 0's length here, so this runs only when
                        // block 0 stopped short of the end.
                        if (segmentLength < pinnedFile.Length &&
                            (pinnedFile.HashValue1 == null || pinnedFile.HashValueF == null))
                        {
                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }

                            // Calculate hash for block 1
                            segmentLength = pinnedFile.Length <= 262144L ? pinnedFile.Length : BLOCK_HASH1_LENGTH;
                            // The rewind is needed because reading block 0 advanced the shared
                            // stream.
                            stream.Position = 0L;   // the frame starts from the current position
                            // The frame bounds are BLOCK_HASH0_LENGTH and segmentLength, and the
                            // digest is seeded with block 0's hash. A 100000-byte file gets
                            // segmentLength 100000, which skips the full stage; a 1 MiB file gets
                            // 131072.
                            using (FramedStream inputStream = new FramedStream(stream, false, BLOCK_HASH0_LENGTH, segmentLength))
                            {
                                startHash = ComputeHash(digest, startHash, inputStream);
                            }
                            _storage.AddFileHash1(pinnedFile, startHash, segmentLength);
                        }

                        // Reached only by files over 262144 bytes, where segmentLength is 131072
                        // and lies below the length.
                        if (segmentLength < pinnedFile.Length && pinnedFile.HashValueF == null)
                        {
                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }

                            // Calculate full hash 
                            stream.Position = 0L;
                            // The frame bounds are BLOCK_HASH1_LENGTH and the file length, and the
                            // digest is seeded with the block 1 hash, which already includes block
                            // 0.
                            using (FramedStream inputStream = new FramedStream(stream, false, BLOCK_HASH1_LENGTH, pinnedFile.Length))
                            {
                                startHash = ComputeHash(digest, startHash, inputStream);
                            }
                            _storage.AddFileHashF(pinnedFile, startHash);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The file is skipped with a warning, and any digests already stored for its
                    // earlier stages remain.
                    monitor?.Warn(e.Message);
                    // Ignore problem and continue
                    continue;
                }
                finally
                {
                    // Runs on every path out of the try, including each continue and the return on
                    // cancellation.
                    WindowsAPI.CloseHandle(handle);
                }
            }

            if (monitor != null)
            {
                // The recount and the completion report happen only when a monitor is given.
                _storage.RecountAmbiguousFiles(_supportFuzzyImageLookup);
                monitor.Report("Catalog files completed.", Single.NaN);
            }
            digest.Dispose();

            if (_supportFuzzyImageLookup)
            {
                // "Propagate" trace of image files (if fuzzy images search)
                _storage.UpdateImageWithSameFullHash();
                if (monitor != null)
                {
                    _storage.CountImageFiles4Catalog(_catalogAllFiles, LIMIT_MAX_IMAGE_SIZE, out totalCount, out totalSize);
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                }

                summedCount = 0L;
                summedSize = 0L;
                // Follows the same open-and-validate pattern as above, over image files capped at
                // LIMIT_MAX_IMAGE_SIZE.
                foreach (ScanStorage.ScanFileRecord file in _storage.ListImageFiles4Catalog(_catalogAllFiles, LIMIT_MAX_IMAGE_SIZE))
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    if (monitor != null && monitor.IsUpdateRequested())
                    {
                        monitor.Report($"Calculate images' trace ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                    }
                    ++summedCount;
                    summedSize += file.Length;

                    IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                    if (handle.ToInt64() < 0L)
                    {
                        continue;
                    }

                    try
                    {
                        WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                        if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                            (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                            ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                            !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                        {
                            // Ignore changed in FS file and continue
                            continue;
                        }
                        Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                        ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                        // A trace is reused only when PinFileInfo returns a different record that
                        // already has one; when it returns file itself, the trace is computed.
                        if (!Object.ReferenceEquals(pinnedFile, file) && pinnedFile.HashValueI != null)
                        {
                            // Skip already calculated file
                            continue;
                        }

                        Byte[] traceArray = null;
                        Int32 x = 0, y = 0, z = 0;
                        using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                        {
                            using (FramedStream inputStream = new FramedStream(stream, false, 0L, pinnedFile.Length))
                            {
                                try
                                {
                                    // The handle was just opened, so the framed stream starts
                                    // reading at position 0.
                                    traceArray = BuildImageTrace(inputStream, out x, out y, out z);
                                }
                                catch (Exception e)
                                {
                                    // Errors whose Source is System.Drawing are swallowed
                                    // silently, and others are warned; in both cases traceArray
                                    // stays null.
                                    if (e.Source != "System.Drawing" && monitor != null)
                                    {
                                        monitor.Warn(e.Message);
                                    }
                                }
                            }
                        }
                        // Also called with a null trace, for images that are too small or
                        // unreadable, so the file is still recorded along with any dimensions
                        // obtained.
                        _storage.AddFileImageHash(pinnedFile, traceArray, x, y, z);
                    }
                    catch (Exception e)
                    {
                        monitor?.Warn(e.Message);
                        // Ignore problem and continue
                        continue;
                    }
                    finally
                    {
                        WindowsAPI.CloseHandle(handle);
                    }
                }

                if (monitor != null)
                {
                    _storage.RecountAmbiguousFiles(_supportFuzzyImageLookup);
                    monitor.Report("Calculate images' trace completed.", Single.NaN);
                }
            }
        }

        /// <summary>
        /// Does the same digest work as CatalogFiles stage by stage. It runs one pass for
        /// first-block hashes, one for second-block hashes and one for full hashes, each over the
        /// files the storage selects for that stage, followed by the optional image pass. Each
        /// later pass seeds its digest from the earlier stage's value read back as a Base64 string,
        /// so it relies on the earlier passes having stored theirs.
        /// </summary>
        public void CalculateHash(CancellationToken ct, IProgressMonitor monitor)
        {
            monitor?.Report("Calculate files' hashes ...", Single.NaN);
            if (ct.IsCancellationRequested)
            {
                return;
            }

            // A single instance serves all three passes, because ComputeHash reinitialises it on
            // every call.
            HashAlgorithm digest = HashAlgorithm.Create(_storage.HashFunction);
            Int64 totalCount = 0L;
            Int64 totalSize = 0L;
            if (monitor != null)
            {
                // Receives the same block length and 32768-byte whole-file threshold that
                // segmentLength uses below.
                _storage.CountFiles4ShortHash(BLOCK_HASH0_LENGTH, 32768L, out totalCount, out totalSize);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }

            Int64 summedCount = 0L;
            Int64 summedSize = 0L;
            foreach (ScanStorage.ScanFileRecord file in _storage.ListFile4ShortHash())
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (monitor != null && monitor.IsUpdateRequested())
                {
                    monitor.Report($"Calculate first partial files' hash ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                }
                // Progress here adds the bytes actually hashed, for example 16384 for a 1 MiB
                // file, rather than the file size.
                Int64 segmentLength = file.Length <= 32768L ? file.Length : BLOCK_HASH0_LENGTH;
                ++summedCount;
                summedSize += segmentLength;

                // 0x08000000 (FILE_FLAG_SEQUENTIAL_SCAN) |
                // 0x00000080 (FILE_ATTRIBUTE_NORMAL)
                IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                if (handle.ToInt64() < 0L)
                {
                    // Ignore problem and continue
                    continue;
                }

                try
                {
                    WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                    if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                        (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                        ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                        !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                    {
                        // Ignore changed in FS file and continue
                        continue;
                    }
                    Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                    ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                    // Only a distinct pinned record carrying a block-0 digest lets the file be
                    // skipped; if PinFileInfo returns file itself, its hash is computed.
                    if (!Object.ReferenceEquals(pinnedFile, file) && pinnedFile.HashValue0 != null)
                    {
                        // Skip already calculated files
                        continue;
                    }

                    Byte[] startHash = null;
                    using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                    {
                        using (FramedStream inputStream = new FramedStream(stream, false, 0L, segmentLength))
                        {
                            startHash = ComputeHash(digest, startHash, inputStream);
                        }
                    }
                    _storage.AddFileHash0(pinnedFile, startHash, segmentLength);
                }
                catch (Exception e)
                {
                    monitor?.Warn(e.Message);
                    // Ignore problem and continue
                    continue;
                }
                finally
                {
                    WindowsAPI.CloseHandle(handle);
                }
            }

            if (monitor != null)
            {
                // Uses the same parameters as the catalog's second stage: a 131072-byte block and
                // a 262144-byte whole-file threshold.
                _storage.CountFiles4MiddleHash(BLOCK_HASH1_LENGTH, 262144L, out totalCount, out totalSize);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }

            summedCount = 0L;
            summedSize = 0L;
            foreach (ScanStorage.ScanFileRecord file in _storage.ListFiles4MiddleHash())
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (monitor != null && monitor.IsUpdateRequested())
                {
                    monitor.Report($"Calculate second partial files' hash ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                }
                // A 100000-byte file gets segmentLength 100000, so this stage reaches its end; a 1
                // MiB file stops at 131072.
                Int64 segmentLength = file.Length <= 262144L ? file.Length : BLOCK_HASH1_LENGTH;
                ++summedCount;
                summedSize += segmentLength;

                IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                if (handle.ToInt64() < 0L)
                {
                    continue;
                }

                try
                {
                    WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                    if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                        (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                        ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                        !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                    {
                        // Ignore changed in FS file and continue
                        continue;
                    }
                    Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                    ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                    if (!Object.ReferenceEquals(pinnedFile, file) && pinnedFile.HashValue1 != null)
                    {
                        // Skip already calculated files
                        continue;
                    }

                    Byte[] startHash;
                    using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                    {
                        using (FramedStream inputStream = new FramedStream(stream, false, BLOCK_HASH0_LENGTH, segmentLength))
                        {
                            // Seeding with the listed record's stored block-0 digest reproduces
                            // the chaining that CatalogFiles does in memory.
                            startHash = ComputeHash(digest, file.HashValue0, inputStream);
                        }
                    }
                    _storage.AddFileHash1(pinnedFile, startHash, segmentLength);
                }
                catch (Exception e)
                {
                    monitor?.Warn(e.Message);
                    // Ignore problem and continue
                    continue;
                }
                finally
                {
                    WindowsAPI.CloseHandle(handle);
                }
            }

            if (monitor != null)
            {
                _storage.CountFiles4FullHash(out totalCount, out totalSize);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }

            summedCount = 0L;
            summedSize = 0L;
            foreach (ScanStorage.ScanFileRecord file in _storage.ListFiles4FullHash())
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                if (monitor != null && monitor.IsUpdateRequested())
                {
                    monitor.Report($"Calculate full files' hash ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                }
                ++summedCount;
                summedSize += file.Length;

                IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                if (handle.ToInt64() < 0L)
                {
                    continue;
                }

                try
                {
                    WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                    if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                        (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                        ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                        !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                    {
                        // Ignore changed in FS file and continue
                        continue;
                    }
                    Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                    ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                    if (!Object.ReferenceEquals(pinnedFile, file) && pinnedFile.HashValueF != null)
                    {
                        // Skip already calculated file
                        continue;
                    }

                    Byte[] startHash = null;
                    using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                    {
                        // Starts at BLOCK_HASH1_LENGTH, which is where the second stage ends for
                        // files large enough to need a full hash.
                        using (FramedStream inputStream = new FramedStream(stream, false, BLOCK_HASH1_LENGTH, file.Length))
                        {
                            // Seeded with the stored block-1 digest, which itself includes block
                            // 0, so through the chain the full digest covers the whole file.
                            startHash = ComputeHash(digest, file.HashValue1, inputStream);
                        }
                    }
                    _storage.AddFileHashF(pinnedFile, startHash);
                }
                catch (Exception e)
                {
                    monitor?.Warn(e.Message);
                    // Ignore problem and continue
                    continue;
                }
                finally
                {
                    WindowsAPI.CloseHandle(handle);
                }
            }

            if (monitor != null)
            {
                // As in CatalogFiles, the recount and the completion report happen only when a
                // monitor is given.
                _storage.RecountAmbiguousFiles(_supportFuzzyImageLookup);
                monitor.Report("Calculation of files' hash completed.", Single.NaN);
            }
            // Released before the image pass, which needs no digest.
            digest.Dispose();

            // The image pass matches the one in CatalogFiles, except that its count and list
            // queries here take only the size cap.
            if (_supportFuzzyImageLookup)
            {
                // "Propagate" trace of image files (if fuzzy images search)
                _storage.UpdateImageWithSameFullHash();
                if (monitor != null)
                {
                    _storage.CountFiles4ImageHash(LIMIT_MAX_IMAGE_SIZE, out totalCount, out totalSize);
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                }

                summedCount = 0L;
                summedSize = 0L;
                foreach (ScanStorage.ScanFileRecord file in _storage.ListFiles4ImageHash(LIMIT_MAX_IMAGE_SIZE))
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    if (monitor != null && monitor.IsUpdateRequested())
                    {
                        monitor.Report($"Calculate images' trace ({summedCount} of {totalCount})", (Single)summedSize / Convert.ToSingle(totalSize));
                    }
                    ++summedCount;
                    summedSize += file.Length;

                    IntPtr handle = WindowsAPI.CreateFile(file.Path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero, FileMode.Open, 0x08000080U, IntPtr.Zero);
                    if (handle.ToInt64() < 0L)
                    {
                        continue;
                    }

                    try
                    {
                        WindowsAPI.BY_HANDLE_FILE_INFORMATION fileInfo;
                        if (!WindowsAPI.GetFileInformationByHandle(handle, out fileInfo) ||
                            (Int64)((UInt64)fileInfo.FileSizeHigh << 32 | fileInfo.FileSizeLow) != file.Length ||
                            ((((Int64)fileInfo.LastWriteTime.dwHighDateTime) << 32 | unchecked((UInt32)fileInfo.LastWriteTime.dwLowDateTime)) != file.MTime.ToFileTime() ||
                            !String.Equals(file.Storage.SerialNumber, ScanStorage.FormatVolumeSerialNumber(fileInfo.VolumeSerialNumber))))
                        {
                            // Ignore changed in FS file and continue
                            continue;
                        }
                        Int64 fileIndex = ((Int64)fileInfo.FileIndexHigh << 32) | fileInfo.FileIndexLow;

                        ScanStorage.ScanFileRecord pinnedFile = _storage.PinFileInfo(file, fileIndex);
                        // As above, a different pinned record that already has a trace spares
                        // decoding this file again.
                        if (!Object.ReferenceEquals(pinnedFile, file) && pinnedFile.HashValueI != null)
                        {
                            // Skip already calculated file
                            continue;
                        }

                        Byte[] traceArray = null;
                        Int32 x = 0, y = 0, z = 0;
                        using (FileStream stream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                        {
                            using (FramedStream inputStream = new FramedStream(stream, false, 0L, pinnedFile.Length))
                            {
                                try
                                {
                                    traceArray = BuildImageTrace(inputStream, out x, out y, out z);
                                }
                                catch (Exception e)
                                {
                                    if (e.Source != "System.Drawing" && monitor != null)
                                    {
                                        monitor.Warn(e.Message);
                                    }
                                }
                            }
                        }
                        _storage.AddFileImageHash(pinnedFile, traceArray, x, y, z);
                    }
                    catch (Exception e)
                    {
                        monitor?.Warn(e.Message);
                        // Ignore problem and continue
                        continue;
                    }
                    finally
                    {
                        WindowsAPI.CloseHandle(handle);
                    }
                }

                if (monitor != null)
                {
                    _storage.RecountAmbiguousFiles(_supportFuzzyImageLookup);
                    monitor.Report("Calculate images' trace completed.", Single.NaN);
                }
            }
        }
    }
}
