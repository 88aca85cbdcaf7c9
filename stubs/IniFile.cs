// Stand-in for Ini.IniFile, an outside class that the program takes from elsewhere: only the
// constructor and the two methods that DataMoudle calls. The INI format itself is handed on to
// the NuGet package ini-parser-netstandard.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace Ini
{
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Sets the key in the section, adding the section when it is missing, and writes the file
        /// back.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            FileIniDataParser parser = new FileIniDataParser();
            IniData data = File.Exists(path) ? parser.ReadFile(path, Encoding.Default) : new IniData();
            data.Sections.AddSection(Section);
            data[Section][Key] = Value;
            parser.WriteFile(path, data, Encoding.Default);
        }

        /// <summary>
        /// The key's value; "" without the file, null without the section or the key.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            IniData data = new FileIniDataParser().ReadFile(path, Encoding.Default);
            return data.Sections.ContainsSection(Section) ? data[Section][Key] : null;
        }
    }
}
