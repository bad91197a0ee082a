/*
 * Writes or reads a single object to or from a stream supplied by the caller, in the binary or XML
 * format chosen at construction. Binary uses BinaryFormatter, and reading also installs a custom
 * binder. Any other format uses an XmlSerializer built for the stored type. The stream is not
 * positioned, flushed or closed here.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Reflection;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// ストリームIO 
    /// </summary>
    public class StreamIO : IStreamIO
    {
        private Stream _stream;
        private Type _type;
        private FileFormat _format;

        /// <summary>
        /// コンストラクタ 
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="type">Type</param>
        /// <param name="format">FileFormat</param>
        public StreamIO(Stream stream, Type type, FileFormat format)
        {
            // The type is used only on the XML path. The stream stays owned by the caller.
            _stream = stream;
            _type = type;
            _format = format;
        }

        /// <summary>
        /// シリアライズ 
        /// </summary>
        /// <param name="objects">オブジェクト</param>
        public void Serialize(object objects)
        {
            // Any format value other than Binary falls through to XML.
            if (_format == FileFormat.Binary)
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(_stream, objects);
            }
            else
            {
                XmlSerializer s = new XmlSerializer(_type);
                s.Serialize(_stream, objects);
            }
        }

        /// <summary>
        /// デシリアライズ 
        /// </summary>
        /// <returns>デシリアライズされたオブジェクト</returns>
        public object Deserialize()
        {
            if (_format == FileFormat.Binary)
            {
                BinaryFormatter bf = new BinaryFormatter();                
                // A binder is installed only when reading, so type resolution during
                // deserialization goes through CommonSourceAssemblySerializationBinder.
                bf.Binder = new CommonSourceAssemblySerializationBinder();
                return bf.Deserialize(_stream);
            }
            else
            {
                XmlSerializer s = new XmlSerializer(_type);
                return s.Deserialize(_stream);
            }
        }
    }
}
