using System.Numerics;

namespace Bootstrap;

/// <summary>
/// One game client's shared-state channel, addressed by its slot number and game process.
/// </summary>
public sealed partial class SharedStateClient : IDisposable
{
    /// <summary>
    /// The memory both sides read; partial halves of this class write and read their own regions
    /// of its views.
    /// </summary>
    readonly SharedMemoryBridge bridge = null!;

    public SharedStateClient(int slotNumber, int gamePid)
    {
        throw new NotImplementedException();
    }

    public ChannelHealth Health { get; } = new();
    public ChannelPrivacy Privacy { get; } = new();
    public ChannelLoot Loot { get; } = null!;
    public bool Attached => throw new NotImplementedException();
    public long Polls => throw new NotImplementedException();

    public void Write(Vector2 move, bool idle, bool keepActive, int targetFps)
    {
        throw new NotImplementedException();
    }

    public void Dispose()
    {
        throw new NotImplementedException();
    }
}

public sealed class ChannelHealth
{
    public bool Valid => throw new NotImplementedException();

    public bool Attached(long tick)
    {
        throw new NotImplementedException();
    }
}

public sealed class ChannelPrivacy
{
    public string? OwnName => throw new NotImplementedException();

    public void Reset()
    {
        throw new NotImplementedException();
    }
}
