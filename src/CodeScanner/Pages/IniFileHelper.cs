/*
 * Keeps string settings in config.ini in the app data directory, as [name] section headers
 * followed by key=value lines. Each call to SaveData or GetData rereads the whole file, so nothing
 * is cached between calls, and SaveData rewrites every line on each save. The two methods share
 * only the file path and the same rule for where a section ends.
 */
using System.IO;
using System.Linq;
using Microsoft.Maui.Storage;

namespace CodeScanner.Pages
{
    public class IniFileHelper
    {
        private readonly string _filePath;

        public IniFileHelper()
        {
            _filePath = Path.Combine(FileSystem.AppDataDirectory, "config.ini");
        }

        public void SaveData(string section, string key, string value)
        {
            if (!File.Exists(_filePath))
            {
                // Creating an empty file first lets ReadAllLines below work on the first save;
                // Close releases the handle before the file is read.
                File.Create(_filePath).Close();
            }

            var lines = File.ReadAllLines(_filePath).ToList();

            // Headers match after trimming but case-sensitively, and only the first matching
            // header is used.
            int sectionIndex = lines.FindIndex(line => line.Trim().Equals($"[{section}]"));

            if (sectionIndex == -1)
            {
                lines.Add($"[{section}]");
                lines.Add($"{key}={value}");
            }
            else
            {
                // The search stops at the next [header], so a key of a later section is left alone.
                int sectionEnd = lines.FindIndex(sectionIndex + 1, line => line.Trim().StartsWith("["));
                // The count limits the search to the lines between the header and the next header
                // or the end of the file. Key lines are not trimmed, so they must start at column
                // zero, and the trailing '=' keeps key "port" from matching "portx=1".
                int keyIndex = lines.FindIndex(sectionIndex + 1, (sectionEnd == -1 ? lines.Count : sectionEnd) - sectionIndex - 1,
                                               line => line.StartsWith($"{key}="));

                if (keyIndex == -1)
                {
                    // A new key goes directly under the header, ahead of any keys already there.
                    lines.Insert(sectionIndex + 1, $"{key}={value}");
                }
                else
                {
                    lines[keyIndex] = $"{key}={value}";
                }
            }

            File.WriteAllLines(_filePath, lines);
        }

        public string? GetData(string section, string key)
        {
            if (!File.Exists(_filePath))
            {
                return null;
            }

            var lines = File.ReadAllLines(_filePath);

            int sectionIndex = System.Array.FindIndex(lines, line => line.Trim().Equals($"[{section}]"));

            if (sectionIndex == -1)
            {
                return null;
            }

            // Reading likewise stops at the section end; the first "key=" line after the header
            // wins.
            var sectionLines = lines.Skip(sectionIndex + 1).TakeWhile(line => !line.Trim().StartsWith("["));

            string? result = sectionLines
                .FirstOrDefault(line => line.StartsWith($"{key}="));

            // Skips the key and its '='. For example, key "port" on line "port=8080" gives
            // Substring(5) = "8080", and any later '=' stays part of the value.
            return result?.Substring(key.Length + 1);
        }
    }
}
