using System.IO.MemoryMappedFiles;

namespace Bootstrap;

public sealed partial class SharedMemoryBridge {
	readonly LayoutEditor layoutEditor;
	/// <summary>
	/// The two views, for the channel's parts that each own a region of them.
	/// </summary>
	internal MemoryMappedViewAccessor SharedView => sharedView;
	internal MemoryMappedViewAccessor AckView => ackView;
}

/// <summary>
/// The game-side overlay layout edit session that a bridge opens and closes.
/// </summary>
sealed class LayoutEditor {
	public void BeginLayoutEditSession(bool editing) => throw new NotImplementedException();
}
