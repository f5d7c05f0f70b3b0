/*
 * Checks for and installs application releases. ProcessRepositoriesAsync reads a URL from the
 * first "url" element of an XML document and downloads a JSON list of Release records from it.
 * GetUpdate downloads a zip, SaveStreamAsFile writes it into an "updates" folder under the working
 * directory, and ZipExtraction then starts an external updater and ends this process. The steps
 * run in that fixed order: download, write and close the file, launch the updater, exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using System.Xml;
using System.Diagnostics;
using System.Windows.Documents;

namespace CRUDpr.ClassForUpdate
{
    /// <summary>
    /// JsonPropertyName maps the snake_case keys of GitHub's release JSON, such as tag_name and
    /// zipball_url, onto these members.
    /// </summary>
    public sealed record Release(
    [property: JsonPropertyName("tag_name")]
    string Version,
    [property: JsonPropertyName("zipball_url")]
    string Zipball_url,
    [property: JsonPropertyName("prerelease")]
    bool IsPrerelease,
    [property: JsonPropertyName("body")]
    string Description,
    [property: JsonPropertyName("html_url")]
    Uri GitHubHomeUrl);
    public class UpdateChecker
    {
        
        public async Task<List<Release>> ProcessRepositoriesAsync(HttpClient client, XmlDocument xmlDataDocument)
        {
            try
            {
                var releases = await client.GetFromJsonAsync<List<Release>>(xmlDataDocument.GetElementsByTagName("url")[0].InnerText ?? "");
                // A JSON null body becomes an empty list, so callers can loop over the result
                // without a null check.
                return releases ?? new List<Release>();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task GetUpdate(string name,string zipurl, HttpClient client)
        {
            var filePath = "updates";
            HttpResponseMessage res = await client.GetAsync(zipurl);
            // A failed status code throws, and no file is written.
            if (res.IsSuccessStatusCode)
            {
                Stream fileStream = await res.Content.ReadAsStreamAsync();
                SaveStreamAsFile(filePath, fileStream, name + ".zip");
            }
            else
            {
                throw new Exception("Ошибка при получении файла");
            }
        }
        private void SaveStreamAsFile(string filePath, Stream inputStream, string fileName)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(filePath);
                if (!info.Exists)
                {
                    info.Create();
                }
                string path = Path.Combine(filePath, fileName);
                // FileMode.Create overwrites any earlier zip with the same name.
                using (FileStream outputFileStream = new FileStream(path, FileMode.Create))
                {
                    inputStream.CopyTo(outputFileStream);
                }
                // the updater gets the zip only once it is written out and closed
                ZipExtraction(Environment.CurrentDirectory + "\\updates", fileName);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error");
                throw;
            }

        }

        private void ZipExtraction(string pathToUpdate, string zipName)
        {
            // The updater is found by going up four levels from the working directory. Example:
            // from S\CRUDpr\bin\Debug\net7.0 the path climbs to S, and the updater path becomes
            // S\GitDeserializer\bin\Debug\net7.0\GitDeserializer.exe.
            string pathToUpdater = Path.Combine(Directory.GetParent(Environment.CurrentDirectory).Parent.Parent.Parent.FullName, @"GitDeserializer\bin\Debug\net7.0\GitDeserializer.exe");

            string pathToOld = Environment.CurrentDirectory;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(pathToUpdater);
                // The updater gets three arguments in this order: the update folder, the zip file
                // name, and the current app folder.
                startInfo.ArgumentList.Add(pathToUpdate);
                startInfo.ArgumentList.Add(zipName);
                startInfo.ArgumentList.Add(pathToOld);
                Process.Start(startInfo);
                // The process ends right after launch, so on success nothing after
                // SaveStreamAsFile runs.
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
