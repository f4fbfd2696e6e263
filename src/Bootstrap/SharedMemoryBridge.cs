using System.IO.MemoryMappedFiles;
using System.Text;

namespace Bootstrap;

public sealed partial class SharedMemoryBridge : IDisposable {
	readonly MemoryMappedFile shared, ack;
	readonly MemoryMappedViewAccessor sharedView, ackView; uint sequence, ackSequence, maxSpecials;
	/// <summary>
	/// Each map is 8192 bytes. The panel opens a client's channel right after launching it, often
	/// before the game has made its side, so both maps are created or opened by name: the game
	/// finds them under its own pid.
	/// </summary>
	public SharedMemoryBridge(int gamePid) : this(MemoryMappedFile.CreateOrOpen($"LastEpochMultiPilot.{gamePid}.shared", 8192), MemoryMappedFile.CreateOrOpen($"LastEpochMultiPilot.{gamePid}.ack", 8192)) { }
	internal SharedMemoryBridge(MemoryMappedFile shared, MemoryMappedFile ack) {
		this.shared = shared; this.ack = ack;
		sharedView = shared.CreateViewAccessor(); ackView = ack.CreateViewAccessor(); layoutEditor = new(sharedView);
	}
	public uint AttachedPid => sharedView.ReadUInt32(12);
	public void WriteConfig(bool enabled, float acceptanceDegrees = 15) {
		// The angle is limited to 5..50 degrees. The offsets are a layout the native side also
		// reads: a float at 80, a uint flag at 64, a 64-bit tick stamp at 72.
		sharedView.Write(80, Math.Clamp(acceptanceDegrees, 5, 50)); sharedView.Write(64, enabled ? 1u : 0u); sharedView.Write(72, (ulong)Environment.TickCount64);
	}
	public void WriteHeartbeat(bool visible) {
		ackView.Write(64, visible ? 1u : 0u); ackView.Write(72, (ulong)Environment.TickCount64);
		if(!visible) layoutEditor.SetLayoutEditSession(false);
	}
	/// <summary>
	/// Disabled config and a hidden heartbeat are written before the views close. Each view is
	/// disposed before its file.
	/// </summary>
	public void Dispose() { WriteConfig(false); WriteHeartbeat(false); ackView.Dispose(); ack.Dispose(); sharedView.Dispose(); shared.Dispose(); }
	/// <summary>
	/// Reads UTF-16 text with trailing NULs removed.
	/// </summary>
	internal string ReadString(int offset, int bytes) { var data = new byte[bytes]; ackView.ReadArray(offset, data, 0, bytes); return Encoding.Unicode.GetString(data).TrimEnd((char)0); }
}
