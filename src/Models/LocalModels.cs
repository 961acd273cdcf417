/*
 * Defines the records the scanner app keeps in SQLite and the shapes it sends to or reads from the
 * server: settings, asset lists, count headers and items, Radnik and MestoPopisa records, and
 * free-form scanned articles. SQLite attributes mark the primary keys, the auto-increment IDs and
 * the indexed lookup columns. The DTO and Root classes mirror JSON replies, and OsServices copies
 * them into the stored classes, for example RadnikDTO into Models.Radnik and MestoPopisaDTO into
 * MestoPopisa. Two read-only properties, KolicinaMenjaBoju and StatusStavke, work out a state
 * string from other fields of the same row.
 */
using System;
using System.Collections.Generic;
using CodeScanner;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;
using System.Text.Json.Serialization;

// All the code in this file is included in all platforms.
namespace Models
{
    //POSTAVKE
    public class TblSettings
    {


        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }
        public string URL { get; set; }
        public string PORT { get; set; }
        public string barcodeData { get; set; }
        public string barcodeBC { get; set; }
        public string barcodeItent { get; set; }
        public string barcodeCategory { get; set; }
        public int Godina { get; set; }


        public TblSettings()
        {

        }
    }

    //OS
    public class OsModel
    {
        /// <summary>
        /// The ProveraOS barcode lookup deserializes its reply into a list of these. Newtonsoft
        /// matches property names to the reply's fields without regard to case.
        /// </summary>
        public string KOD { get; set; }
        public string SIFRA_ROBE { get; set; }
        public string ARTIKAL { get; set; }
        public string JM { get; set; }
        public string BARKOD { get; set; }

        public OsModel()
        {

            
        }
    }
    public class RootOsnovnaSredstva
    {
        /// <summary>
        /// Must match the reply's data array. GetListaOsnovnihSredstavasAsync returns this list as
        /// it is.
        /// </summary>
        public List<OsnovnaSredstva> data { get; set; }
    }

    public class OsnovnaSredstva
    {
        /// <summary>
        /// Not auto-incremented, so the row keeps the id the server sent.
        /// </summary>
        [SQLite.PrimaryKey]
        public int idSredstva { get; set; }
        public string kategorijaSS { get; set; }
        [SQLite.Indexed]
        public string inventarskiBroj { get; set; }
        [SQLite.Indexed]
        public int? sifraLokacije { get; set; }
        [SQLite.Indexed]
        public string nazivLokacije { get; set; }
        [SQLite.Indexed]
        public int? idPopisnoMesto { get; set; }
        [SQLite.Indexed]
        public string lokacijaMestoPopisa { get; set; }
        [SQLite.Indexed]
        public string nazivMestaPopisa { get; set; }
        [SQLite.Indexed]
        public string nazivOsnovnogSredstva { get; set; }
        public int kolicina { get; set; }
        public string jedinicaMere { get; set; }
        public string oznakaAmortizacioneGrupe { get; set; }
        public string kontoNabavke { get; set; }
        public string datumNabavke { get; set; }
        public int godina { get; set; }
         [SQLite.Indexed]
        public string bar_kod { get; set; }
    }
    //OSNOVNA SREDSTVA
    public class TblPopisHeader
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int ID { get; set; }
        public int GODINA { get; set; }
        public int IDERP { get; set; } //id mesta popisa
        public string kategorijaSS { get; set; }
        public int SIFRA_RADNIKA { get; set; }
        public int BROJ { get; set; }
        /// <summary>
        /// SendHeaderPopis takes the year it sends and both list dates from DATUM, not from GODINA.
        /// </summary>
        public DateTime DATUM { get; set; }
        /// <summary>
        /// Must be non-null when the header is sent. SendHeaderPopis calls OPIS.ToString() outside
        /// its try block.
        /// </summary>
        public string OPIS { get; set; }
        public int ZAKLJUCANO { get; set; }
        public int POSLATO { get; set; }
        public DateTime VREME { get; set; }
        public int BrojStavki { get; set; }
        public int BROJ_LISTE_SERVER { get; set; }
        [Indexed] public int IdLokacije { get; set; }
        public string LOKACIJA { get; set; }
        [Indexed]public int IdMestaPopisa { get; set; }
        public string MESTOPOPISA { get; set; }
        public int BrojPoslatih { get; set; }

        /// <summary>
        /// Compares BrojStavki with BrojPoslatih. For example, 5 and 3 give Less and 5 and 5 give
        /// Equal. Both 0 and 0 and 3 and 5 fall through to Greater, so a header with no items also
        /// reads Greater.
        /// </summary>
        public string KolicinaMenjaBoju
        {
           get
            {
                if(BrojStavki > BrojPoslatih)
                {
                    return "Less";
                }
                else if(BrojStavki == BrojPoslatih && BrojStavki!=0)
                {
                    return "Equal";
                }
                else
                {
                    return "Greater";
                }
            }
          
        }
    }

    public class TblPopisItem: INotifyPropertyChanged
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int ID { get; set; }
        [SQLite.Indexed]
        public int IDHEADER { get; set; }
        public int GODINA { get; set; }
        public string kategorijaSS { get; set; }
        [Indexed]
        public int ID_SREDSTVA { get; set; }
        [SQLite.Indexed]
        public string INVENTARNI_BROJ { get; set; }
        [Indexed]
        public string BARKOD { get; set; }
        [SQLite.Indexed]
        public string SREDSTVO { get; set; }
        public string JM { get; set; }
        /// <summary>
        /// SendItemPopis sends KOLICINA as kolicinaKnjigovodstvo and KOLICINA_POPIS as
        /// kolicinaPopis.
        /// </summary>
        public double KOLICINA { get; set; }
        public double KOLICINA_POPIS { get; set; }
        public DateTime VREME { get; set; }
        public int SIFRA_RADNIKA { get; set; }
        public int ZAKLJUCANO { get; set; }
        /// <summary>
        /// SendItemPopis skips an item whose POSLATO is 1 and does not set this field itself.
        /// </summary>
        public int POSLATO { get; set; }
        public int OBRISANO { get; set; }
        [Indexed]
        public int IDMESTAPOPISA { get; set; }
        [Indexed]
        public int IDLOKACIJE { get; set; }
        //Dodajem rashod
        public int RASHOD { get; set; }
        //Dodajem napomenu
        public string? NAPOMENA { get; set; }


        /// <summary>
        /// sqlite-net maps every public read-write property to a column, so these two file names
        /// are stored with each row.
        /// </summary>
        public string ImageSourceSigned { get; set; } = "green_check24.png";
        public string ImageSourceNotSigned { get; set; } = "minus_24.png";



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the caller's name, so a setter can call this
        /// with no argument. The ?. skips raising the event when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One entry of the radnici reply. UpisiRadnikeUBazuAsync copies it into Models.Radnik and puts
    /// Radnik into ImeRadnika.
    /// </summary>
    public class RadnikDTO
    {
        public int SifraRadnika { get; set; }
        public string Radnik { get; set; }
        public string RadnikKey { get; set; }
        public string RadnikValue { get; set; }
    }

    public class RadnikRoot
    {
        public List<RadnikDTO> Data { get; set; }
    }

    /// <summary>
    /// Has the same name as LoginModels.Radnik. OsServices imports both namespaces, so it must
    /// write Models.Radnik. This class has no primary key attribute.
    /// </summary>
    public class Radnik
    {
        [SQLite.Indexed]
        public int SifraRadnika { get; set; }
        public string ImeRadnika { get; set; }
        [SQLite.Indexed]
        public string RadnikKey { get; set; }
        [SQLite.Indexed]
        public string RadnikValue { get; set; }
    }
    

    //MestoPopisa
    public class MestoPopisaDTO
    {
        /// <summary>
        /// id becomes MestoPopisa.Id, the stored primary key.
        /// </summary>
        public int id { get; set; }
        public string naziv { get; set; }
        public int sifraLokacije { get; set; }
        public string nazivLokacije { get; set; }
    }
    public class MestaPopisaRoot
    {
        public List<MestoPopisaDTO> data { get; set; }
    }
    public class MestoPopisa
    {
        [SQLite.PrimaryKey]
        [SQLite.Indexed]
        public int Id { get; set; }

        [SQLite.Indexed]
        public string Naziv { get; set; }

        [SQLite.Indexed]
        public int SifraLokacije { get; set; }
        [SQLite.Indexed]
        public string NazivLokacije { get; set; }
    }
    public class Lokacije
    {
        [SQLite.PrimaryKey]
        public int Id { get; set; }
        public string NazivLokacije { get; set; }   
    }
    //Popisani Artikli
    public class PopisaniArtikli
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }

        public int IdPopisa { get; set; }

        [SQLite.Indexed]
        public string Kod { get; set; }

        [SQLite.Indexed]
        public string Artikal { get; set; }

        public string JedMere { get; set; }

        public string NazivLokacije { get; set; }

        public string MestoPopisa { get; set; }
        public double Kolicina { get; set; }
        public string Napomena { get; set; }

        [SQLite.Indexed]
        public string Barkod { get; set; }

        public DateTime Datum { get; set; }
        public int SifraRadnika { get; set; }
        /// <summary>
        /// SendItemPopisaniArtikli returns false without sending when Poslato is 1.
        /// </summary>
        public int Poslato { get; set; }
    }

    public class mdProveraPopisa
    {
        public int Rb { get; set; }
        public int idSredstva { get; set; }
        public string inventarskiBroj { get; set; }
        public string bar_kod { get; set; }
        public string nazivOsnovnogSredstva { get; set; }
        public string kolicina { get; set; }
        public string id_mesto_popisa { get; set; }
        public string sifraLokacije { get; set; }
        public string kategorijaSS { get; set; }
        public string nazivLokacije { get; set; }
        public string nazivMestaPopisa { get; set; }
        public string id_sredstva { get; set; }
        public string kolicina_popis { get; set; }
        public string idlokacije { get; set; }
        public int idPopisnoMesto { get; set; }
        public string idmestapopisa_item { get; set; }
        public string idmestapopisa_header { get; set; }

        /// <summary>
        /// Compares the place ids of the item and the header as strings. A null item id gives
        /// NijePopisano, "12" against "15" gives NijeNaMestuPopisa, and "12" against "12" gives
        /// Ispravno. Because the comparison is textual, "12" and "012" count as different.
        /// </summary>
        public string StatusStavke
        {
            get
            {
                if (idmestapopisa_item == null)
                {
                    return "NijePopisano";
                }
                else if (idmestapopisa_item != idmestapopisa_header)
                {
                    return "NijeNaMestuPopisa";
                }
                else
                {
                    return "Ispravno";
                }
         
            }
        }

       
    }
}
