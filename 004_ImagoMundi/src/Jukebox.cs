using Godot;

namespace ImagoMundi;

/// <summary>
/// The game's music player, an autoload singleton. A category is a folder of tracks under
/// res://music/; a category without tracks plays nothing. Tracks of the playing category follow
/// one another in random order.
/// </summary>
public partial class Jukebox : Node
{
    private const string MusicFolder = "res://music";
    private const float FadeSeconds = 1.5f;
    private const float SilentDb = -40f;

    public static Jukebox Instance { get; private set; }

    /// <summary>Empty while nothing plays.</summary>
    public string PlayingCategory { get; private set; } = "";

    private AudioStreamPlayer _player;
    private Tween _tween;

    public override void _Ready()
    {
        Instance = this;
        // The music goes on while the game is paused.
        ProcessMode = ProcessModeEnum.Always;
        _player = new AudioStreamPlayer();
        AddChild(_player);
        _player.Finished += PlayNextTrack;
    }

    /// <summary>
    /// Plays a random track of the category, fading in when asked; a category already playing
    /// goes on, and a paused one resumes.
    /// </summary>
    public void PlayCategory(string category, bool fade = false)
    {
        // A paused stream does not count as playing.
        if (PlayingCategory == category && (_player.Playing || _player.StreamPaused))
        {
            _player.StreamPaused = false;
            FadeTo(0, fade);
            return;
        }
        PlayingCategory = category;
        PlayNextTrack();
        _player.VolumeDb = fade ? SilentDb : 0;
        FadeTo(0, fade);
    }

    public void Stop(bool fade = true)
    {
        PlayingCategory = "";
        FadeTo(SilentDb, fade, () => _player.Stop());
    }

    public void Pause(bool fade)
    {
        FadeTo(SilentDb, fade, () => _player.StreamPaused = true);
    }

    private void PlayNextTrack()
    {
        // The previous track ends here, also when the category has no tracks.
        _player.Stop();
        string folder = $"{MusicFolder}/{PlayingCategory}";
        if (PlayingCategory == "" || !DirAccess.DirExistsAbsolute(folder)) return;
        var tracks = ResourceLoader.ListDirectory(folder);
        if (tracks.Length == 0) return;
        _player.Stream = GD.Load<AudioStream>($"{folder}/{tracks[GD.RandRange(0, tracks.Length - 1)]}");
        _player.Play();
    }

    private void FadeTo(float volumeDb, bool fade, System.Action done = null)
    {
        _tween?.Kill();
        if (!fade)
        {
            _player.VolumeDb = volumeDb;
            done?.Invoke();
            return;
        }
        _tween = CreateTween();
        _tween.TweenProperty(_player, "volume_db", volumeDb, FadeSeconds);
        if (done != null) _tween.TweenCallback(Callable.From(done));
    }
}
