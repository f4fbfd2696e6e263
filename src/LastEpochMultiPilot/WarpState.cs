namespace LastEpochMultiPilot;

/// <summary>
/// A warp in progress for one slot. The warp's work watches Token; Stop ends it.
/// </summary>
public sealed class WarpState
{
    private readonly CancellationTokenSource stop = new();

    public CancellationToken Token => stop.Token;

    public void Stop() => stop.Cancel();
}
