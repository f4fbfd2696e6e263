using System.Windows.Media;
using Bootstrap;

namespace LastEpochMultiPilot;

/// <summary>
/// Plays the sound chosen for a drop's legendary potential. Each sound is a file beside the
/// program, named after its LootSoundCatalog index (Sounds/loot-3.wav for the fourth choice).
/// </summary>
public sealed class LootNotificationAudio : IDisposable
{
    private readonly List<MediaPlayer> players = new();
    private bool enabled;
    private double volume;
    private string[] sounds = LootSoundCatalog.GetChoiceIds();

    public void Configure(bool enabled, double volume, string[] sounds)
    {
        this.enabled = enabled;
        this.volume = volume;
        this.sounds = sounds;
    }

    /// <summary>
    /// Nothing plays while disabled. Levels above 4 use the sound of level 4.
    /// </summary>
    public void Play(int legendaryPotential)
    {
        if (enabled)
            Preview(LootSoundCatalog.ResolveSelection(legendaryPotential, sounds));
    }

    /// <summary>
    /// Plays at the configured volume even while disabled, so a choice can be heard first. A
    /// missing file plays nothing.
    /// </summary>
    public void Preview(string soundId)
    {
        var player = new MediaPlayer { Volume = volume };
        // Each player is closed and dropped once it ends or fails, so sounds can overlap.
        player.MediaEnded += (_, _) => Release(player);
        player.MediaFailed += (_, _) => Release(player);
        players.Add(player);
        player.Open(new Uri(Path.Combine(AppContext.BaseDirectory, "Sounds", $"loot-{LootSoundCatalog.GetIndex(soundId)}.wav")));
        player.Play();
    }

    private void Release(MediaPlayer player)
    {
        player.Close();
        players.Remove(player);
    }

    public void Dispose()
    {
        foreach (var player in players)
            player.Close();
        players.Clear();
    }
}
