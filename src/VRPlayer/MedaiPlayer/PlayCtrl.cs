/*
 * Wraps a MediaPlayerCtrl that must be assigned in the inspector. Most calls are forwarded
 * unchanged, and the player's states are translated into this class's own PLAYER_STATE enum. The
 * four callback fields are pushed onto the player in Awake and again every frame, so handlers set
 * on this component after startup still reach the player.
 */
using UnityEngine;
using VRPlayer.DataModels;

namespace VRPlayer.MedaiPlayer
{
    public class PlayCtrl : MonoBehaviour {
        public MediaPlayerCtrl mediaPlayCtrl;

        // Event Handle
        public MediaPlayerCtrl.VideoReady OnReady;
        public MediaPlayerCtrl.VideoFirstFrameReady OnVideoFirstFrameReady;
        public MediaPlayerCtrl.VideoEnd OnEnd;
        public MediaPlayerCtrl.VideoError OnVideoError;

        /// <summary>
        /// Throws if the player is not assigned, then copies the current callbacks so they are in
        /// place before the first Update.
        /// </summary>
        private void Awake()
        {
            if (this.mediaPlayCtrl == null)
            {
                throw new MissingComponentException("MediaPlayerCtrl not attached!");
            }
            this.mediaPlayCtrl.OnReady = this.OnReady;
            this.mediaPlayCtrl.OnEnd = this.OnEnd;
            this.mediaPlayCtrl.OnVideoError = this.OnVideoError;
            this.mediaPlayCtrl.OnVideoFirstFrameReady = this.OnVideoFirstFrameReady;
        }
        public void SetVolume(float fVolume)
        {
            this.mediaPlayCtrl.SetVolume(fVolume);
        }

        public int GetSeekPosition()
        {
            return this.mediaPlayCtrl.GetSeekPosition();
        }

        public int GetDuration()
        {
            return this.mediaPlayCtrl.GetDuration();
        }

        public Texture2D GetVideoTexture()
        {
            return this.mediaPlayCtrl.GetVideoTexture();
        }

        public int GetVideoWidth()
        {
            return this.mediaPlayCtrl.GetVideoWidth();
        }

        public int GetVideoHeight()
        {
            return this.mediaPlayCtrl.GetVideoHeight();
        }
        public PLAYER_STATE GetCurrentState()
        {
            MediaPlayerCtrl.MEDIAPLAYER_STATE state;
            state = this.mediaPlayCtrl.GetCurrentState();
            // Only the seven listed player states are translated one to one.
            switch (state) {           
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY:
                return PLAYER_STATE.NOT_READY;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.READY:
                return PLAYER_STATE.READY;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.END:
                return PLAYER_STATE.END;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING:
                return PLAYER_STATE.PLAYING;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED:
                return PLAYER_STATE.PAUSED;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED:
                return PLAYER_STATE.STOPPED;
            case MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR:
                return PLAYER_STATE.ERROR;

            }

            // Any other player state falls back to NOT_READY.
            return PLAYER_STATE.NOT_READY;
        }
        public int GetVideoInfo()
        {
            return this.mediaPlayCtrl.GetVideoInfo();
        }
        // Update is called once per frame
        void Update () {
            // Reassigning every frame means the fields here always win; setting a field to null
            // here also clears it on the player at the next frame.
            this.mediaPlayCtrl.OnReady = this.OnReady;
            this.mediaPlayCtrl.OnEnd = this.OnEnd;
            this.mediaPlayCtrl.OnVideoError = this.OnVideoError;
            this.mediaPlayCtrl.OnVideoFirstFrameReady = this.OnVideoFirstFrameReady;
        }

        public void Load(string path)
        {
            this.mediaPlayCtrl.Load(path);
        }
        public void Play()
        {
            this.mediaPlayCtrl.Play();
        }

        public void SeekTo(int time)
        {
            this.mediaPlayCtrl.SeekTo(time);
        }

        public void Pause()
        {
            this.mediaPlayCtrl.Pause();
        }

        public void Stop()
        {
            this.mediaPlayCtrl.Stop();
        }

        public void UnLoad()
        {
            this.mediaPlayCtrl.UnLoad();
        }

        /// <summary>Get all of audio track of the video.</summary>
        public TrackItem[] getAudioTrackInfo()
        {
            return this.mediaPlayCtrl.getAudioTrackInfo();
        }

        public int getAudioSelectedTrack()
        {
            return this.mediaPlayCtrl.getAudioSelectedTrack();
        }

        public int GetCurrentPosition()
        {
            return this.mediaPlayCtrl.GetCurrentPosition();
        }
        /// <summary>Select a specific subtitle/audio track</summary>
        /// <param name="stream">stream number</param>
        public void selectTrack(int stream)
        {
            this.mediaPlayCtrl.selectTrack(stream);
        }

        /// <summary>
        /// GetCurrentState only produces values 0 to 6; INIT_FAIL, INITIALIZING, SEEK_FRAME and
        /// BUFFERING never come from that mapping.
        /// </summary>
        public enum PLAYER_STATE
        {
            NOT_READY = 0,
            READY = 1,
            END = 2,
            PLAYING = 3,
            PAUSED = 4,
            STOPPED = 5,
            ERROR = 6,
            INIT_FAIL = 7,
            INITIALIZING = 8,
            SEEK_FRAME = 9,
            BUFFERING = 10

        }

        /// <summary>
        /// Resuming is the same Play call on the player.
        /// </summary>
        internal void Resume()
        {
            this.mediaPlayCtrl.Play();
        }
    }
}
