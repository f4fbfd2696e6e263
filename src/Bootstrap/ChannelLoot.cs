namespace Bootstrap;

public sealed class ChannelLoot
{
    readonly SharedMemoryBridge bridge;

    internal ChannelLoot(SharedMemoryBridge bridge) => this.bridge = bridge;

    public void WriteConcealment(bool concealed)
    {
        throw new NotImplementedException();
    }

    public bool Ready(long tick)
    {
        throw new NotImplementedException();
    }
}
