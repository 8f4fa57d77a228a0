/*
 * Shows a looping sail video that matches the fleet's sail state, and bridges state changes with a
 * one-off transition clip. SetVideoBySailsState looks up clips by the previous and new state. The
 * first call starts the loop at once, and later calls queue a Transition. When the main loop ends,
 * MainPlayer_Finished either replays it or starts the queued clip, and TransitionPlayer_Finished
 * hands the texture back to the main player. A missing clip switches to a still fallback texture.
 */
using Godot;
using Godot.Collections;
using MechanicaMundi;

namespace ImagoMundi
{
    public partial class SailingVideo : TextureRect
    {
        [Export]
        public Dictionary<Sails, VideoStream> OffSailsVideos { get; set; }
        [Export]
        public Dictionary<Sails, VideoStream> ReefSailsVideos { get; set; }
        [Export]
        public Dictionary<Sails, VideoStream> FullSailsVideos { get; set; }

        /// <summary>
        /// Keyed by the state being left. The inner dictionary gives the clip for each target
        /// state, and a state's own entry is its loop. None, Anchor and Drift share one table.
        /// </summary>
        private Dictionary<Sails, Dictionary<Sails, VideoStream>> AllVideos { get; set; }
        [Export]
        public Texture2D FallbackSails { get; set; }
        [Export]
        public VideoStreamPlayer MainPlayer { get; set; }
        [Export]
        public VideoStreamPlayer TransitionPlayer { get; set; }

        private Sails LastState = Sails.Anchor;

        private Transition? PendingTransition;
        public override void _Ready()
        {
            base._Ready();
            AllVideos = new Dictionary<Sails, Dictionary<Sails, VideoStream>>
            {
                { Sails.None, OffSailsVideos },
                { Sails.Anchor, OffSailsVideos },
                { Sails.Drift, OffSailsVideos },
                { Sails.ReefSails, ReefSailsVideos },
                { Sails.FullSails, FullSailsVideos }
            };
            MainPlayer.Finished += MainPlayer_Finished;
            TransitionPlayer.Finished += TransitionPlayer_Finished;
        }

        public override void _Process(double delta)
        {
            base._Process(delta);
        }

        internal void SetVideoBySailsState(Sails sails)
        {
            void Fallback()
            {
                Texture = FallbackSails;
                MainPlayer.Stop();
                TransitionPlayer.Stop();
            }

            // Read before LastState changes. Going from Anchor to ReefSails takes
            // OffSailsVideos[ReefSails] as the transition and ReefSailsVideos[ReefSails] as the
            // loop.
            Dictionary<Sails, VideoStream> lastVideos = AllVideos[LastState];
            LastState = sails;

            if (!lastVideos.TryGetValue(sails, out VideoStream? TransitionVideo))
            {
                Fallback();
                return;
            }

            if (!AllVideos[sails].TryGetValue(sails, out VideoStream? ContinuousVideo))
            {
                Fallback();
                return;
            }

            // No loop is playing yet, so the first state is shown without a transition.
            if (MainPlayer.Stream is null)
            {
                MainPlayer.Stream = ContinuousVideo;
                MainPlayer.Play();
                Texture = MainPlayer.GetVideoTexture();
                return;
            }

            // The transition is loaded now and started when the current loop finishes; until then
            // the texture keeps showing the main player.
            PendingTransition = new(TransitionVideo, ContinuousVideo);
            // A later change before the loop ends replaces this pending pair.
            TransitionPlayer.Stream = PendingTransition.TransitionVideo;
        }

        private void MainPlayer_Finished()
        {
            if (PendingTransition == null)
            {
                // Replaying on each finish makes the main clip loop.
                MainPlayer.Play();
                return;
            }

            // The transition clip loaded at the state change starts now and is shown, and the
            // main player is loaded with the new loop meanwhile.
            TransitionPlayer.Play();
            Texture = TransitionPlayer.GetVideoTexture();
            MainPlayer.Stream = PendingTransition.ContinuousVideo;
            MainPlayer.Play();
        }

        private void TransitionPlayer_Finished()
        {
            // Restarts the new loop from its beginning as it becomes visible.
            MainPlayer.Play();
            Texture = MainPlayer.GetVideoTexture();
            PendingTransition = null;
        }


        private record Transition(VideoStream TransitionVideo, VideoStream ContinuousVideo);
    }
}
