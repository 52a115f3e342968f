// Stand-in for the Unity engine's WWWForm: form fields and files. Its data is the real body, as
// the engine builds it: application/x-www-form-urlencoded for fields only, multipart/form-data
// once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> fieldNames = new List<string>();
        private readonly List<string> fileNames = new List<string>();
        private readonly List<string> types = new List<string>();
        private readonly List<byte[]> formData = new List<byte[]>();
        private readonly string boundary;
        private bool containsFiles;

        public WWWForm()
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var random = new System.Random();
            var b = new StringBuilder();
            for (int i = 0; i < 40; i++) b.Append(chars[random.Next(chars.Length)]);
            boundary = b.ToString();
        }

        public void AddField(string fieldName, string value)
        {
            fieldNames.Add(fieldName);
            fileNames.Add(null);
            formData.Add(Encoding.UTF8.GetBytes(value ?? string.Empty));
            types.Add("text/plain; charset=\"utf-8\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            fieldNames.Add(fieldName);
            fileNames.Add(fileName ?? (fieldName + ".dat"));
            formData.Add(contents ?? new byte[0]);
            types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = containsFiles
                    ? "multipart/form-data; boundary=\"" + boundary + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                var stream = new MemoryStream();
                if (containsFiles)
                {
                    for (int i = 0; i < formData.Count; i++)
                    {
                        var part = new StringBuilder();
                        part.Append("--").Append(boundary).Append("\r\n");
                        part.Append("Content-Type: ").Append(types[i]).Append("\r\n");
                        part.Append("Content-disposition: form-data; name=\"").Append(fieldNames[i]).Append('"');
                        if (fileNames[i] != null) part.Append("; filename=\"").Append(fileNames[i]).Append('"');
                        part.Append("\r\n\r\n");
                        Write(stream, part.ToString());
                        stream.Write(formData[i], 0, formData[i].Length);
                        Write(stream, "\r\n");
                    }
                    Write(stream, "--" + boundary + "--\r\n");
                }
                else
                {
                    for (int i = 0; i < formData.Count; i++)
                    {
                        if (i > 0) Write(stream, "&");
                        Write(stream, Uri.EscapeDataString(fieldNames[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(formData[i])));
                    }
                }
                return stream.ToArray();
            }
        }

        private static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
