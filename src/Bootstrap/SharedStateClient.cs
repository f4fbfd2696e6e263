using System.Numerics;

namespace Bootstrap;

/// <summary>
/// One game client's shared-state channel, addressed by its slot number and game process.
/// </summary>
public sealed class SharedStateClient : IDisposable
{
    public SharedStateClient(int slotNumber, int gamePid)
    {
        throw new NotImplementedException();
    }

    public ChannelHealth Health { get; } = new();
    public ChannelPrivacy Privacy { get; } = new();
    public ChannelLoot Loot { get; } = new();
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

public sealed class ChannelLoot
{
    public void WriteConcealment(bool concealed)
    {
        throw new NotImplementedException();
    }

    public bool Ready(long tick)
    {
        throw new NotImplementedException();
    }
}
