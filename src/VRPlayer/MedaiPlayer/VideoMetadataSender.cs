/*
 * Reports playback metadata for a video once calls have paused for 10 seconds. SendMetadata starts
 * a polling coroutine on first use, then restarts a debounce coroutine that queues the latest
 * pending job after 10 s. The poller walks the queue once a second and sends each job in order. It
 * removes a job after its send attempts finish, whether or not the upload succeeded. Each send
 * turns a MetaRequest into JSON, signs it with a SHA-256 hex digest of the plain JSON, encrypts it
 * with AES-128-CBC, and posts the Base64 ciphertext with the hex IV.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using PluginUtils;
using VRPlayer.Utils;
using VRPlayer.DataModels;

namespace VRPlayer.MedaiPlayer
{
    public class VideoMetadataSender : Singleton<VideoMetadataSender>
    {
        private static readonly String MetadataUploadUrl = Constants.HttpConstant.VR_PLAY_MODE + "/api/v1/upload-metadata/";
        private SendJob preSendJob = null;
        /// <summary>
        /// Filled by SendOneJob and drained by the poller; both are coroutines on Unity's main
        /// thread, so no locking is involved.
        /// </summary>
        private LinkedList<SendJob> jobs = new LinkedList<SendJob>();
        /// <summary>
        /// The poller never exits, so this flag ensures it is started only once per instance.
        /// </summary>
        private bool isRunning = false;

        public void SendMetadata(BaseVideoMedia video, double playedSeconds)
        {
            // The poller starts before the argument checks, so even a rejected call starts it.
            if (!isRunning)
            {
                isRunning = true;
                StartCoroutine(PollAndSendMetadata());
            }

            // A rejected call returns before the restart below, so it leaves any pending job's
            // timer running.
            if (video == null || string.IsNullOrEmpty(video.HashValue))
            {
                return;
            }

            preSendJob = new SendJob();
            preSendJob.video = video;
            // Truncated toward zero: 12.9 s is sent as 12.
            preSendJob.playedSeconds = (int)playedSeconds;
            // The string-based stop and start keep only the latest timer alive: calls at 0 s and 4
            // s queue a single job at 14 s carrying the second call's values.
            StopCoroutine("SendOneJob");
            StartCoroutine("SendOneJob");
        }

        private IEnumerator SendOneJob()
        {
            if (preSendJob == null)
            {
                yield break;
            }
            yield return new WaitForSeconds(10);
            jobs.AddLast(preSendJob);
        }

        private IEnumerator PollAndSendMetadata()
        {
            while (true)
            {
                var next = jobs.First;
                while (next != null)
                {
                    var cur = next;
                    // The next node is saved before yielding so removing cur is unaffected. A job
                    // appended after the current tail waits for the next pass, one second later.
                    next = cur.Next;

                    yield return SendMetadataToServer(
                        cur.Value.video.HashValue,
                        cur.Value.video.FileSize,
                        cur.Value.video.Name,
                        cur.Value.video.RenderType,
                        cur.Value.video.Path,
                        cur.Value.playedSeconds
                    );
                    jobs.Remove(cur);
                }

                yield return new WaitForSeconds(1);
            }
        }

        private IEnumerator SendMetadataToServer(string hashV1, Int64 size, string filename, string renderType, string path, int playedSeconds)
        {
            // Whole seconds since the Unix epoch in UTC, truncated to int.
            int unixTimestamp = (int)(DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

            MetaRequest request = new MetaRequest {
                video_size = size,
                width = 0,
                height = 0,
                video_hash_v1 = hashV1,
                video_render_type = renderType,
                filename = filename,
                path = path,
                timestamp = unixTimestamp,
                played_seconds = playedSeconds,
                userguid = SystemInfo.deviceUniqueIdentifier,
            };

            string json = JsonUtility.ToJson(request);
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            SHA256 hasher = new SHA256Managed();
            // The signature is the digest of the unencrypted JSON, written as 64 lowercase hex
            // characters.
            byte[] hashBytes = hasher.ComputeHash(jsonBytes);
            string shaSum = BytesToHex(hashBytes);
            byte[] aesKey = HexToBytes("00000000000000000000000000000000");
            string ivStr;
            byte[] encrypted;

            // Each new cipher instance generates a random IV, which is sent in hex beside the
            // ciphertext. Closing the CryptoStream flushes the final padded block before ToArray
            // runs.
            using (RijndaelManaged cipher = new RijndaelManaged())
            {
                cipher.KeySize = 128;
                cipher.Mode = CipherMode.CBC;
                cipher.Padding = PaddingMode.PKCS7;

                ivStr = BytesToHex(cipher.IV);

                ICryptoTransform encryptor = cipher.CreateEncryptor(aesKey, cipher.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(jsonBytes, 0, jsonBytes.Length);
                    }
                    msEncrypt.Flush();
                    encrypted = msEncrypt.ToArray();
                }
            }
            string data = Convert.ToBase64String(encrypted);

            WWWForm form = new WWWForm();
            form.AddField("data", data);
            form.AddField("iv", ivStr);
            form.AddField("sign", shaSum);
            bool succeeded = false;
            WWW w = null;
            // Makes up to two attempts; w keeps the last attempt so its error can be logged.
            for (int retryCount = 0; retryCount < 2; retryCount++)
            {
                w = new WWW(MetadataUploadUrl, form);
                yield return w;
                if (String.IsNullOrEmpty(w.error))
                {
                    succeeded = true;
                    break;
                }
            }

            // A failure is only logged and reported; the poller still removes the job, so it is
            // never retried.
            if (!succeeded)
            {
                DebugUtil.Log("UploadMetadataError: " + (w == null ? "w is null" : w.error));
                if (DateTime.Now < new DateTime(2016, 08, 15))
                {
                    Fabric.Crashlytics.Crashlytics.RecordCustomException("UploadMetadataError", w == null ? "w is null" : w.error, string.Empty);
                    var param = new Dictionary<string, string>() { { "message", w == null ? "w is null" : w.error } };
                    Umeng.Event("unity_upload_video_type_error", param);
                }
            }
        }

        byte[] Pad(byte[] bytes)
        {
            var padCount = 16 - (bytes.Length % 16);
            var result = new byte[bytes.Length + padCount];
            for (int i = 0; i < bytes.Length; i++)
            {
                result[i] = bytes[i];
            }
            for (int i = 0; i < padCount; i++)
            {
                result[bytes.Length + i] = (byte)padCount;
            }
            return result;
        }

        /// <summary>
        /// Decodes two characters per byte, high nibble first: "1f" becomes 31. Only digits and
        /// lowercase a–f decode correctly, and an odd trailing character is ignored.
        /// </summary>
        byte[] HexToBytes(string hex)
        {
            var result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                var high = hex[i * 2];
                var low = hex[i * 2 + 1];
                result[i] = (byte)(high <= '9' ? high - '0' : (high - 'a') + 10);
                result[i] = (byte)(result[i] << 4);
                result[i] |= (byte)(low <= '9' ? low - '0' : (low - 'a') + 10);
            }
            return result;
        }

        /// <summary>
        /// Encodes each byte as two lowercase hex characters, high nibble first: 171 becomes "ab".
        /// </summary>
        string BytesToHex(byte[] bytes)
        {
            var chars = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                var high = bytes[i] >> 4;
                var low = bytes[i] & 15;
                chars[i * 2] = (char)(high <= 9 ? high + '0' : (high - 10) + 'a');
                chars[i * 2 + 1] = (char)(low <= 9 ? low + '0' : (low - 10) + 'a');
            }
            return new string(chars);
        }

        private class SendJob
        {
            public BaseVideoMedia video;
            public int playedSeconds;
        }
    }

    /// <summary>
    /// JsonUtility serializes these public fields by name, so the field names are the JSON keys the
    /// endpoint receives.
    /// </summary>
    class MetaRequest
    {
        public Int64 video_size;
        public Int32 width;
        public Int32 height;
        public string video_hash_v1;
        public string video_render_type;
        public string filename;
        public string path;
        public Int64 timestamp;
        public Int64 played_seconds;
        public string userguid;
    }
}
