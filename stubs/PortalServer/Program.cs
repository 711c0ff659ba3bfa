// Stands in for the solar vendor's portal REST API (v1 and v2 routes) so the WeldeBex app can be run and tested offline.
using System.Text.Encodings.Web;
using PortalServer;

// Command line: PortalServer <port> [data-file]
var port = int.Parse(args[0]);
var store = PortalStore.Load(args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(AppContext.BaseDirectory, "data.json"));

// The command line is ours alone: it is not handed to the host as configuration.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;    // PascalCase names as the portal writes them
    o.SerializerOptions.DictionaryKeyPolicy = null;
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping; // keep "°C" and "&deg;C" readable
});
var app = builder.Build();
var url = $"http://127.0.0.1:{port}";
app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine($"PortalServer listening on {url}"));

// Checks in the portal's order: service down (503), unknown credentials (401), foreign installation (404).
(IResult? Error, UserData? User, InstallationData? Inst) Check(HttpRequest req, string? id = null, bool needsService = false)
{
    if (needsService && !store.Service.Available) return (Results.StatusCode(503), null, null);
    var user = store.FindUser(req.Headers["UHASH"], req.Headers["PHASH"]);
    if (user == null) return (Results.StatusCode(401), null, null);
    if (id == null) return (null, user, null);
    var inst = int.TryParse(id, out var n) ? user.Installations.FirstOrDefault(i => i.Id == n) : null;
    return inst == null ? (Results.StatusCode(404), user, null) : (null, user, inst);
}

object Series(string userRef, string name, string unit, string type, IEnumerable<object> points) =>
    new { Points = points.ToList(), Unit = unit, UserRef = userRef, Name = name, Type = type, Visible = true };

object Point(DateTime x, double y) => new { x = Portal.Fmt(x), y };

var v1 = app.MapGroup("/api/v1");

// 1. The user's installations.
v1.MapGet("/installation/installations", (HttpRequest req) =>
{
    var (error, user, _) = Check(req);
    if (error != null) return error;
    return Results.Ok(user!.Installations.Select(i => new { ID = i.Id, Name = i.Name, GUID = i.Guid }));
});

// 2. Live power, battery and today's/yesterday's energy.
v1.MapGet("/installation/synoptic/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id, needsService: true);
    if (error != null) return error;
    var today = DateTime.Today;
    var now = DateTime.Now;
    var days = Portal.Days(inst!, today);
    if (days.Count == 0) return Results.Ok(new { Power = (object?)null, Battery = (object?)null, Energy = (object?)null });

    var todayDay = days.FirstOrDefault(d => d.Date == today);
    var newest = days[^1];
    var current = todayDay.Data != null
        ? Portal.Hours(today, todayDay.Data).ElementAt(now.Hour)
        : Portal.Hours(newest.Date, newest.Data).Last();
    var hasBattery = inst!.HasBattery;

    Energy DayEnergy(DateTime date, int hoursUpTo)
    {
        var day = days.FirstOrDefault(d => d.Date == date);
        return Energy.Of(day.Data == null ? Enumerable.Empty<Hour>() : Portal.Hours(date, day.Data).Take(hoursUpTo + 1));
    }
    var e = DayEnergy(today, now.Hour);
    var y = DayEnergy(today.AddDays(-1), 23);

    var power = new
    {
        HasSolar = true, Solar = Portal.R2(current.Solar), SolarUnit = "kW",
        HasInverter = true, GridGenset = Portal.R2(current.Grid), GridGensetUnit = "kW",
        Load = Portal.R2(current.Load), LoadUnit = "kW",
        HasBatteryStatusProcessor = hasBattery, Battery = Portal.R2(current.Battery), BatteryUnit = "kW",
        HasAcCoupling = false,
    };
    var battery = !hasBattery ? null : new
    {
        Power = Portal.R2(current.Battery), PowerUnit = "kW",
        Voltage = Portal.R2(inst.Battery!.Voltage), VoltageUnit = "V",
        Current = inst.Battery.Voltage == 0 ? 0 : Portal.R2(current.Battery * 1000 / inst.Battery.Voltage), CurrentUnit = "A",
        Soc = Portal.R2(current.Soc), SocUnit = "%",
        Temperature = Portal.R2(inst.Battery.Temperature), TemperatureUnit = "°C", TemperatureUnitHtml = "&deg;C",
        HasBatteryStatusProcessor = true,
    };
    var energy = new
    {
        HasSolar = true, Solar = Portal.R2(e.Solar), YesterdaySolar = Portal.R2(y.Solar), SolarUnit = "kWh",
        HasInverter = true, GridGenset = Portal.R2(e.Import), YesterdayGridGenset = Portal.R2(y.Import), GridGensetUnit = "kWh",
        Load = Portal.R2(e.Load), YesterdayLoad = Portal.R2(y.Load), LoadUnit = "kWh",
        HasBatteryStatusProcessor = hasBattery,
        BatteryCharge = Portal.R2(e.Charge), YesterdayBatteryCharge = Portal.R2(y.Charge), BatteryChargeUnit = "kWh",
        BatteryDischarge = Portal.R2(e.Discharge), YesterdayBatteryDischarge = Portal.R2(y.Discharge), BatteryDischargeUnit = "kWh",
        GridFeedingUnit = "kWh",
        HasAcCoupling = false,
    };
    return Results.Ok(new { Power = power, Battery = battery, Energy = energy });
});

