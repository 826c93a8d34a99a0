/*
 * A plain value for one media track: its index and a one-line description.
 * CreateFromAndroidJavaObject reads a Java list through JNI. It calls size(), then get(i) for each
 * element and getIndex and getInfoInline on it, and returns the tracks in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace VRPlayer.DataModels {
    public class TrackItem {

        public int Index { get; private set; }
        public string InfoInline { get; private set; }

        public TrackItem(int index, string infoInline) {
            this.Index = index;
            this.InfoInline = infoInline;
        }

        public override string ToString() {
            return string.Format("[TrackItem: Index={0}, InfoInline={1}]", Index, InfoInline);
        }

        public static TrackItem[] CreateFromAndroidJavaObject(AndroidJavaObject obj){

            int size = obj.Call<int>("size");

            List<TrackItem> items = new List<TrackItem>();
            for(int i=0;i<size;i++){

                var videoTrackInfo = obj.Call<AndroidJavaObject>("get", i);

                int index = videoTrackInfo.Call<int>("getIndex");
                string infoInline = videoTrackInfo.Call<string>("getInfoInline");
                // Each element's Java reference is released as soon as its two fields are read.
                // The list object passed in stays with the caller.
                videoTrackInfo.Dispose();

                TrackItem item = new TrackItem(index, infoInline);
                items.Add(item);
            }

            return items.ToArray();

        }

    }

}
