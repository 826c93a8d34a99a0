/*
 * Tracks when the video controller UI was last used. Callers stamp the time with
 * ActivateUIInteractive and poll ShouldDeactivateControllerUI, which turns true once 3 seconds
 * pass without a new stamp. The static wrapper exposes the single shared instance through
 * Singleton.
 */
using System;

namespace VRPlayer.MedaiPlayer
{
    public static class VideoControllerUIStateWrapper
    {
        public static VideoControllerUIInteractiveState Instance
        {
            get { return Singleton<VideoControllerUIInteractiveState>.Instance; }
        }
    }

    public class VideoControllerUIInteractiveState : Singleton<VideoControllerUIInteractiveState>
    {
        private const float DEACTIVATE_CONTROLLER_UI_SECONDS = 3f;
        
        /// <summary>
        /// This starts at construction time, so the first 3 seconds count as interaction.
        /// </summary>
        private DateTime m_LastInteractiveTime = DateTime.Now;
        
        public void ActivateUIInteractive()
        {
            this.m_LastInteractiveTime = DateTime.Now;
        }

        /// <summary>
        /// Example: stamped at time t, the check is false at t+2.9 s and true at t+3.0 s.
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
