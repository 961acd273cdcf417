// Stand-in for the company's ERP REST API: the routes the app calls, under /api, on 127.0.0.1.
// Usage: dotnet run --project stubs/ErpServer -- [--port 54000] [--data erpdata.json]
// The app's URL setting is then http://127.0.0.1:54000/api.
using System.Text.Json;
using ErpServer;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

int port = 54000;
string dataFile = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    if (args[i] == "--data") dataFile = args[i + 1];
}
var app = Erp.Build(port, dataFile);
await app.StartAsync();
Console.WriteLine("ERP stand-in: " + Erp.BaseUrl(app));
await app.WaitForShutdownAsync();

namespace ErpServer
{
    public static class Erp
    {
        /// <summary>The server on 127.0.0.1:port (0 takes a free port), not yet started.</summary>
        public static WebApplication Build(int port, string dataFile = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var data = ErpData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "erpdata.json"));
            builder.Services.AddSingleton(data);
            var app = builder.Build();
            var api = app.MapGroup("/api");
            var v1 = api.MapGroup("/v1").AddEndpointFilter(async (context, next) =>
            {
                var header = context.HttpContext.Request.Headers.Authorization.ToString();
                bool known;
                lock (data)
                {
                    known = header.StartsWith("Bearer ") && data.Tokeni.Contains(header.Substring(7));
                }
                return known ? await next(context) : Results.Unauthorized();
            });

            api.MapPost("/auth/radnik/login", (LoginRequest request) =>
            {
                var radnik = data.Radnici.FirstOrDefault(r => r.KorisnickoIme == request.Username && r.Lozinka == request.Password);
                if (radnik == null)
                {
                    return Results.Json(new { status = "error", message = "Pogresno korisnicko ime ili lozinka" }, statusCode: 401);
                }
                var token = Guid.NewGuid().ToString("N");
                lock (data)
                {
                    data.Tokeni.Add(token);
                }
                return Results.Ok(new
                {
                    status = "success",
                    message = "Uspesno prijavljivanje",
                    data = new { radnik = new { id = radnik.Id, korisnickoIme = radnik.KorisnickoIme, imePrezime = radnik.ImePrezime, email = radnik.Email }, token }
                });
            });

            v1.MapGet("/radnici-data", () => Results.Ok(new
            {
                data = data.Radnici.Select(r => new { sifraRadnika = r.Id, radnik = r.ImePrezime, radnikKey = r.KorisnickoIme, radnikValue = r.Lozinka })
            }));

            v1.MapPost("/spisak-osnovnih-sredstava", (SpisakRequest request) => Results.Ok(new
            {
                data = data.Sredstva.Where(s => s.Godina == request.Godina && s.KategorijaSS == request.Kategorija)
            }));

            v1.MapGet("/os-mesta-popisa", () => Results.Ok(new { data = data.MestaPopisa }));

            v1.MapPost("/os-popisne-liste", (JsonElement body) =>
            {
                int idMesta = Number(body, "idMestaPopisa"), idLokacije = Number(body, "idLokacije");
                if (!data.MestaPopisa.Any(m => m.Id == idMesta) || !data.MestaPopisa.Any(m => m.SifraLokacije == idLokacije))
                {
                    return Results.BadRequest(new { status = "error", message = "Nepoznato mesto popisa ili lokacija" });
                }
                lock (data)
                {
                    var lista = new ErpPopisnaLista { BrojPopisneListe = data.PopisneListe.Count + 1, Zaglavlje = body.Clone() };
                    data.PopisneListe.Add(lista);
                    Console.WriteLine($"Popisna lista {lista.BrojPopisneListe}: {body}");
                    return Results.Ok(new { status = "success", data = new { brojPopisneListe = lista.BrojPopisneListe } });
                }
            });

            v1.MapPost("/os-popisne-liste-stavke", (JsonElement body) =>
            {
                lock (data)
                {
                    var lista = data.PopisneListe.FirstOrDefault(l => l.BrojPopisneListe == Number(body, "brojPopisneListe"));
                    if (lista == null)
                    {
                        return Results.BadRequest(new { status = "error", message = "Nepoznata popisna lista" });
                    }
                    lista.Stavke.Add(body.Clone());
                    Console.WriteLine($"Stavka liste {lista.BrojPopisneListe}: {body}");
                    return Results.Ok(new { status = "success" });
                }
            });

            v1.MapPost("/os-popis-nepoznatih-sredstava", (JsonElement body) =>
            {
                lock (data)
                {
                    data.NepoznataSredstva.Add(body.Clone());
                }
                Console.WriteLine($"Nepoznato sredstvo: {body}");
                return Results.Ok(new { status = "success" });
            });

            return app;
        }

        /// <summary>The URL to enter in the app's settings, once the server has started.</summary>
        public static string BaseUrl(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/api";

        private static int Number(JsonElement body, string name) =>
            body.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
    }

    public record LoginRequest(string Username, string Password);

    public record SpisakRequest(int Godina, string Datum, string Kategorija);
}
