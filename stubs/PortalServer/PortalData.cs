// Stands in for the solar vendor's portal API: the test data file, its users, and the figures worked out from their readings.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PortalServer;

public sealed class DataFile
{
    public ServiceSection Service { get; set; } = new();
    public List<UserData> Users { get; set; } = new();
}

public sealed class ServiceSection
{
    public bool Available { get; set; } = true;
    public Dictionary<string, string>? Message { get; set; }
}

public sealed class UserData
{
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public List<InstallationData> Installations { get; set; } = new();

    internal string UserHash = "";
    internal string PasswordHash = "";
}

public sealed class InstallationData
{
    public int Id { get; set; }
    public string? Guid { get; set; }
    public string? Name { get; set; }
    public string? Street { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? UtcOffset { get; set; }
    public bool Connected { get; set; }
    public Dictionary<string, string>? Description { get; set; }
    public InstallerData? Installer { get; set; }
    public List<PictureData> Pictures { get; set; } = new();
    /// <summary>Null when the installation has no battery.</summary>
    public BatteryData? Battery { get; set; }
    public List<DayData> Readings { get; set; } = new();
    public List<MessageData> Messages { get; set; } = new();

    public bool HasBattery => Battery != null;
}

public sealed class InstallerData
{
    public string? Name { get; set; }
    public string? Street { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PhoneNumber { get; set; }
    public string? EmailAddress { get; set; }
    public string? Website { get; set; }
}

public sealed class PictureData
{
    public string? Filename { get; set; }
    public string? Data { get; set; }
}

public sealed class BatteryData
{
    public decimal Voltage { get; set; }
    public decimal Temperature { get; set; }
}

public sealed class DayData
{
    /// <summary>Offset from today: 0 today, -1 yesterday.</summary>
    public int Day { get; set; }
    /// <summary>24 rows: [solar kW, load kW, battery kW, state of charge %].</summary>
    public decimal[][] Hours { get; set; } = Array.Empty<decimal[]>();
}

public sealed class MessageData
{
    public int Id { get; set; }
    public int Day { get; set; }
    public string Time { get; set; } = "00:00:00";
    public int TypeId { get; set; }
    public int LevelId { get; set; }
    public string? LevelDescription { get; set; }
    public int Source { get; set; }
    public string? OptionalValue { get; set; }
    public string? Description { get; set; }

    internal TimeSpan TimeOfDay;
}

/// <summary>One hourly reading; Grid is + import, - feed-in.</summary>
public readonly record struct Hour(DateTime Time, decimal Solar, decimal Load, decimal Battery, decimal Soc)
{
    public decimal Grid => Load + Battery - Solar;
}

/// <summary>Energies in kWh, each the sum of hourly kW values.</summary>
public sealed record Energy(decimal Solar, decimal Load, decimal Import, decimal FeedIn, decimal Charge, decimal Discharge)
{
    public static Energy Of(IEnumerable<Hour> hours)
    {
        decimal s = 0, l = 0, i = 0, f = 0, c = 0, d = 0;
        foreach (var h in hours)
        {
            s += h.Solar;
            l += h.Load;
            var g = h.Grid;
            if (g > 0) i += g; else f -= g;
            if (h.Battery > 0) c += h.Battery; else d -= h.Battery;
        }
        return new Energy(s, l, i, f, c, d);
    }
}

/// <summary>The users and service state loaded from the data file; users can be deleted at run time.</summary>
public sealed class PortalStore
{
    private readonly object gate = new();
    private readonly List<UserData> users;
    public ServiceSection Service { get; }

    private PortalStore(DataFile data)
    {
        users = data.Users;
        Service = data.Service ?? new ServiceSection();
    }

    public static PortalStore Load(string path)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        var data = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), options)!;
        foreach (var user in data.Users)
        {
            user.UserHash = Portal.Sha256Hex(user.Email.ToLowerInvariant());
            user.PasswordHash = Portal.Md5Hex(user.Password);
            foreach (var message in user.Installations.SelectMany(inst => inst.Messages))
                message.TimeOfDay = TimeSpan.Parse(message.Time, CultureInfo.InvariantCulture);
        }
        return new PortalStore(data);
    }

    /// <summary>The user whose hashes match the headers, or null.</summary>
    public UserData? FindUser(string? userHash, string? passwordHash)
    {
        lock (gate)
            return users.FirstOrDefault(u => u.UserHash == userHash && u.PasswordHash == passwordHash);
    }

    public void RemoveUser(UserData user)
    {
        lock (gate) users.Remove(user);
    }
}

public static class Portal
{
    public const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";

    public static string Sha256Hex(string s) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s)));
    public static string Md5Hex(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));

    public static string Fmt(DateTime d) => d.ToString(DateFormat, CultureInfo.InvariantCulture);

    public static double R2(decimal v) => (double)Math.Round(v, 2, MidpointRounding.AwayFromZero);

    /// <summary>a / b * 100, or 0 when b is 0.</summary>
    public static double Pct(decimal a, decimal b) => b == 0 ? 0 : R2(a / b * 100);

    /// <summary>The text for a language code ("fr", "fr-FR"), English where missing.</summary>
    public static string? Localized(Dictionary<string, string>? texts, string? language)
    {
        if (texts == null || texts.Count == 0) return null;
        var code = (language ?? "").Trim().Split('-', '_')[0].ToLowerInvariant();
        var map = new Dictionary<string, string>(texts, StringComparer.OrdinalIgnoreCase);
        if (code.Length > 0 && map.TryGetValue(code, out var text)) return text;
        return map.TryGetValue("en", out var en) ? en : texts.Values.First();
    }

    /// <summary>Parses from/to as sent by the app (local time, no zone).</summary>
    public static (DateTime From, DateTime To) Range(HttpRequest request) =>
        (ParseDate(request.Query["from"]), ParseDate(request.Query["to"]));

    private static DateTime ParseDate(string? s) => DateTime.ParseExact(s!, DateFormat, CultureInfo.InvariantCulture);

    /// <summary>The reading days of an installation as (midnight, data), oldest first.</summary>
    public static List<(DateTime Date, DayData Data)> Days(InstallationData inst, DateTime today) =>
        inst.Readings.OrderBy(d => d.Day).Select(d => (today.AddDays(d.Day), d)).ToList();

    public static IEnumerable<Hour> Hours(DateTime date, DayData day) =>
        day.Hours.Select((r, h) => new Hour(date.AddHours(h), r[0], r[1], r[2], r[3]));

    /// <summary>True when any part of the day [date, date + 1 day) lies in [from, to].</summary>
    public static bool DayInRange(DateTime date, DateTime from, DateTime to) => date <= to && date.AddDays(1) > from;
}
