using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Fabric.Answers;
using PluginUtils;
using UnityEngine;

namespace VRPlayer.MedaiPlayer
{
    public class SsdpUtil : MonoBehaviour
    {
        //The socket
        private Socket socket;

        private List<AirPlayDevice> devices = new List<AirPlayDevice>();
        //The multicast addresses
        private readonly IPAddress multicastAddress = IPAddress.Parse("239.255.255.250");
        private const int multicastPort = 1900;
        private const int unicastPort = 1901;

        private const string messageHeader = "M-SEARCH * HTTP/1.1";
        private const string messageHost = "HOST: 239.255.255.250:1900";
        private const string messageMan = "MAN: \"ssdp:discover\"";
        private const string messageMx = "MX: 8";
        /// <summary>
        /// These header lines are joined with CRLF and ended by an empty line to form
        /// broadcastMessage, as an HTTP-style SSDP request requires.
        /// </summary>
        private const string messageSt = "ST: urn:vallanor:moonplayer:localstreamingserver:1";

        //The broadcast message
        private readonly byte[] broadcastMessage = Encoding.UTF8.GetBytes(
            messageHeader + "\r\n" +
            messageHost + "\r\n" +
            messageMan + "\r\n" +
            messageMx + "\r\n" +
            messageSt + "\r\n" +
            "\r\n"
        );

        private readonly object lockObj = new object();
        
        public event Action<List<AirPlayDevice>> OnReceiveFinish;
        /// <summary>
        /// The lock guards only reading or replacing the reference; AddDevice holds lockObj around
        /// its own check-and-add.
        /// </summary>
        private List<AirPlayDevice> Devices
        {
            get
            {
                lock (this.lockObj)
                {
                    return this.devices;
                }
            }
            set
            {
                lock (this.lockObj)
                {
                    this.devices = value;
                }
            }
        }

        /// <summary>
        /// Counts rounds that reached the end of ReceiveSSDPMessage. A round that failed to bind or
        /// send is not counted.
        /// </summary>
        public int SsdpCount { get; set; }
        
        /// <summary>
        /// The coroutine is started by name so that StopSsdp can stop it with the same name.
        /// </summary>
        public void StartSsdp()
        {
            StartCoroutine("CycleReceiveSSDP");
        }

        /// <summary>
        /// Closing the socket also ends a reader thread that is blocked in ReceiveFrom.
        /// </summary>
        public void StopSsdp()
        {
            StopCoroutine("CycleReceiveSSDP");
            if (this.socket != null)
            {
                this.socket.Close();
            }
        }

        /// <summary>
        /// Each cycle listens for timeoutS seconds (2 by default) and then pauses 4 s, so a search
        /// goes out about every 6 s.
        /// </summary>
        IEnumerator CycleReceiveSSDP()
        {
            while (true)
            {
                yield return ReceiveSSDPMessage();
                yield return new WaitForSeconds(4);
            }
        }
        
        public IEnumerator ReceiveSSDPMessage(int timeoutS = 2)
        {
            // The socket is also stored in the field so that StopSsdp can close it in the middle
            // of a round.
            using (this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                try
                {
                    this.socket.Bind(new IPEndPoint(IPAddress.Any, unicastPort));
                    this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                        new MulticastOption(this.multicastAddress, IPAddress.Any));

                    // The reader thread gets the socket before the search is sent and starts right
                    // after it.
                    Thread thread = new Thread(() => { GetSocketResponse(this.socket); });
                    this.socket.SendTo(this.broadcastMessage, 0, this.broadcastMessage.Length, SocketFlags.None,
                        new IPEndPoint(this.multicastAddress, multicastPort));
                    thread.Start();
                }
                catch (Exception ex)
                {
                    Answers.LogCustom("ReceiveSSDPMessageException", new Dictionary<string, object>
                    {
                        {"ErrorMessage", ex}
                    });
                    // When a bind, join or send fails, the error is logged and the round ends
                    // without raising OnReceiveFinish or counting the round.
                    this.socket.Close();
                    yield break;
                }

                yield return new WaitForSeconds(timeoutS);
                // Closing the socket makes the blocked ReceiveFrom throw, which ends the reader
                // thread through its empty catch.
                this.socket.Close();
            }
            if (this.OnReceiveFinish != null)
            {
                // Handlers receive the accumulated field list itself, including devices from
                // earlier rounds.
                OnReceiveFinish(devices);
            }
            SsdpCount++;
        }

        /// <summary>
        /// Reads datagrams of up to 8000 bytes until the socket is closed. Each datagram is decoded
        /// as UTF-8, and empty locations are ignored by AddDevice.
        /// </summary>
        private void GetSocketResponse(Socket socket)
        {
            try
            {
                while (true)
                {
                    byte[] buffer = new byte[8000];
                    EndPoint ep = new IPEndPoint(IPAddress.Any, SsdpUtil.multicastPort);
                    int count = socket.ReceiveFrom(buffer, ref ep);
                    string str = Encoding.UTF8.GetString(buffer, 0, count);
                    string location = GetLocation(str);
                    AddDevice(location);
                }
            }
            catch
            {
            }
        }

        private string GetLocation(string str)
        {
            if (str.StartsWith("HTTP/1.1 200 OK"))
            {
                StringReader pReader = new StringReader(str);
                List<string> list = new List<string>();
                string location;
                while ((location = pReader.ReadLine()) != null)
                {
                    if (location != string.Empty)
                    {
                        list.Add(location);
                    }
                }
                string resultLine = list.Where<string>(lin => lin.ToLower().StartsWith("location:")).FirstOrDefault<string>();
                if (!string.IsNullOrEmpty(resultLine))
                {
                    if ((Devices.Count == 0 || Devices.Where<AirPlayDevice>(d => d.Location == resultLine).FirstOrDefault<AirPlayDevice>() == null))
                                        {
                                            return resultLine.Substring("location:".Length).Trim();
                                        }
                }
            }
            return string.Empty;



        }

        /// <summary>
        /// The lock is held across the duplicate check and the add. Locations are compared as exact
        /// strings, so each URL is stored once.
        /// </summary>
        private void AddDevice(string location)
        {
            lock (this.lockObj)
            {
                if (string.IsNullOrEmpty(location))
                {
                    return;         
                }
                bool exist = false;
                for (int i = 0; i < this.Devices.Count; i++)
                {
                    if (this.Devices[i].Location == location)
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    AirPlayDevice device = new AirPlayDevice();
                    device.Location = location;
                    this.Devices.Add(device);
                }
            }
        }
    }
}
