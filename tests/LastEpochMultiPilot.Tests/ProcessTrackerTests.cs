using Bootstrap;
using Resources;
using Xunit;

namespace LastEpochMultiPilot.Tests;

public class ProcessTrackerTests
{
    public ProcessTrackerTests() => StringTable.Fill();

    [Fact]
    public async Task ACompletedTaskIsReleasedAndAFaultedOneKeepsCounting()
    {
        var tracker = new ProcessTracker();
        var running = new TaskCompletionSource();
        tracker.TrackTask(7, running.Task);
        tracker.TrackTask(8, Task.FromException(new InvalidOperationException()));
        Assert.True(tracker.HasIncompleteTask(7));
        Assert.False(tracker.HasIncompleteTask(9));
        running.SetResult();
        await running.Task;
        Assert.False(tracker.HasIncompleteTask(7));
        Assert.True(tracker.HasIncompleteTask(8));
    }

    [Fact]
    public async Task WaitAllAsyncTurnsATimeoutIntoInvalidOperation()
    {
        var tracker = new ProcessTracker();
        tracker.TrackTask(1, new TaskCompletionSource().Task);
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => tracker.WaitAllAsync(TimeSpan.FromMilliseconds(20)));
        Assert.Equal(LookupData.TextEntry847(), error.Message);
    }
}
