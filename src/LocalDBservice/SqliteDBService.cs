/*
 * Wraps one SQLite database file in the app data folder as the local store for fixed assets,
 * inventory list headers and items, settings, workers, inventory places and locations. The
 * constructor opens a shared async connection and creates every table, and the other methods rely
 * on those tables existing. One method instead opens its own short-lived synchronous connection to
 * the same file. Most methods are thin async reads or writes through the shared connection, while
 * a few run raw SQL to number lists, count items per header or compare the asset register against
 * what was counted. Methods that catch errors report them through return values such as 0, -1,
 * false or null, or by logging, rather than throwing.
 */
using SQLite;
using Models;
using System.Collections.ObjectModel;
using System;

namespace LocalDBservice
{
    public class SqliteDBService
    {

        /// <summary>
        /// Public so other classes, such as the worker lookup, can query tables directly through
        /// this same connection.
        /// </summary>
        public readonly SQLiteAsyncConnection _connection;
        private const string DB_NAME = "PopisDBOS.db3";

        /// <summary>
        /// Blocks with Task.WaitAll until all eight tables are created; CreateTableAsync leaves
        /// existing tables and their rows in place. The second constructor argument makes DateTime
        /// values stored as ticks. If opening or creating fails, the error is only written to the
        /// console and the object is still returned, so later calls can fail on a missing table or
        /// connection.
        /// </summary>
        public SqliteDBService()
        {
            try
            {
                _connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, DB_NAME), true);
                Task.WaitAll(
                    _connection.CreateTableAsync<Models.TblSettings>(),
                    _connection.CreateTableAsync<Models.OsnovnaSredstva>(),
                    _connection.CreateTableAsync<TblPopisHeader>(),
                    _connection.CreateTableAsync<TblPopisItem>(),
                    _connection.CreateTableAsync<Radnik>(),
                    _connection.CreateTableAsync<MestoPopisa>(),
                    _connection.CreateTableAsync<PopisaniArtikli>(),
                    _connection.CreateTableAsync<Lokacije>());
                    
            }
            catch (Exception ex)
            {
                Console.WriteLine("Greska: " + ex.Message);
            }

        }

        /// <summary>
        /// Opens a new synchronous connection on each call, with the same folder and tick setting
        /// as the shared one; the caller owns it and must dispose it.
        /// </summary>
        public static SQLiteConnection GetDatabaseConnection(string dbName = DB_NAME)
        {
            // Komande da se konektuje na bazu
            return new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, dbName), true); // connection to database
        }

        /// <summary>
        /// Writes each asset with InsertOrReplace, so a row whose primary key already exists is
        /// overwritten instead of duplicated. Returns the number of items processed, e.g. 250 for a
        /// 250-item collection, or -1 if anything throws. Rows written before a failure are kept,
        /// because no transaction wraps the loop.
        /// </summary>
        public int SaveDataToLocalDatabase(ObservableCollection<Models.OsnovnaSredstva> data)
        {
            int BrojRekord = 0;
            try
            {
                using (var conn = GetDatabaseConnection(DB_NAME))
                {
                    // Ensures the table exists on this separate connection, independent of whether
                    // table creation in the constructor succeeded.
                    conn.CreateTable<Models.OsnovnaSredstva>();
                    foreach (var item in data)
                    {
                        conn.InsertOrReplace(item);
                        BrojRekord++;
                    }
                }

                return BrojRekord;
            }
            catch (Exception ex)
            {

                return -1;
            }
        }
        /// <summary>
        /// Returns every asset row; GetOsnovnaSredstva and OsGetItems run the same query.
        /// </summary>
        public async Task<List<OsnovnaSredstva>> GetOsSredstva()
        {
            return await _connection.Table<OsnovnaSredstva>().ToListAsync();
        }
        public async Task<List<OsnovnaSredstva>> GetOsnovnaSredstva()
        {
            return await _connection.Table<OsnovnaSredstva>().ToListAsync();
        }
        public async Task<bool> ObrisiSvaSredstvaAsync(string TipSredstva)
        {
            try
            {
                // Deletes only the assets of the given category, passed as a parameter; rows of
                // other categories stay.
                await _connection.ExecuteAsync("DELETE FROM OsnovnaSredstva WHERE KategorijaSS = ?", TipSredstva);
                return true; // Uspešno obrisan svi artikli
            }
            catch (Exception ex)
            {
                return false; // Neuspešno obrisan svi artikli
            }
        }
        public async Task<List<TblPopisHeader>> GetPopisHeadersFromDB()
        {
            return await _connection.Table<TblPopisHeader>().ToListAsync();
        }
        /// <summary>
        /// The next inventory list number is the highest stored Broj plus one, e.g. stored numbers
        /// 3, 7 and 5 give 8. With no headers MAX yields NULL; the line after the query turns a 0
        /// result into 1, so numbering starts at 1.
        /// </summary>
        public async Task<int> GetNewBrojPopisaFromHeadersAsync()
        {
            string sqlQuery = @"SELECT MAX(COALESCE(h.Broj, 0)) + 1 as Broj FROM TblPopisHeader h";
            int largestBroj = await _connection.ExecuteScalarAsync<int>(sqlQuery);
            largestBroj = (largestBroj == 0) ? 1 : largestBroj;
            return largestBroj;
        }
        /// <summary>
        /// Each header is joined to its items and its location: BrojStavki counts the items,
        /// BrojPoslatih sums their poslato flags with NULL treated as 0, and LOKACIJA holds the
        /// location name. Left joins keep headers without items or location, which get 0 for both
        /// counts and a null location. The newest date comes first, and within one date the highest
        /// number.
        /// </summary>
        public async Task<List<TblPopisHeader>> GetHeadersWithItemCountAsync()
        {
            string sql = @"
                        SELECT h.ID, h.Broj, h.Datum, h.Zakljucano, h.Poslato, h.Opis, COUNT(i.ID) as BrojStavki, h.broj_liste_server, h.godina,
                               h.IdMestaPopisa, h.mestopopisa, SUM(coalesce(i.poslato,0)) as BrojPoslatih, h.kategorijaSS,
                               l.NazivLokacije as LOKACIJA
                        FROM TblPopisHeader h LEFT JOIN TblPopisItem i ON h.id = i.IDHeader
                                              LEFT JOIN Lokacije l ON l.id = h.IdLokacije 
                        GROUP BY h.ID, h.Broj, h.Datum, h.Zakljucano, h.Poslato, h.Opis 
                        ORDER BY h.datum desc, h.broj desc";
            return await _connection.QueryAsync<TblPopisHeader>(sql);
        }
        public async Task<int> CountRecordsOS()
        {
            return await _connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM OsnovnaSredstva ");
        }

        public async Task<int> InsertPopisHeader(TblPopisHeader popisheader)
        {
            int noSavedRec = 0;
            try
            {
                noSavedRec = await _connection.InsertAsync(popisheader);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return noSavedRec;
        }
        public async Task<int> UpdatePopisHeader(TblPopisHeader popisheader)
        {
            return await _connection.UpdateAsync(popisheader);
        }
        /// <summary>
        /// Returns null when no header has that ID; GetPopisItemById behaves the same way for
        /// items.
        /// </summary>
        public async Task<TblPopisHeader> GetPopisHeaderById(int aIDPopisa)
        {
            return await _connection.Table<TblPopisHeader>().Where(item => item.ID == aIDPopisa).FirstOrDefaultAsync();
        }
        public async Task<TblPopisItem> GetPopisItemById(int aIDPopisa)
        {
            return await _connection.Table<TblPopisItem>().Where(item => item.ID == aIDPopisa).FirstOrDefaultAsync();
        }
        public async Task<List<OsnovnaSredstva>> OsGetItems()
        {
            return await _connection.Table<OsnovnaSredstva>().ToListAsync();
        }
        /// <summary>
        /// Creates the asset table first, so this read also works if the table is missing, for
        /// example after table creation failed in the constructor.
        /// </summary>
        public async Task<List<OsnovnaSredstva>> OsGetItemsAsync()
        {
            await _connection.CreateTableAsync<OsnovnaSredstva>();
            return await _connection.Table<OsnovnaSredstva>().ToListAsync();
        }
        /// <summary>
        /// The scanned code is tried first as an inventory number and only then as a bar code; the
        /// first match wins, so an inventory-number match hides an asset whose bar code is the same
        /// text. Returns null when neither matches or when a query throws.
        /// </summary>
        public async Task<OsnovnaSredstva> GetOsSredstvaByInvetarniBroj(string barkod)
        {
            try
            {
                // Find the first item that matches the barkod (inventarskiBroj)
                var nasaoPoInvBroju = await _connection.Table<OsnovnaSredstva>()
                                            .Where(x => x.inventarskiBroj == barkod)
                                            .FirstOrDefaultAsync();

                if (nasaoPoInvBroju != null && nasaoPoInvBroju.inventarskiBroj == barkod)
                {
                    return nasaoPoInvBroju;
                }
                else
                {
                    var nasaoPoBarBroju = await _connection.Table<OsnovnaSredstva>()
                                            .Where(x => x.bar_kod == barkod)
                                            .FirstOrDefaultAsync();

                    if (nasaoPoBarBroju != null && nasaoPoBarBroju.bar_kod == barkod)
                    {
                        return nasaoPoBarBroju;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        public async Task<int> CreateOsSredstva(TblPopisItem popisStavke)
        {
            return await _connection.InsertAsync(popisStavke);
        }
        public async Task<int> UpdateOsSredstva(TblPopisItem popisStavke)
        {
            return await _connection.UpdateAsync(popisStavke);
        }
        public async Task<int> DeleteOsSredstva(TblPopisItem popisStavke)
        {
            return await _connection.DeleteAsync(popisStavke);
        }
        /// <summary>
        /// Returns the number of deleted rows, or 0 when no item has that ID.
        /// </summary>
        public async Task<int> DeletePopisItemById(int id)
        {
            var item = await _connection.Table<TblPopisItem>().Where(item => item.ID == id).FirstOrDefaultAsync();
            if (item != null)
            {
                return await _connection.DeleteAsync(item); // Operacija brisanja u bazi
            }
            return 0;
        }
        public async Task<List<TblPopisItem>> GetPopisItemsFromDB()
        {
            return await _connection.Table<TblPopisItem>().ToListAsync();
        }
        public async Task<List<TblPopisItem>> GetPoslednjaTriArtiklaAsync(int IdPopisa)
        {
            // This returns the three most recently timed items of the list.
            var popisniArtikli = await _connection.Table<TblPopisItem>().Where(item => item.IDHEADER == IdPopisa).
                                    OrderByDescending(a => a.VREME).Take(3).ToListAsync();
            return popisniArtikli;
        }
        /// <summary>
        /// Counts the items of one list header; a header with no items gives 0.
        /// </summary>
        public async Task<int> CountRecords(int IdHeadera)
        {
            return await _connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM TblPopisItem where IDHEADER=?", IdHeadera);
        }
        /// <summary>
        /// Orders the newest items first by descending ID, not by time.
        /// </summary>
        public async Task<List<TblPopisItem>> GetPopisnaListaById(int aIDPopisa)
        {
            var popisniArtikli = await _connection.Table<TblPopisItem>().Where(item => item.IDHEADER == aIDPopisa).
                                    OrderByDescending(a => a.ID).ToListAsync();
            return popisniArtikli;
        }
        /// <summary>
        /// Arguments follow the placeholder order: first the new POSLATO value, then the item ID.
        /// Returns 0 when no item has that ID.
        /// </summary>
        public async Task<int> UpdateItemsById(int idItem, int poslato)
        {
            string sql = "UPDATE TblPopisItem SET POSLATO = ? WHERE ID = ?";
            int rows = await _connection.ExecuteAsync(sql, poslato, idItem);
            return rows; // Broj ažuriranih redova
        }
        /// <summary>
        /// Unlike most methods here, a failure is logged and then rethrown to the caller.
        /// </summary>
        public async Task<int> UpdateItemBarcode(int idItem, string barkod, string napomena)
        {
            try
            {
                string sql = "UPDATE TblPopisItem SET BARKOD = ?, NAPOMENA=? WHERE ID = ?"; // SQL upit sa placeholderima za parametre

                int rows = await _connection.ExecuteAsync(sql, barkod, napomena, idItem); // Prosleđivanje parametara u formatu

                return rows; // Broj ažuriranih redova
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error during update: " + ex.Message); // Logovanje eventualne greške
                throw;
            }
        }
        /// <summary>
        /// Finds the item recorded for a given asset within a given list; null when that asset is
        /// not yet on the list.
        /// </summary>
        public async Task<TblPopisItem> GetItemsById(int idSredstva, int IdPopisa)
        {
            return await _connection.Table<TblPopisItem>().Where(item => item.ID_SREDSTVA == idSredstva && item.IDHEADER == IdPopisa).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Compares the asset register with one list. The first part (rb 1) returns every asset
        /// assigned to place IdMestaPopisa, joined to the list's item when the list belongs to that
        /// same place; an asset not counted yet comes back with null item columns. The second part
        /// (rb 2) adds items of the list that were counted at a place other than the list's own.
        /// UNION drops duplicate rows across both parts.
        /// </summary>
        public async Task<List<mdProveraPopisa>> UporediListeAsync(int ID, int IdMestaPopisa)
        {
            string sql = @"SELECT 1 as rb, o.idSredstva, o.inventarskiBroj, o.bar_kod, o.nazivOsnovnogSredstva, o.kolicina, 
                           o.sifraLokacije, o.kategorijaSS, o.nazivLokacije, o.nazivMestaPopisa, 
                          o.idPopisnoMesto, i.id_sredstva, round(i.kolicina_popis,0) as kolicina_popis, round(i.kolicina,0), i.idlokacije, i.idmestapopisa as idmestapopisa_item, 
                          h.IdMestaPopisa as idmestapopisa_header
                   FROM OsnovnaSredstva o 
                   LEFT JOIN TblPopisHeader h ON h.id = ? and O.idPopisnoMesto = h.idMestaPopisa
                               LEFT JOIN TblPopisItem i ON i.id_sredstva = o.idsredstva and i.idheader = h.id
                WHERE o.idPopisnoMesto=? UNION 
                SELECT 2 as rb, o.idSredstva, o.inventarskiBroj, o.bar_kod, o.nazivOsnovnogSredstva, o.kolicina, 
                       o.sifraLokacije, o.kategorijaSS, o.nazivLokacije, o.nazivMestaPopisa, 
                       o.idPopisnoMesto, i.id_sredstva, i.kolicina_popis, i.kolicina, i.idlokacije, i.idmestapopisa as idmestapopisa_item, h.IdMestaPopisa as idmestapopisa_header
                FROM TblPopisItem i
                JOIN TblPopisHeader h ON h.id = i.IDHEADER and i.idmestapopisa <> h.idMestaPopisa 
                JOIN OsnovnaSredstva o on i.ID_SREDSTVA = o.idSredstva
                WHERE i.idheader =? order by i.idmestapopisa, i.id_sredstva asc ";
            // The three placeholders take the list ID, the place ID, then the list ID again, in
            // that order.
            return await _connection.QueryAsync<Models.mdProveraPopisa>(sql, ID, IdMestaPopisa, ID);
        }

        /// <summary>
        /// Returns the inserted row count, or 0 if the insert throws; the error is only logged.
        /// </summary>
        public async Task<int> InsertTblSettings(TblSettings settings)
        {
            int noSavedRec = 0;
            try
            {
                noSavedRec = await _connection.InsertAsync(settings);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return noSavedRec;
        }

        public async Task<TblSettings> GetSettingsAsync()
        {
            return await _connection.Table<TblSettings>().FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same query as GetSettingsAsync: the first settings row, or null when the table is empty.
        /// </summary>
        public async Task<TblSettings> GetSettingsInitially()
        {
            var existingSettings = await _connection.Table<TblSettings>().FirstOrDefaultAsync();
            return existingSettings;
        }
        public async Task<int> CountRecordsSettings()
        {
            return await _connection.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM TblSettings");
        }
        /// <summary>
        /// Keeps a single settings row. When one exists, its Id is copied onto the passed object so
        /// the update overwrites that row, e.g. an incoming object with Id 0 and a stored row with
        /// Id 1 updates row 1. With no stored row the object is inserted.
        /// </summary>
        public async Task<int> UpdateSettings(TblSettings settings)
        {
            var existingSettings = await GetSettingsAsync();
            if(existingSettings != null)
            {
                settings.Id = existingSettings.Id;
                return await _connection.UpdateAsync(settings);
            }
            else
            {
                return await _connection.InsertAsync(settings);
            }
        }

        public async Task<int> DeleteSettings(TblSettings settings)
        {
            return await _connection.DeleteAsync(settings);
        }
        /// <summary>
        /// Empties the settings table and returns the number of rows removed.
        /// </summary>
        public async Task<int> DeleteAllSettingsAsync()
        {
            return await _connection.DeleteAllAsync<TblSettings>();
        }

        /// <summary>
        /// Inserts one worker at a time. If an insert throws, the loop stops, an alert is shown
        /// when a main page exists, and the count so far is returned, e.g. 4 when the fifth insert
        /// fails; the rows already inserted stay saved.
        /// </summary>
        public async Task<int> InsertTblRadnici(List<Radnik> radnici)
        {
            int BrojRekord = 0;
            try
            {
                foreach (var item in radnici)
                {
                    await _connection.InsertAsync(item);
                    BrojRekord += 1;
                }
            }
            catch (Exception ex)
            {
                if (Application.Current?.MainPage != null)
                {
                    await Application.Current.MainPage.DisplayAlert("Greska!!", ex.Message, "Ok");
                }
            }
            return BrojRekord;
        }

        public async Task<bool> ObrisiSveRadnikeAsync()
        {
            try
            {
                await _connection.DeleteAllAsync<Models.Radnik>();
                return true; // Uspešno obrisani su svi radnici
            }
            catch (Exception ex)
            {
                return false; // Neuspešno obrisani su svi radnici
            }
        }

        /// <summary>
        /// Same counting and stop-on-error behaviour as InsertTblRadnici, with the alert shown
        /// through the main page.
        /// </summary>
        public async Task<int> InsertMestaPopisa(List<MestoPopisa> mestaPopisa)
        {
            int BrojRekord = 0;
            try
            {
                foreach (var item in mestaPopisa)
                {
                    await _connection.InsertAsync(item);
                    BrojRekord += 1;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Greska!!", ex.Message, "Ok");
            }
            return BrojRekord;
        }

        /// <summary>
        /// Same pattern for locations: returns how many were inserted before any error.
        /// </summary>
        public async Task<int> InsertLokacije(List<Lokacije> lokacije)
        {
            int brojRekord = 0;
            try
            {
                foreach (var item in lokacije)
                {
                    await _connection.InsertAsync(item);
                    brojRekord += 1;
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Greska!!", ex.Message, "Ok");
            }
            return brojRekord;
        }

        public async Task<bool> ObrisiSvaMestaPopisaAsync()
        {
            try
            {
                await _connection.DeleteAllAsync<Models.MestoPopisa>();
                return true; // Uspešno obrisana sva mesta popisa
            }
            catch (Exception ex)
            {
                return false; // Neuspešno brisanje mesta popisa
            }
        }
        /// <summary>
        /// Filters inventory places by SifraLokacije, compared with the given location ID.
        /// </summary>
        public async Task<List<MestoPopisa>> GetMestaPopisaFromDB(int IdLokacije)
        {
            return await _connection.Table<MestoPopisa>().Where(i => i.SifraLokacije == IdLokacije).ToListAsync();
        }

        /// <summary>
        /// All conditions must hold, so a null name or a null location ID matches nothing and
        /// yields an empty list. Name matching ignores case and accepts any substring, e.g. "skl"
        /// finds "Skladiste 2".
        /// </summary>
        public async Task<List<MestoPopisa>> PretraziMestoPopisaAsync(string naziv, int? idLokacije = null)
        {
            var list = await _connection.Table<MestoPopisa>().Where(m => naziv != null && m.Naziv.ToLower().Contains(naziv.ToLower()) && idLokacije != null && m.SifraLokacije == idLokacije)
                .ToListAsync();
            return list;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a location matches when its name contains the
        /// text, ignoring case, or when its Id equals id. With both arguments null the result is
        /// empty.
        /// </summary>
        public async Task<List<Lokacije>> PretraziLokacijeAsync(string naziv, int? id = null)
        {
            var list = await _connection.Table<Lokacije>().Where(m => naziv != null && m.NazivLokacije.ToLower().Contains(naziv.ToLower()) || id != null && m.Id == id)
                .ToListAsync();
            return list;
        }

        /// <summary>
        /// Builds the location table from the inventory places: each distinct SifraLokacije and
        /// NazivLokacije pair becomes a location with that code as its Id. A pair is inserted only
        /// if no location already has both the same Id and the same name. Returns how many were
        /// added, e.g. 0 on a second run with unchanged places.
        /// </summary>
        public async Task<int> GetDistinctLokacije()
        {
            // Dohvatanje jedinstvenih lokacija prema SifraLokacije
            string sqlQuery = "SELECT DISTINCT SifraLokacije as Id, NazivLokacije FROM MestoPopisa";
            var lokacije = await _connection.QueryAsync<Lokacije>(sqlQuery);
            int brojLokacija = 0;

            // Provera da li vec postoji lokacija u tabeli Lokacije
            foreach (var lokacija in lokacije)
            {
                var existingLokacija = await _connection.Table<Lokacije>()
                                                        .FirstOrDefaultAsync(l => l.Id == lokacija.Id && l.NazivLokacije == lokacija.NazivLokacije); // Proveravamo oba polja (Id i Naziv)

                if (existingLokacija == null)
                {
                    // Ako ne postoji, dodaj novu lokaciju u tabelu Lokacije
                    await _connection.InsertAsync(lokacija);
                    brojLokacija++;
                }
            }

            return brojLokacija;

        }

        /// <summary>
        /// Logs and swallows any insert error, returning 0 in that case.
        /// </summary>
        public async Task<int> InsertPopisanaArtikli(PopisaniArtikli popisaniArtikli)
        {
            int noSavedRec = 0;
            try
            {
                noSavedRec = await _connection.InsertAsync(popisaniArtikli);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return noSavedRec;
        }
        /// <summary>
        /// Returns the extra items of one list, newest ID first.
        /// </summary>
        public async Task<List<PopisaniArtikli>> GetPosebniArtikliById(int aIDPopisa)
        {
            var posebniArtikli = await _connection.Table<PopisaniArtikli>().Where(item => item.IdPopisa == aIDPopisa).
                                    OrderByDescending(a => a.Id).ToListAsync();
            return posebniArtikli;
        }
        /// <summary>
        /// Same parameter order as UpdateItemsById: the Poslato value first, then the row ID.
        /// </summary>
        public async Task<int> UpdatePopisaniArtikliById(int idItem, int poslato)
        {
            string sql = "UPDATE PopisaniArtikli SET Poslato = ? WHERE ID = ?";
            int rows = await _connection.ExecuteAsync(sql, poslato, idItem);
            return rows; // Broj ažuriranih redova
        }
        /// <summary>
        /// The pooled connection is closed first, so the next SqliteDBService opens a new, empty
        /// database.
        /// </summary>
        public void DeleteDatabase()
        {
            _connection.CloseAsync().Wait();
            // Dohvatanje putanje do baze podataka
            string dbPath = Path.Combine(FileSystem.AppDataDirectory, DB_NAME);

            // Provera da li baza postoji
            if (File.Exists(dbPath))
            {
                // A failed delete is only written to the console, not thrown to the caller.
                try
                {
                    // Brisanje baze podataka
                    File.Delete(dbPath);
                    Console.WriteLine("Baza podataka je uspešno obrisana.");
                }
                catch (Exception ex)
                {
                    // Ispis greške ako brisanje ne uspe
                    Console.WriteLine($"Greška pri brisanju baze podataka: {ex.Message}");
                }
            }
            else
            {
                Console.WriteLine("Baza podataka nije pronađena.");
            }
        }
    }
}
