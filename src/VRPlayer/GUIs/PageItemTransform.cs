/*
 * Holds one page's item positions, popup positions and rotations as separate lists.
 */
using System.Collections.Generic;
using UnityEngine;


namespace VRPlayer.GUIs
{
    public class PageItemTransform {
        public List<Vector3> PositionItems {get; set;}
        public List<Vector3> PopupPositionItems {get; set;}
        public List<Quaternion> RotationItems {get; set;}
    }
}
