/*
 * Shared event hub, declared as Singleton<EventManager>, through which any caller raises
 * OnExtendItemClick; raising it with no subscribers does nothing.
 */
using UnityEngine;
using System;

namespace VRPlayer {
    public class EventManager : Singleton<EventManager> {
        public event Action OnExtendItemClick;

        public void TriigerExtendItemClickEvent() {
            if (OnExtendItemClick != null)
            {
                OnExtendItemClick();
            }
        }
    }
}
