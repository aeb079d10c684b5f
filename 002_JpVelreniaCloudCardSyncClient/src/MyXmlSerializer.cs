using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace MyXmlSerializer
{
    /// <summary>
    /// XML of the card blob model (CARDINFO, CARDIMAGE) and of CardAll. The blob form is UTF-16
    /// without a byte order mark, as AddImage decodes the M_CARD_INFO blobs; the stream form is
    /// the UTF-8 body that MultiPartPost uploads.
    /// </summary>
    public class MyXmlSerializer
    {
        public static object Deserialize(Type type, string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        public static byte[] Serialize<T>(T obj)
        {
            var ms = new MemoryStream();
            using (var writer = new StreamWriter(ms, new UnicodeEncoding(false, false)))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
            return ms.ToArray();
        }

        public void Serialize<T>(T obj, Stream stream)
        {
            new XmlSerializer(typeof(T)).Serialize(stream, obj);
        }
    }
}
