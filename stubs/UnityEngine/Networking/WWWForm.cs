// Stand-in for the Unity engine: WWWForm (form fields encoded as application/x-www-form-urlencoded, or as
// multipart/form-data once binary data is added) and the URL escaping Unity uses for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> mimeTypes = new List<string>();
        bool containsFiles;
        string boundary;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e)
        {
            names.Add(fieldName); values.Add(e.GetBytes(value ?? "")); fileNames.Add(null); mimeTypes.Add("text/plain; charset=\"" + e.WebName + "\"");
        }
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            containsFiles = true;
            names.Add(fieldName); values.Add(contents ?? new byte[0]); fileNames.Add(fileName ?? fieldName + ".dat"); mimeTypes.Add(mimeType ?? "application/octet-stream");
        }

        string Boundary
        {
            get
            {
                if (boundary != null) return boundary;
                var rnd = new System.Random();
                var sb = new StringBuilder();
                for (int i = 0; i < 40; i++) sb.Append("0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ"[rnd.Next(62)]);
                return boundary = sb.ToString();
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void Put(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!containsFiles)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0) Put("&");
                        Put(Networking.UnityWebRequest.EscapeURL(names[i]) + "=");
                        var esc = Networking.WebEscape.Encode(values[i], false);
                        ms.Write(esc, 0, esc.Length);
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < names.Count; i++)
                {
                    Put("--" + Boundary + "\r\n");
                    if (fileNames[i] == null)
                        Put("Content-Type: " + mimeTypes[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\"\r\n\r\n");
                    else
                        Put("Content-disposition: form-data; name=\"" + names[i] + "\"; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + mimeTypes[i] + "\r\n\r\n");
                    ms.Write(values[i], 0, values[i].Length);
                    Put("\r\n");
                }
                Put("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Unity's URL escaping: letters, digits and -_.*()~ stay, a space becomes '+', every other
    /// byte of the UTF-8 text becomes %xx in lower-case hex.</summary>
    static class WebEscape
    {
        static bool Keep(byte b, bool keepFormSeparators)
            => (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '-' || b == '_' || b == '.' || b == '*' || b == '(' || b == ')' || b == '~'
               || (keepFormSeparators && (b == '=' || b == '&'));

        internal static byte[] Encode(byte[] input, bool keepFormSeparators)
        {
            var ms = new MemoryStream();
            const string hex = "0123456789abcdef";
            foreach (var b in input)
            {
                if (b == ' ') ms.WriteByte((byte)'+');
                else if (Keep(b, keepFormSeparators)) ms.WriteByte(b);
                else { ms.WriteByte((byte)'%'); ms.WriteByte((byte)hex[b >> 4]); ms.WriteByte((byte)hex[b & 15]); }
            }
            return ms.ToArray();
        }

        internal static string Decode(string s, Encoding e)
        {
            var ms = new MemoryStream();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+') ms.WriteByte((byte)' ');
                else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { ms.WriteByte(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else
                {
                    int n = char.IsHighSurrogate(c) && i + 1 < s.Length ? 2 : 1;
                    var b = e.GetBytes(s.Substring(i, n)); ms.Write(b, 0, b.Length); i += n - 1;
                }
            }
            return e.GetString(ms.ToArray());
        }
    }
}
