// A stand-in for the time tracker's server, not the server itself. It signs in the users of
// users.json beside it, hands out tokens, lists each user's projects and notes, and keeps the periods
// and screenshots that the client sends: a project's and a note's time are the sums of its periods.
// All but the screenshots is kept in memory and is gone when it stops.
using System.Collections.Concurrent;
using System.Text.Json;

var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")));
var tokens = new ConcurrentDictionary<string, User>();
var screenshotsPath = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "screenshots")).FullName;

var app = WebApplication.CreateBuilder(args).Build();

User SignedIn(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var user) ? user : null;
}

app.MapGet("api/ping", () => Results.Ok());

app.MapGet("Account/ForgotPassword/", () => Results.Content(
    "<html><body><h1>Forgot password?</h1><p>Ask your administrator to set a new one.</p></body></html>", "text/html"));

app.MapPost("Token", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var user = users.FirstOrDefault(x => x.Email == form["username"] && x.Password == form["password"]);
    if (form["grant_type"] != "password" || user == null)
        return Results.BadRequest(new { error = "invalid_grant" });

    var token = Guid.NewGuid().ToString("N");
    tokens[token] = user;
    var issued = DateTime.UtcNow;
    var lifetime = TimeSpan.FromDays(14);
    return Results.Json(new Dictionary<string, object>
    {
        ["access_token"] = token,
        ["token_type"] = "bearer",
        ["expires_in"] = (long)lifetime.TotalSeconds,
        ["email"] = user.Email,
        ["firstName"] = user.FirstName,
        [".issued"] = issued.ToString("o"),
        [".expires"] = (issued + lifetime).ToString("o")
    });
});

app.MapGet("api/v2/projects", (HttpRequest request) =>
{
    var user = SignedIn(request);
    if (user == null)
        return Results.Unauthorized();
    lock (user)
    {
        double Seconds(Func<Period, bool> match) => user.Periods.Values.Where(match).Sum(x => x.Duration);
        return Results.Json(new
        {
            Projects = user.Projects.Select(p => new
            {
                p.Id,
                p.Name,
                Duration = (long)Seconds(x => x.ProjectId == p.Id),
                Notes = p.Notes.Select(n => new
                {
                    n.Id,
                    n.InternalId,
                    n.Message,
                    ProjectId = p.Id,
                    n.DateTime,
                    Duration = Seconds(x => x.ProjectId == p.Id && x.Note?.InternalId == n.InternalId)
                })
            })
        });
    }
});

app.MapPost("api/v2/periods", (HttpRequest request, List<Period> periods) =>
{
    var user = SignedIn(request);
    if (user == null)
        return Results.Unauthorized();
    lock (user)
    {
        foreach (var period in periods)
        {
            var project = user.Projects.FirstOrDefault(x => x.Id == period.ProjectId);
            if (project == null)
                return Results.BadRequest(new { error = $"unknown project {period.ProjectId}" });
            // A period sent again replaces the earlier one; a note made on the client joins its project.
            user.Periods[period.Id] = period;
            if (period.Note != null && project.Notes.All(x => x.InternalId != period.Note.InternalId))
            {
                var id = user.Projects.SelectMany(x => x.Notes).Select(x => x.Id).DefaultIfEmpty().Max() + 1;
                project.Notes.Add(new Note { Id = id, InternalId = period.Note.InternalId, Message = period.Note.Message, DateTime = period.Note.DateTime });
            }
        }
    }
    return Results.Ok();
});

app.MapPost("api/v2/screenshots", (HttpRequest request, List<Screenshot> screenshots) =>
{
    if (SignedIn(request) == null)
        return Results.Unauthorized();
    foreach (var screenshot in screenshots)
        File.WriteAllBytes(Path.Combine(screenshotsPath, Path.GetFileName(screenshot.FileName)), screenshot.Image);
    return Results.Ok();
});

app.Run();

class User
{
    public string Email { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public List<Project> Projects { get; set; }
    public Dictionary<Guid, Period> Periods { get; } = new();
}

class Project
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public List<Note> Notes { get; set; }
}

class Note
{
    public long Id { get; set; }
    public Guid InternalId { get; set; }
    public string Message { get; set; }
    public DateTime DateTime { get; set; }
}

class Period
{
    public Guid Id { get; set; }
    public Guid ProjectId { get; set; }
    public double Duration { get; set; }
    public Note Note { get; set; }
}

class Screenshot
{
    public string FileName { get; set; }
    public byte[] Image { get; set; }
}
