using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bootstrap;

/// <summary>
/// Lists saved records read-only; saving returns a Task for callers to await.
/// </summary>
interface IRecordStore<O>
{
    IReadOnlyList<O> GetAll();
    Task SaveAsync(O p0);
}
