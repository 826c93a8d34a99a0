/*
 * Tracks when the extended video UI was last used. ActivateUIInteractive stamps the time, and
 * ShouldDeactivateControllerUI turns true once 6 seconds pass without a new stamp. The static
 * wrapper returns the single shared instance from Singleton.
 */
using System;

namespace VRPlayer.MedaiPlayer
{
    public static class VideoExtendUIStateWrapper
    {
        public static VideoExtendUIInteractiveState Instance
        {
            get { return Singleton<VideoExtendUIInteractiveState>.Instance; }
        }
    }
    
    public class VideoExtendUIInteractiveState : Singleton<VideoExtendUIInteractiveState>
    {
        private const float DEACTIVATE_CONTROLLER_UI_SECONDS = 6f;
        
        /// <summary>
        /// This starts at construction time, so the first 6 seconds count as interaction.
        /// </summary>
        private DateTime m_LastInteractiveTime = DateTime.Now;
        
        public void ActivateUIInteractive()
        {
            this.m_LastInteractiveTime = DateTime.Now;
        }

        /// <summary>
        /// Example: stamped at time t, the check is false at t+5.9 s and true at t+6.0 s.
        /// </summary>
        public bool ShouldDeactivateControllerUI()
        {
            if ((DateTime.Now - m_LastInteractiveTime).TotalSeconds >= DEACTIVATE_CONTROLLER_UI_SECONDS)
            {
                return true;
            }
            return false;
        }
    }
}
