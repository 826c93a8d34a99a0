// Stands in for NChardet (the C# port of Mozilla's universal charset detector), which can't be had
// as a package: the same calls (Init, isAscii, DoIt, DataEnd, the observer's Notify). Valid UTF-8
// with multi-byte sequences is UTF-8; the rest is handed on to the NuGet package UTF.Unknown.
using System;
using System.IO;
using System.Text;
using UtfUnknown;

namespace NChardet
{
    /// <summary>Told the name of the detected charset, once, when detection ends.</summary>
    public interface ICharsetDetectionObserver
    {
        void Notify(String charset);
    }

    public class Detector
    {
        ICharsetDetectionObserver observer;
        readonly MemoryStream buffer = new MemoryStream();
        bool done;

        public Detector() { }

        public void Init(ICharsetDetectionObserver aObserver)
        {
            observer = aObserver;
            buffer.SetLength(0);
            done = false;
        }

        /// <summary>True when the first <paramref name="aLen"/> bytes are 7-bit ASCII without
        /// ESC (ESC starts the ISO-2022 encodings, which need detecting).</summary>
        public bool isAscii(byte[] aBuf, int aLen)
        {
            for (int i = 0; i < aLen; i++)
                if ((aBuf[i] & 0x80) != 0 || aBuf[i] == 0x1B) return false;
            return true;
        }

        /// <summary>Buffers the bytes. Returns true when no more data is wanted; this stand-in
        /// detects only at <see cref="DataEnd"/>, so it always wants more.</summary>
        public bool DoIt(byte[] aBuf, int aLen, bool oDontFeedMe)
        {
            if (done || aBuf == null || aLen <= 0) return false;
            buffer.Write(aBuf, 0, aLen);
            return false;
        }

        /// <summary>Ends the input: detects and notifies the observer with a name that
        /// Encoding.GetEncoding takes. Nothing detected: no notification.</summary>
        public void DataEnd()
        {
            if (done) return;
            done = true;
            if (buffer.Length == 0) return;
            byte[] bytes = buffer.ToArray();
            buffer.SetLength(0);
            string name = "utf-8";
            if (!IsUtf8(bytes))
            {
                var detected = CharsetDetector.DetectFromBytes(bytes).Detected;
                name = detected?.Encoding?.WebName ?? detected?.EncodingName;
            }
            if (string.IsNullOrEmpty(name)) return;
            if (observer != null) observer.Notify(name);
        }

        /// <summary>True when the bytes are valid UTF-8 with a multi-byte sequence (fewer
        /// characters than bytes).</summary>
        static bool IsUtf8(byte[] bytes)
        {
            try { return new UTF8Encoding(false, true).GetCharCount(bytes) < bytes.Length; }
            catch (DecoderFallbackException) { return false; }
        }
    }
}
