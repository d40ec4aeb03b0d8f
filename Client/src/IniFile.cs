using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Client
{
  /// <summary>
  /// A plain ini file: [section] lines and key=value lines, read once and written back whole.
  /// </summary>
  public class IniFile
  {
    private readonly string path;
    private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

    public IniFile(string path)
    {
      this.path = path;
      // A missing file leaves every section empty, so every lookup returns its default until the
      // first write creates the file.
      if (!File.Exists(path))
        return;
      Dictionary<string, string> section = null;
      // Keys and values are trimmed; section names inside the brackets are not. Lines before the
      // first header, lines without '=' and lines starting with '=' are dropped. A repeated key
      // keeps its last value.
      foreach (string rawLine in File.ReadAllLines(path, Encoding.UTF8))
      {
        string line = rawLine.Trim();
        int eq = line.IndexOf('=');
        // The header test comes first, so "[a=b]" opens a section instead of setting a key.
        if (line.StartsWith("[") && line.EndsWith("]"))
          section = Section(line.Substring(1, line.Length - 2));
        else if (eq > 0 && section != null)
          section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
      }
    }

    private Dictionary<string, string> Section(string name)
    {
      if (!sections.ContainsKey(name))
        sections[name] = new Dictionary<string, string>();
      return sections[name];
    }

    public string GetString(string section, string key, string defaultValue)
    {
      return sections.TryGetValue(section, out var keys) && keys.TryGetValue(key, out var value) ? value : defaultValue;
    }

    public void WriteString(string section, string key, string value)
    {
      // Null is stored as "". The whole file is then rebuilt from memory, with sections in the
      // order first seen, so lines the reader dropped are lost.
      Section(section)[key] = value ?? "";
      var text = new StringBuilder();
      foreach (var pair in sections)
      {
        text.AppendLine("[" + pair.Key + "]");
        foreach (var keyValue in pair.Value)
          text.AppendLine(keyValue.Key + "=" + keyValue.Value);
      }
      File.WriteAllText(path, text.ToString(), Encoding.UTF8);
    }
  }

  /// <summary>
  /// One section of settings.ini. Values that are missing or don't parse give the default.
  /// </summary>
  public class Settings
  {
    private readonly IniFile file;
    private readonly string section;

    public Settings(IniFile file, string section)
    {
      this.file = file;
      this.section = section;
    }

    public string String(string key, string defaultValue) => file.GetString(section, key, defaultValue);
    /// <summary>
    /// An empty value, or one like "12a", gives the default.
    /// </summary>
    public int Int(string key, int defaultValue) => int.TryParse(String(key, ""), out int value) ? value : defaultValue;
    /// <summary>
    /// bool.TryParse ignores case, so the "True" or "False" written by SaveSetting reads back. "1"
    /// or "yes" gives the default.
    /// </summary>
    public bool Bool(string key, bool defaultValue) => bool.TryParse(String(key, ""), out bool value) ? value : defaultValue;
    public void SaveSetting(string key, string value) => file.WriteString(section, key, value);
    public void SaveSetting(string key, int value) => SaveSetting(key, value.ToString());
    public void SaveSetting(string key, bool value) => SaveSetting(key, value.ToString());
  }
}
