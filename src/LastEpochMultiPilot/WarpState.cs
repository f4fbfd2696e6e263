namespace LastEpochMultiPilot;

/// <summary>
/// A warp in progress for one slot. The poll asks the follower to warp to the leader until it
/// arrives, until the Until tick, or until Stop cancels Token, and then drops it.
/// </summary>
public sealed class WarpState
{
    private readonly CancellationTokenSource stop = new();

    public WarpState(long until) => Until = until;

    public long Until { get; }

    public CancellationToken Token => stop.Token;

    public void Stop() => stop.Cancel();
}
