/*
 * Receives the detected character set name from NChardet and stores it in Charset for the caller
 * to read.
 */
using System;
using NChardet;

namespace VRPlayer.MedaiPlayer
{
    public class CharsetDetectionObserver : ICharsetDetectionObserver
    {
        /** 探测到的字符集名 */
        public String Charset;

        public void Notify(String charset)
        {
            this.Charset = charset;
        }
    }
}
