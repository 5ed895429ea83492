// Stand-in for the camera: it serves the media in one folder over HTTP as the app asks for them,
// each answer computed from the folder as it is at that request.
// Usage: GoProCamera FOLDER --urls "http://127.5.5.9:80;http://127.5.5.9:8080"
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

GoProCamera.Camera.Create(args[0], args[1..]).Run();

namespace GoProCamera
{
    public static class Camera
    {
        public static WebApplication Create(string folder, string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            WebApplication app = builder.Build();
            folder = Path.GetFullPath(folder);

            app.MapGet("/gp/gpMediaList", () => Results.Json(new { id = "1", media = new[] { new { d = "100GOPRO", fs = MediaList(folder) } } }));
            app.MapGet("/gp/gpMediaMetadata", (string p) =>
            {
                // A video's thumbnail is its .THM file; a photo is its own.
                string name = Path.GetFileName(p);
                string thumbnail = name.EndsWith(".MP4") ? Path.ChangeExtension(name, ".THM") : name.EndsWith(".JPG") ? name : null;
                return FileOrNotFound(folder, thumbnail);
            });
            app.MapGet("/videos/DCIM/100GOPRO/{name}", (string name) => FileOrNotFound(folder, name));
            return app;
        }

        static IResult FileOrNotFound(string folder, string name)
        {
            string path = Path.Combine(folder, name ?? "");
            return name != null && File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
        }

        /// <summary>
        /// An entry a file but .THM and .LRV; photos named G + seven digits + .JPG that share their
        /// first four characters are one time-lapse group, listed under its first frame.
        /// </summary>
        static IEnumerable<Dictionary<string, string>> MediaList(string folder)
        {
            List<FileInfo> files = new DirectoryInfo(folder).GetFiles().Where(f => f.Extension != ".THM" && f.Extension != ".LRV").ToList();
            List<List<FileInfo>> groups = files.Where(f => Regex.IsMatch(f.Name, @"^G\d{7}\.JPG$"))
                .GroupBy(f => f.Name.Substring(0, 4))
                .Select(g => g.OrderBy(f => f.Name, StringComparer.Ordinal).ToList())
                .Where(g => g.Count > 1)
                .ToList();
            return files.Except(groups.SelectMany(g => g))
                .Select(f => new Dictionary<string, string> { ["n"] = f.Name, ["s"] = f.Length.ToString() })
                .Concat(groups.Select(g => new Dictionary<string, string>
                {
                    ["n"] = g[0].Name,
                    ["b"] = Frame(g[0]),
                    ["l"] = Frame(g[^1]),
                    ["g"] = int.Parse(g[0].Name.Substring(1, 3)).ToString(),
                    ["s"] = g.Sum(f => f.Length).ToString(),
                }))
                .OrderBy(entry => entry["n"], StringComparer.Ordinal)
                .ToList();
        }

        static string Frame(FileInfo file) => int.Parse(file.Name.Substring(4, 4)).ToString();
    }
}
