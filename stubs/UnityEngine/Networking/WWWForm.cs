// Stand-in for Unity's WWWForm: form fields (and files) for a POST. Plain fields are sent as
// application/x-www-form-urlencoded; a form with binary data becomes multipart/form-data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<string> _names = new List<string>();
        private readonly List<byte[]> _values = new List<byte[]>();
        private readonly List<string> _fileNames = new List<string>();
        private readonly List<string> _mimeTypes = new List<string>();
        private readonly string _boundary = "----form-boundary-" + Guid.NewGuid().ToString("N");
        private bool _containsFiles;

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding encoding)
        {
            _names.Add(fieldName);
            _values.Add(encoding.GetBytes(value ?? string.Empty));
            _fileNames.Add(null);
            _mimeTypes.Add(null);
        }

        public void AddField(string fieldName, int value)
        {
            AddField(fieldName, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
            AddBinaryData(fieldName, contents, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            AddBinaryData(fieldName, contents, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _containsFiles = true;
            _names.Add(fieldName);
            _values.Add(contents ?? new byte[0]);
            _fileNames.Add(fileName ?? fieldName + ".dat");
            _mimeTypes.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = _containsFiles
                    ? "multipart/form-data; boundary=\"" + _boundary + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get { return _containsFiles ? BuildMultipart() : BuildUrlEncoded(); }
        }

        private byte[] BuildUrlEncoded()
        {
            var builder = new StringBuilder();
            for (int i = 0; i < _names.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append('&');
                }
                builder.Append(Uri.EscapeDataString(_names[i]));
                builder.Append('=');
                builder.Append(Uri.EscapeDataString(Encoding.UTF8.GetString(_values[i])));
            }
            return Encoding.UTF8.GetBytes(builder.ToString());
        }

        private byte[] BuildMultipart()
        {
            using (var stream = new MemoryStream())
            {
                for (int i = 0; i < _names.Count; i++)
                {
                    var part = new StringBuilder();
                    part.Append("--").Append(_boundary).Append("\r\n");
                    part.Append("Content-Disposition: form-data; name=\"").Append(_names[i]).Append('"');
                    if (_fileNames[i] != null)
                    {
                        part.Append("; filename=\"").Append(_fileNames[i]).Append('"');
                    }
                    part.Append("\r\n");
                    part.Append("Content-Type: ").Append(_mimeTypes[i] ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
                    Write(stream, part.ToString());
                    stream.Write(_values[i], 0, _values[i].Length);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + _boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
