// Stand-in for the company's ERP: the data it holds, seeded from erpdata.json (workers, count
// places with their locations, the asset register). Assets carry godinaPomak, their year relative
// to the current one, so the seed fits whatever year it is started in. State lives in memory.
using System.Text.Json;

namespace ErpServer
{
    public class ErpRadnik
    {
        public int Id { get; set; }
        public string KorisnickoIme { get; set; }
        public string Lozinka { get; set; }
        public string ImePrezime { get; set; }
        public string Email { get; set; }
    }

    public class ErpMestoPopisa
    {
        public int Id { get; set; }
        public string Naziv { get; set; }
        public int SifraLokacije { get; set; }
        public string NazivLokacije { get; set; }
    }

    public class ErpSredstvo
    {
        public int IdSredstva { get; set; }
        public string KategorijaSS { get; set; }
        public string InventarskiBroj { get; set; }
        public int? SifraLokacije { get; set; }
        public string NazivLokacije { get; set; }
        public int? IdPopisnoMesto { get; set; }
        public string LokacijaMestoPopisa { get; set; }
        public string NazivMestaPopisa { get; set; }
        public string NazivOsnovnogSredstva { get; set; }
        public int Kolicina { get; set; }
        public string JedinicaMere { get; set; }
        public string OznakaAmortizacioneGrupe { get; set; }
        public string KontoNabavke { get; set; }
        public string DatumNabavke { get; set; }
        public int Godina { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("bar_kod")]
        public string Bar_kod { get; set; }
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
        public int GodinaPomak { get; set; }
    }

    /// <summary>A count sheet created on the server, with the items sent to it.</summary>
    public class ErpPopisnaLista
    {
        public int BrojPopisneListe { get; set; }
        public JsonElement Zaglavlje { get; set; }
        public List<JsonElement> Stavke { get; } = new List<JsonElement>();
    }

    public class ErpData
    {
        public List<ErpRadnik> Radnici { get; set; } = new List<ErpRadnik>();
        public List<ErpMestoPopisa> MestaPopisa { get; set; } = new List<ErpMestoPopisa>();
        public List<ErpSredstvo> Sredstva { get; set; } = new List<ErpSredstvo>();
        public List<ErpPopisnaLista> PopisneListe { get; } = new List<ErpPopisnaLista>();
        public List<JsonElement> NepoznataSredstva { get; } = new List<JsonElement>();
        public HashSet<string> Tokeni { get; } = new HashSet<string>();

        public static ErpData Load(string path)
        {
            var data = JsonSerializer.Deserialize<ErpData>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
            foreach (var sredstvo in data.Sredstva)
            {
                sredstvo.Godina = DateTime.Today.Year + sredstvo.GodinaPomak;
                sredstvo.GodinaPomak = 0;
                var mesto = data.MestaPopisa.FirstOrDefault(m => m.Id == sredstvo.IdPopisnoMesto);
                if (mesto != null)
                {
                    sredstvo.SifraLokacije = mesto.SifraLokacije;
                    sredstvo.NazivLokacije = mesto.NazivLokacije;
                    sredstvo.NazivMestaPopisa = mesto.Naziv;
                    sredstvo.LokacijaMestoPopisa = mesto.NazivLokacije + " / " + mesto.Naziv;
                }
            }
            return data;
        }
    }
}
