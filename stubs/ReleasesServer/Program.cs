// Stand-in for GitHub's releases API, which can't be had here. The feed that version.xml names
// lists the release folders under the folder given as the first argument (v1.0.0, v1.1.0, ...),
// newest first, and each release's zipball_url answers that folder zipped.
using System.IO.Compression;

string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "releases");
var app = WebApplication.Create(args.Skip(1).ToArray());

IEnumerable<DirectoryInfo> Releases() =>
    new DirectoryInfo(folder).GetDirectories().OrderByDescending(d => Version.Parse(d.Name.TrimStart('v')));

app.MapGet("/releases", (HttpRequest request) => Releases().Select(d => new
{
    tag_name = d.Name,
    zipball_url = $"{request.Scheme}://{request.Host}/zipball/{d.Name}",
}));

app.MapGet("/zipball/{tag}", (string tag) =>
{
    var release = Releases().FirstOrDefault(d => d.Name == tag);
    if (release == null)
        return Results.NotFound();
    var zip = new MemoryStream();
    ZipFile.CreateFromDirectory(release.FullName, zip);
    zip.Position = 0;
    return Results.File(zip, "application/zip", tag + ".zip");
});

app.Run();
