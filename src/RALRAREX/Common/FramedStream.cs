/*
 * Exposes a bounded window of another stream as a stream of its own. Positions inside the window
 * run from zero, and the start offset is added whenever the base stream is moved. Reads are cut
 * short at the window's maximum length, and writes that would pass it are refused. The base stream
 * is closed or disposed with this one only when the constructor flag asks for it.
 */
using System;
using System.Linq;
using System.IO;

namespace RALRAREX.Common
{
    public class FramedStream : Stream
    {
        private Stream  _stream;
        private bool    _closeBaseStream;
        private long    _currentPos;
        private long    _startOffset;
        private long    _maxLength;

        public FramedStream(Stream baseStream, bool closeBaseStream, long startOffset, long maxLength)
        {
            _stream             = baseStream;
            _closeBaseStream    = closeBaseStream;
            _maxLength          = maxLength;

            _currentPos         = 0;
            // A negative startOffset skips nothing and leaves _startOffset at zero. Otherwise the
            // offset counts from the base stream's current position, not from its beginning.
            if (startOffset >= 0)
            {
                if (baseStream.CanSeek)
                {
                    // After this relative seek, Position records the window start as an absolute
                    // position in the base stream.
                    baseStream.Seek(startOffset, SeekOrigin.Current);
                    _startOffset    = baseStream.Position; 
                }
                else
                {
                    while (0 <= --startOffset && 0 <= baseStream.ReadByte()) _startOffset++;
                }
            }
        }

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override long Length
        {
            // The length is cut to what the base stream still holds past the start. For example, a
            // base length of 500, a start of 200 and a maxLength of 1000 give 300.
            get { return Math.Min(_maxLength, Math.Max(0, _stream.Length - _startOffset)); }
        }

        public override long Position
        {
            get 
            {
                return _currentPos;
            }
            set
            {
                _stream.Position = _startOffset + value;
                _currentPos      = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_currentPos < 0) throw new IOException("Invalid postion in stream");

            // Clamps the request to the bytes left in the window: maxLength 100, position 90 and
            // count 50 read at most 10.
            var len = (int)Math.Min(_maxLength - _currentPos, count);
            if (len > 0)
            {
                len = _stream.Read(buffer, offset, len);
                _currentPos += len;
            }
            return len;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
            case SeekOrigin.Begin:
                _stream.Seek(_startOffset + offset, SeekOrigin.Begin);
                _currentPos = offset;
                break;
            case SeekOrigin.Current:
                _stream.Seek(_startOffset + _currentPos + offset, SeekOrigin.Begin);
                _currentPos += offset;
                break;
            case SeekOrigin.End:
                // With a Length of 100 and a start of 200, Seek(-10, End) moves the base stream to
                // 290 and the window position to 90.
                var len = Length;
                _stream.Seek(_startOffset + len + offset, SeekOrigin.Begin);
                _currentPos = len + offset;
                break;
            }

            return _currentPos;
        }

        public override void SetLength(long value)
        {
            // only can make smaller
            if (_maxLength < value) throw new NotSupportedException();
            _maxLength = value;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_currentPos < 0) throw new IOException("Invalid postion in stream");
            // An oversized write is refused as a whole, and no part of it reaches the base stream.
            if (_maxLength - _currentPos < count) throw new IOException("framed stream outbreaked");

            _stream.Write(buffer, offset, count);
            _currentPos += count;
        }

        public override void Close()
        {
            // With the flag false, Close does nothing, so the base stream stays open.
            if (_closeBaseStream) base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (_closeBaseStream && disposing) _stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
