using System.IO.MemoryMappedFiles;

namespace Bootstrap;

/// <summary>
/// The channel's own region: SharedView 0..1023 (the panel writes, the game reads) and AckView
/// 0..1023 (the game writes, the panel reads). Offset, type, meaning; who writes it, and when:
/// SharedView
///   0   uint     ChannelFlags (Idle, KeepActive, Interact, CatchUp, Respawn); panel, each poll
///   4   int      target frames per second; panel, each poll
///   8   int      slot number, 1 leads; panel, on open
///   12  uint     pid of the game that attached; game, on attach
///   16  float    move x, 20 float move y: stick, -1..1, y is world z; panel, each poll
///   24  ushort   pad buttons (XInput bits), 26 byte left trigger, 27 byte right trigger;
///                panel (physical leader, mirror)
///   28  uint     controller: 0 none yet, else 1 + ControllerKind; panel, cleared on open,
///                then RestartControllers
///   32  uint     MirrorRole (None, Server, Client); panel, cleared on open, then MirrorComposition
///   36  uint     1 while a warp runs; 40 float x, 44 float z, 48 ulong zone; panel, each poll
///   64  uint     enabled, 72 ulong tick, 80 float acceptance angle; panel, WriteConfig
///   84  uint     1 while the game-side layout edit session is open; panel, LayoutEditor
///   88  uint     status lines on; 92 uint[11] line colours (ARGB, 0 = off); panel, each poll
/// AckView
///   0   uint     ChannelHealth.Magic once the game has opened its side; game
///   4   uint     polls: counted up each time the game applies SharedView; game
///   8   ulong    Environment.TickCount64 of that poll; game
///   16  float    world x, 20 float world z, 24 ulong zone; game
///   32  float    stick x, 36 float stick y, 40 ushort buttons, 42/43 byte triggers; game (its pad)
///   44  uint     1 while the character is dead; game
///   48  int      status line state, a LineStyle id; game
///   64  uint     panel visible, 72 ulong panel tick; panel, WriteHeartbeat
///   80  char[32] own character name, UTF-16; game
/// </summary>
public sealed partial class SharedMemoryBridge {
	readonly LayoutEditor layoutEditor;
	/// <summary>
	/// The two views, for the channel's parts that each own a region of them.
	/// </summary>
	internal MemoryMappedViewAccessor SharedView => sharedView;
	internal MemoryMappedViewAccessor AckView => ackView;
	/// <summary>
	/// Opens or closes the game-side layout edit session.
	/// </summary>
	internal void SetLayoutEditSession(bool editing) => layoutEditor.SetLayoutEditSession(editing);
}

/// <summary>
/// The game-side overlay layout edit session that a bridge opens and closes.
/// </summary>
sealed class LayoutEditor {
	readonly MemoryMappedViewAccessor view;
	public LayoutEditor(MemoryMappedViewAccessor view) => this.view = view;
	public void SetLayoutEditSession(bool editing) => view.Write(84, editing ? 1u : 0u);
}
