/*
 * Declares one asynchronous, argument-free operation that returns a list of OsnovnaSredstva.
 */
using Models;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface ISqliteDBServicesInterface
    {
    Task<List<OsnovnaSredstva>> GetOsSredstvaFromServerAsync();
}