// 3. Installation details; the description in the asked language, English where missing.
v1.MapGet("/installation/{id}", (HttpRequest req, string id, string? language) =>
{
    var (error, _, inst) = Check(req, id);
    if (error != null) return error;
    var i = inst!.Installer ?? new InstallerData();   // always an object: the app reads its fields unguarded
    return Results.Ok(new
    {
        ID = inst.Id, GUID = inst.Guid, Name = inst.Name, Connected = inst.Connected,
        Street = inst.Street, City = inst.City, Country = inst.Country,
        Description = Portal.Localized(inst.Description, language),
        HasNewServices = false, UtcOffset = inst.UtcOffset,
        Installer = new { i.Name, i.Street, i.City, i.Country, i.PhoneNumber, i.EmailAddress, i.Website },
    });
});

// 4. Pictures; every picture is in the one slice, End is exclusive.
v1.MapGet("/installation/pictures/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id);
    if (error != null) return error;
    var pictures = inst!.Pictures.Select(p => new { p.Filename, p.Data }).ToList();
    return Results.Ok(new
    {
        Pictures = pictures, NumberOfPicturesAvailable = pictures.Count,
        CurrentSlice = new { Start = 0, End = pictures.Count },
    });
});

// 5. Days with readings, newest first.
v1.MapGet("/datalog/available-dates/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id, needsService: true);
    if (error != null) return error;
    return Results.Ok(Portal.Days(inst!, DateTime.Today).Select(d => Portal.Fmt(d.Date)).Reverse());
});

// 6. Hourly power series over the range.
v1.MapGet("/datalog/system-power/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id, needsService: true);
    if (error != null) return error;
    var (from, to) = Portal.Range(req);
    var hours = Portal.Days(inst!, DateTime.Today)
        .SelectMany(d => Portal.Hours(d.Date, d.Data))
        .Where(h => h.Time >= from && h.Time <= to).ToList();
    IEnumerable<object> Pts(Func<Hour, decimal> f) => hours.Select(h => Point(h.Time, Portal.R2(f(h))));
    var series = new List<object>
    {
        Series("17999", "Solar", "kW", "line", Pts(h => h.Solar)),
        Series("3101", "Consumption", "kW", "line", Pts(h => h.Load)),
        Series("3119", "Grid", "kW", "line", Pts(h => h.Grid)),
    };
    if (inst!.HasBattery)
    {
        series.Add(Series("7032", "Battery", "kW", "line", Pts(h => h.Battery)));
        series.Add(Series("17990", "Battery SOC", "%", "line", Pts(h => h.Soc)));
    }
    return Results.Ok(series);
});

