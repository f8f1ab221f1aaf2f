// The line format shared by the master server stand-in and Unity's MasterServer stand-in: fields separated by tabs (escaped as \t, \n, \r, \\).
using System.Text;

namespace UnityEngine
{
    internal static class MasterServerLines
    {
        internal static string Line(params string[] fields)
        {
            string[] escaped = new string[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                escaped[i] = (fields[i] ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
            }
            return string.Join("\t", escaped);
        }

        internal static string[] Fields(string line)
        {
            string[] fields = line.Split('\t');
            for (int i = 0; i < fields.Length; i++)
            {
                StringBuilder s = new StringBuilder();
                string f = fields[i];
                for (int j = 0; j < f.Length; j++)
                {
                    if (f[j] == '\\' && j + 1 < f.Length)
                    {
                        j++;
                        s.Append(f[j] == 't' ? '\t' : f[j] == 'n' ? '\n' : f[j] == 'r' ? '\r' : f[j]);
                    }
                    else
                    {
                        s.Append(f[j]);
                    }
                }
                fields[i] = s.ToString();
            }
            return fields;
        }
    }
}
