using System.IO.MemoryMappedFiles;
using System.Numerics;
using LastEpochMultiPilot;
using LastEpochMultiPilot.Core;

namespace Bootstrap;

/// <summary>
/// One game client's shared-state channel, addressed by its slot number and game process. The
/// offsets are the layout of SharedMemoryBridge.Editor.cs.
/// </summary>
public sealed partial class SharedStateClient : IDisposable
{
    /// <summary>
    /// The memory both sides read; partial halves of this class write and read their own regions
    /// of its views.
    /// </summary>
    readonly SharedMemoryBridge bridge;
    readonly int gamePid;

    /// <summary>
    /// Every client the panel drives is driven through its channel, so the license is checked
    /// here, before the maps are made.
    /// </summary>
    public SharedStateClient(int slotNumber, int gamePid) : this(Open(gamePid), slotNumber, gamePid)
    {
    }

    internal SharedStateClient(SharedMemoryBridge bridge, int slotNumber, int gamePid)
    {
        this.bridge = bridge;
        this.gamePid = gamePid;
        Loot = new ChannelLoot(bridge);
        Health = new ChannelHealth(bridge.AckView);
        Privacy = new ChannelPrivacy(bridge);
        Shared.Write(8, slotNumber);
        // A running game keeps the maps, so the last session's controller and mirror role are
        // cleared: the poll and MirrorComposition set them for this slot.
        Shared.Write(28, 0u);
        WriteMirror(MirrorRole.None);
        bridge.WriteConfig(true);
    }

    static SharedMemoryBridge Open(int gamePid)
    {
        CustomerLicense.ThrowIfNotAllowed();
        return new SharedMemoryBridge(gamePid);
    }

    MemoryMappedViewAccessor Shared => bridge.SharedView;
    MemoryMappedViewAccessor Ack => bridge.AckView;

    public ChannelHealth Health { get; }
    public ChannelPrivacy Privacy { get; }
    public ChannelLoot Loot { get; }
    /// <summary>
    /// The game writes its pid into the channel when it attaches to it.
    /// </summary>
    public bool Attached => bridge.AttachedPid == (uint)gamePid;
    public long Polls => Ack.ReadUInt32(4);
    public Vector2 World => new(Ack.ReadSingle(16), Ack.ReadSingle(20));
    public ulong Zone => Ack.ReadUInt64(24);
    public Vector2 Stick => new(Ack.ReadSingle(32), Ack.ReadSingle(36));
    public GamePad Pad => new(Ack.ReadUInt16(40), Ack.ReadByte(42), Ack.ReadByte(43));
    public bool Dead => Ack.ReadUInt32(44) != 0;
    public int LineState => Ack.ReadInt32(48);
    /// <summary>
    /// False until RestartControllers has written the slot's controller.
    /// </summary>
    public bool ControllerAttached => Shared.ReadUInt32(28) != 0;
    public MirrorRole Mirror => (MirrorRole)Shared.ReadUInt32(32);

    /// <summary>
    /// Idle leaves the character to its own input; the panel's heartbeat is stamped with each
    /// write.
    /// </summary>
    public void Write(Vector2 move, bool idle, bool keepActive, int targetFps, ChannelFlags flags = ChannelFlags.None)
    {
        flags |= (idle ? ChannelFlags.Idle : 0) | (keepActive ? ChannelFlags.KeepActive : 0);
        Shared.Write(0, (uint)flags);
        Shared.Write(4, targetFps);
        Shared.Write(16, move.X);
        Shared.Write(20, move.Y);
        bridge.WriteHeartbeat(true);
    }

    public void WritePad(GamePad pad)
    {
        Shared.Write(24, pad.Buttons);
        Shared.Write(26, pad.LeftTrigger);
        Shared.Write(27, pad.RightTrigger);
    }

    public void WriteController(ControllerKind kind) => Shared.Write(28, (uint)kind + 1);

    public void WriteMirror(MirrorRole role) => Shared.Write(32, (uint)role);

    /// <summary>
    /// A null target ends the warp.
    /// </summary>
    public void WriteWarp(Vector2? target, ulong zone)
    {
        Shared.Write(36, target.HasValue ? 1u : 0u);
        Shared.Write(40, target?.X ?? 0);
        Shared.Write(44, target?.Y ?? 0);
        Shared.Write(48, zone);
    }

    /// <summary>
    /// One colour per LineStyle id, in ARGB; 0 leaves that line undrawn.
    /// </summary>
    public void WriteLines(bool enabled, uint[] colors)
    {
        Shared.Write(88, enabled ? 1u : 0u);
        Shared.WriteArray(92, colors, 0, Math.Min(colors.Length, 11));
    }

    /// <summary>
    /// Opens the game-side layout edit session while the panel's loot overlay is edited, and
    /// closes it after.
    /// </summary>
    public void EditLayout(bool editing) => bridge.SetLayoutEditSession(editing);

    public void Dispose() => bridge.Dispose();
}

[Flags]
public enum ChannelFlags : uint
{
    None = 0,
    Idle = 1,
    KeepActive = 2,
    Interact = 4,
    CatchUp = 8,
    Respawn = 16,
}

public enum MirrorRole : uint
{
    None,
    Server,
    Client,
}

/// <summary>
/// Buttons in XInput bits and both triggers, 0..255.
/// </summary>
public readonly record struct GamePad(ushort Buttons, byte LeftTrigger, byte RightTrigger);

public sealed class ChannelHealth
{
    /// <summary>
    /// "LEMP", written by the game once it has opened its side.
    /// </summary>
    public const uint Magic = 0x504D454C;
    /// <summary>
    /// A game that has not polled for this long counts as gone.
    /// </summary>
    const long Timeout = 2000;
    readonly MemoryMappedViewAccessor ack;

    internal ChannelHealth(MemoryMappedViewAccessor ack) => this.ack = ack;

    public bool Valid => ack.ReadUInt32(0) == Magic;

    public bool Attached(long tick) => Valid && tick - (long)ack.ReadUInt64(8) <= Timeout;
}

/// <summary>
/// The character name the game reports, read once and kept until Reset.
/// </summary>
public sealed class ChannelPrivacy
{
    readonly SharedMemoryBridge bridge;
    string? ownName;

    internal ChannelPrivacy(SharedMemoryBridge bridge) => this.bridge = bridge;

    public string? OwnName => ownName ??= bridge.ReadString(80, 64) is { Length: > 0 } name ? name : null;

    public void Reset() => ownName = null;
}