// 7. Daily energy series over the range.
v1.MapGet("/datalog/system-energy/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id, needsService: true);
    if (error != null) return error;
    var (from, to) = Portal.Range(req);
    var days = Portal.Days(inst!, DateTime.Today)
        .Where(d => Portal.DayInRange(d.Date, from, to))
        .Select(d => (d.Date, Energy: Energy.Of(Portal.Hours(d.Date, d.Data)))).ToList();
    IEnumerable<object> Pts(Func<Energy, decimal> f) => days.Select(d => Point(d.Date, Portal.R2(f(d.Energy))));
    var series = new List<object>
    {
        Series("17996", "Solar production", "kWh", "bar", Pts(e => e.Solar)),
        Series("3083", "Consumption", "kWh", "bar", Pts(e => e.Load)),
        Series("3081", "Grid import", "kWh", "bar", Pts(e => e.Import)),
        Series("17994", "Grid feed-in", "kWh", "bar", Pts(e => e.FeedIn)),
    };
    if (inst!.HasBattery)
    {
        series.Add(Series("17992", "Battery charge", "kWh", "bar", Pts(e => e.Charge)));
        series.Add(Series("17993", "Battery discharge", "kWh", "bar", Pts(e => e.Discharge)));
    }
    return Results.Ok(series);
});

// 8. Self-sufficiency over the reading days of the range.
v1.MapGet("/datalog/system-autarky/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id, needsService: true);
    if (error != null) return error;
    var (from, to) = Portal.Range(req);
    var days = Portal.Days(inst!, DateTime.Today).Where(d => Portal.DayInRange(d.Date, from, to)).ToList();
    var e = Energy.Of(days.SelectMany(d => Portal.Hours(d.Date, d.Data)));
    var totalDays = (to.Date - from.Date).Days + 1;

    object Pie(string userRef, string name, double value) => Series(userRef, name, "%", "pie", new[] { Point(from, value) });
    object Info(string userRef, string name, string unit, DateTime x, double y) => Series(userRef, name, unit, "info", new[] { Point(x, y) });
    return Results.Ok(new List<object>
    {
        Pie("autarky-solar", "Autarky: solar", Portal.Pct(e.Load - e.Import, e.Load)),
        Pie("autarky-grid", "Autarky: grid", Portal.Pct(e.Import, e.Load)),
        Pie("self-solar-in-consumption", "Self-consumption: solar used", Portal.Pct(e.Solar - e.FeedIn, e.Solar)),
        Pie("self-solar-in-grid", "Self-consumption: solar fed in", Portal.Pct(e.FeedIn, e.Solar)),
        Pie("solar-coverage", "Solar coverage", Portal.Pct(e.Solar, e.Load)),
        Info("from-date", "From", "", from.Date, 0),
        Info("to-date", "To", "", to.Date, 0),
        Info("number-of-days", "Number of days", "days", from, totalDays),
        Info("missing-days", "Missing days", "days", from, totalDays - days.Count),
        Info("total-production", "Total production", "kWh", from, Portal.R2(e.Solar)),
        Info("total-consumption", "Total consumption", "kWh", from, Portal.R2(e.Load)),
    });
});

// 9. Messages in the range, newest first.
v1.MapGet("/messages/{id}", (HttpRequest req, string id) =>
{
    var (error, _, inst) = Check(req, id);
    if (error != null) return error;
    var (from, to) = Portal.Range(req);
    var today = DateTime.Today;
    return Results.Ok(inst!.Messages
        .Select(m => (Date: today.AddDays(m.Day) + m.TimeOfDay, m))
        .Where(t => t.Date >= from && t.Date <= to)
        .OrderByDescending(t => t.Date).ThenByDescending(t => t.m.Id)
        .Select(t => new
        {
            MessageId = t.m.Id, Date = Portal.Fmt(t.Date), t.m.Source, t.m.OptionalValue, t.m.Description,
            t.m.LevelId, t.m.LevelDescription, MessageTypeId = t.m.TypeId,
        }));
});

// 10. Deletes the calling user from the in-memory data.
v1.MapDelete("/user", (HttpRequest req) =>
{
    var (error, user, _) = Check(req);
    if (error != null) return error;
    store.RemoveUser(user!);
    return Results.StatusCode(200);
});

// 11. Service status, no authentication.
app.MapGet("/api/v2.0.0/serviceStatus/{language}/{service}", (string language, string service) =>
    Results.Ok(new
    {
        DateTime = Portal.Fmt(DateTime.Now),
        Status = store.Service.Available ? 0 : 1,
        Message = Portal.Localized(store.Service.Message, language) ?? "",
    }));

app.Run(url);
