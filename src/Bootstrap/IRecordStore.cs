/*
 * Declares a generic store contract for reading all records and asynchronously saving one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bootstrap;

interface IRecordStore<TRecord>
{
    IReadOnlyList<TRecord> GetAll();
    Task SaveAsync(TRecord record);
}
