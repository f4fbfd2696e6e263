namespace Bootstrap;

public sealed partial class SharedMemoryBridge {
	readonly LayoutEditor layoutEditor;
}

/// <summary>
/// The game-side overlay layout edit session that a bridge opens and closes.
/// </summary>
sealed class LayoutEditor {
	public void BeginLayoutEditSession(bool editing) => throw new NotImplementedException();
}
