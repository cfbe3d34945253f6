using System;
using System.IO;

namespace HttpPages.Templates.Coco
{
    public class Buffer
    {
        /// <summary>
        /// 65536 is one above the largest char, so it never equals a value read from the input.
        /// </summary>
        public const int EOF = Char.MaxValue + 1;

        private byte[] _buf;     // input buffer
        private int _bufStart;   // position of first byte in buffer relative to input stream
        private int _bufLen;     // length of buffer
        private int _fileLen;    // length of input stream (may change if the stream is no file)
        private int _bufPos;     // current position in buffer
        private Stream _stream;  // input stream (seekable)
        private bool _isUserStream;  // was the stream opened by the user?

        public Buffer(Stream s, bool isUserStream)
        {
            _stream = s; _isUserStream = isUserStream;

            if (_stream.CanSeek)
            {
                // Cast to int, so a stream's length is limited to int range.
                _fileLen = (int)_stream.Length;
                // The window holds at most 64 KB. A 100 KB file gets 65536 bytes; a 40 KB file is
                // held entirely (40960).
                _bufLen = Math.Min(_fileLen, EOF);
                // Forces the first Pos assignment to miss the window and load from the stream.
                _bufStart = Int32.MaxValue; // nothing in the buffer so far
            }
            else
            {
                _fileLen = _bufLen = _bufStart = 0;
            }

            // Non-seekable input starts with 1 KB and grows by doubling in ReadNextStreamChunk.
            _buf = new byte[(_bufLen > 0) ? _bufLen : 1024]; // 1KB
            if (_fileLen > 0) Pos = 0; // setup buffer to position 0 (start)
            else _bufPos = 0; // index 0 is already after the file, thus Pos = 0 is invalid
            // Must follow the load at Pos = 0. Once the whole file is buffered the stream is no
            // longer needed. A caller's stream stays open.
            if (_bufLen == _fileLen && _stream.CanSeek) Close();
        }
        /// <summary>
        /// Takes over the stream. Clearing it on the source keeps the source from closing or
        /// reading it.
        /// </summary>
        protected Buffer(Buffer b)
        {
            _buf = b._buf;
            _bufStart = b._bufStart;
            _bufLen = b._bufLen;
            _fileLen = b._fileLen;
            _bufPos = b._bufPos;
            _stream = b._stream;
            b._stream = null;
            _isUserStream = b._isUserStream;
        }

        protected void Close()
        {
            if (!_isUserStream && _stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }


        public virtual int Read()
        {
            if (_bufPos < _bufLen) return _buf[_bufPos++];
            else if (Pos < _fileLen)
            {
                // Reloads the window so it starts at the current position.
                Pos = Pos; // shift buffer start to Pos
                return _buf[_bufPos++];
            }
            else if (_stream != null && !_stream.CanSeek && ReadNextStreamChunk() > 0)
                return _buf[_bufPos++];
            else return EOF;
        }

        public int Peek()
        {
            // The position is restored, but the window may have been reloaded by the read.
            int curPos = Pos;
            int ch = Read();
            Pos = curPos;
            return ch;
        }

        // beg .. begin, zero-based, inclusive, in byte
        // end .. end, zero-based, exclusive, in byte
        public string GetString(int beg, int end)
        {
            int len = 0;
            // Requires beg <= end. Each byte becomes one char, so multi-byte UTF-8 sequences are
            // not decoded.
            char[] buf = new char[end - beg];
            int oldPos = Pos;
            Pos = beg;
            while (Pos < end) buf[len++] = (char)Read();
            Pos = oldPos;
            return new String(buf, 0, len);
        }

        public int Pos
        { // current position in buffer
            get { return _bufPos + _bufStart; }
            set
            {
                if (value >= _fileLen && _stream != null && !_stream.CanSeek)
                {
                    // Wanted position is after buffer and the stream
                    // is not seek-able e.g. network or console,
                    // thus we have to read the stream manually till
                    // the wanted position is in sight.
                    while (value >= _fileLen && ReadNextStreamChunk() > 0) ;
                }

                // A position equal to _fileLen is valid and means just past the last byte.
                if (value < 0 || value > _fileLen)
                {
                    throw new FatalError("buffer out of bounds access, position: " + value.ToString());
                }

                if (value >= _bufStart && value < _bufStart + _bufLen)
                { // already in buffer
                    _bufPos = value - _bufStart;
                }
                else if (_stream != null)
                { // must be swapped in
                    _stream.Seek(value, SeekOrigin.Begin);
                    // Near the end, fewer bytes arrive than the buffer holds, and _bufLen shrinks
                    // to that count.
                    _bufLen = _stream.Read(_buf, 0, _buf.Length);
                    _bufStart = value; _bufPos = 0;
                }
                else
                // set the position to the end of the file, Pos will return fileLen.
                    _bufPos = _fileLen - _bufStart;
            }
        }

        // Read the next chunk of bytes from the stream, increases the buffer
        // if needed and updates the fields fileLen and bufLen.
        // Returns the number of bytes read.
        private int ReadNextStreamChunk()
        {
            int free = _buf.Length - _bufLen;
            // When the buffer is full it doubles (1024 to 2048, then 4096), keeping every byte
            // read so far.
            if (free == 0)
            {
                // in the case of a growing input stream
                // we can neither seek in the stream, nor can we
                // foresee the maximum length, thus we must adapt
                // the buffer size on demand.
                byte[] newBuf = new byte[_bufLen * 2];
                Array.Copy(_buf, newBuf, _bufLen);
                _buf = newBuf;
                free = _bufLen;
            }
            int read = _stream.Read(_buf, _bufLen, free);
            if (read > 0)
            {
                // For non-seekable input the buffer always starts at byte 0, so its length is also
                // the input length read so far.
                _fileLen = _bufLen = (_bufLen + read);
                return read;
            }
            // end of stream reached
            return 0;
        }
    }
}
