/*
 * Holds the state of one named list of pages: its page canvases as both a queue and a list, its
 * controller, angle and current page, its parent transform, and flags for initialisation and
 * rotation. Only the constructor sets Name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRPlayer.GUIs
{
    public class ListInfo
    {
        public ListInfo(string name) {
            this.Name = name;
        }
        public string Name { get; private set; }
        public Queue<PageCanvas> PageDeque = new Queue<PageCanvas>();
        public List<PageCanvas> PageCanvases = new List<PageCanvas>();
        public CylinderListController CylinderListController { get; set; }
        public int Angle { get; set; }
        public bool IsInitialized { get; set; }
        public bool IsRotating { get; set; }
        public bool IsPreRotating { get; set; }
        public int CurrentPage { get; set; }
        public Transform ParentTransform { get; set; }
    }
}
