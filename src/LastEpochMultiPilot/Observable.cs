using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LastEpochMultiPilot;

/// <summary>
/// Base for bindable models; Set raises PropertyChanged only when the value really changes.
/// </summary>
public abstract class Observable : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Returns false and raises nothing when the new value equals the old one.
    /// </summary>
    protected bool Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        Changed(name!);
        return true;
    }

    protected void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
