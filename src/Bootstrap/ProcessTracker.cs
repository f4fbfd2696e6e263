/*
 * Records tasks under their process id so callers can ask whether a process has unfinished work,
 * or wait on all recorded tasks with a timeout. A continuation drops only tasks that ran to
 * completion, so faulted or canceled ones stay recorded and count as incomplete.
 */
using Resources;

namespace Bootstrap;

internal sealed class ProcessTracker {
	readonly object gate = new();
	readonly Dictionary<Task, int> tasks = new();

	internal bool HasIncompleteTask(int processId) {
		lock(gate) return tasks.Any(pair => pair.Value == processId && pair.Key.Status != TaskStatus.RanToCompletion);
	}
	internal void TrackTask(int processId, Task task) {
		lock(gate) tasks[task] = processId;
		task.ContinueWith(Release, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
	}
	internal async Task WaitAllAsync(TimeSpan timeout) {
		Task[] pending;
		// The snapshot is taken under the lock, so tasks tracked after this point are not awaited.
		lock(gate) pending = tasks.Keys.ToArray();
		try {
			await Task.WhenAll(pending).WaitAsync(timeout);
		} catch(TimeoutException) {
			throw new InvalidOperationException(LookupData.TextEntry847());
		}
	}
	void Release(Task task) {
		if(task.Status == TaskStatus.RanToCompletion) {
			lock(gate) tasks.Remove(task);
		}
	}
}
