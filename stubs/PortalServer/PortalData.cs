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
        var options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };
        var data = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), options)
                   ?? throw new InvalidDataException("the file holds no data");
        var ids = new HashSet<int>();
        foreach (var user in data.Users)
        {
            if (string.IsNullOrEmpty(user.Email) || string.IsNullOrEmpty(user.Password))
                throw new InvalidDataException("every user needs an email and a password");
            user.UserHash = Portal.Sha256Hex(user.Email.ToLowerInvariant());
            user.PasswordHash = Portal.Md5Hex(user.Password);
            foreach (var inst in user.Installations)
            {
                if (!ids.Add(inst.Id))
                    throw new InvalidDataException($"installation id {inst.Id} is used twice");
                foreach (var day in inst.Readings)
                {
                    if (day.Hours.Length != 24 || day.Hours.Any(r => r.Length != 4))
                        throw new InvalidDataException($"installation {inst.Id}, day {day.Day}: expected 24 rows of 4 numbers");
                }
                if (inst.Readings.Select(d => d.Day).Distinct().Count() != inst.Readings.Count)
                    throw new InvalidDataException($"installation {inst.Id}: a day appears twice in readings");
                foreach (var m in inst.Messages)
                {
                    if (!TimeSpan.TryParseExact(m.Time, new[] { @"hh\:mm\:ss", @"hh\:mm" }, CultureInfo.InvariantCulture, out m.TimeOfDay))
                        throw new InvalidDataException($"message {m.Id}: time '{m.Time}' is not HH:mm:ss");
                }
            }
        }
        return new PortalStore(data);
    }

    /// <summary>The user whose hashes match the headers (hex compared without regard to case), or null.</summary>
    public UserData? FindUser(string? userHash, string? passwordHash)
    {
        if (string.IsNullOrEmpty(userHash) || string.IsNullOrEmpty(passwordHash))
            return null;
        lock (gate)
        {
            return users.FirstOrDefault(u =>
                string.Equals(u.UserHash, userHash.Trim(), StringComparison.OrdinalIgnoreCase) &&
                string.Equals(u.PasswordHash, passwordHash.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }

    public void RemoveUser(UserData user)
    {
        lock (gate) users.Remove(user);
    }
}

public static class Portal
{
    public const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";
    private static readonly string[] InputFormats =
        { DateFormat, "yyyy-MM-dd'T'HH:mm", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", "yyyy-MM-dd" };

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

    /// <summary>Parses from/to as sent by the app (local time, no zone). Null when missing, unreadable or inverted.</summary>
    public static (DateTime From, DateTime To)? Range(HttpRequest request)
    {
        if (!TryDate(request.Query["from"], out var from) || !TryDate(request.Query["to"], out var to) || to < from)
            return null;
        return (from, to);
    }

    private static bool TryDate(string? s, out DateTime value) =>
        DateTime.TryParseExact(s?.Trim(), InputFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);

    /// <summary>The reading days of an installation as (midnight, data), oldest first.</summary>
    public static List<(DateTime Date, DayData Data)> Days(InstallationData inst, DateTime today) =>
        inst.Readings.OrderBy(d => d.Day).Select(d => (today.AddDays(d.Day), d)).ToList();

    public static IEnumerable<Hour> Hours(DateTime date, DayData day) =>
        day.Hours.Select((r, h) => new Hour(date.AddHours(h), r[0], r[1], r[2], r[3]));

    /// <summary>True when any part of the day [date, date + 1 day) lies in [from, to].</summary>
    public static bool DayInRange(DateTime date, DateTime from, DateTime to) => date <= to && date.AddDays(1) > from;
}
