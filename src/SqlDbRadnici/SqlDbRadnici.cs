/*
 * Looks up workers in the local Radnik table through the shared service's public connection.
 * PronadjiSifruRadnikaAsync matches a key and value pair and returns that worker's SifraRadnika.
 * It returns 0 when no row matches and -1 when the query throws. BrojRadnika returns the number of
 * rows in the table.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SqlDbRadnici
{
    public class SqlDbRadnici
    {
        LocalDBservice.SqliteDBService sqlConnection = new LocalDBservice.SqliteDBService();
        public async Task<int> PronadjiSifruRadnikaAsync(string radnikKey, string radnikValue)
        {
            try
            {
                var radnik = await sqlConnection._connection.Table<Models.Radnik>()
                    .Where(r => r.RadnikKey == radnikKey && r.RadnikValue == radnikValue)
                    .FirstOrDefaultAsync();

                if (radnik != null)
                {
                    return radnik.SifraRadnika;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Greška prilikom čitanja podataka iz baze: " + ex.Message);
                return -1;
            }
        }
        public async Task<int> BrojRadnika()
        {
            return await sqlConnection._connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM Radnik ");
        }
    }
}
