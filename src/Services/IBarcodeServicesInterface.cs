/*
 * Declares one asynchronous operation that takes a barcode string and returns a list of OsModel.
 */
using Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services
{
    public interface IBarcodeServicesInterface
    {
        Task<List<OsModel>> GetOsModelsFromServerAsync(string barcode);
    }
}
