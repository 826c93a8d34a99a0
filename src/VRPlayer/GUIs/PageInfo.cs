/*
 * Holds one page's state: its list, page number, turn-preparing flag, item transforms and name.
 */
using UnityEngine;


namespace VRPlayer.GUIs
{
    public class PageInfo
    {
		public ListInfo ListInfo { get; set; }
		public int Page { get; set; }
		public bool IsPrepareTurnPage { get; set; }
        public PageItemTransform ItemTransform {get; set;}
        public string Name {get; set;}
    }
}
