/*
 * Static helpers that turn objects into and out of XML and JSON text, and deep-copy objects by a
 * binary round trip. Every method catches its own exceptions. The XML and copy helpers fail
 * silently with default(T) or whatever text was written. The JSON helpers log a warning through
 * the error report service resolved from IoC, then return default(T) or an empty string. Callers
 * therefore can't tell a failure from a genuine default result.
 */
using Newtonsoft.Json;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace EvmeFen.Common.Utility
{
    public class ReflectionUtils
    {
        /// <summary>
        /// Any parse error, including a null input string rejected by StringReader, yields
        /// default(T), which is null for reference types.
        /// </summary>
        public static T DeSerializeObject<T>(string RequestXml)
        {
            T xmlDocInternal;
            xmlDocInternal = default(T);
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(T));
                StringReader sr = new StringReader(RequestXml);
                xmlDocInternal = (T)x.Deserialize(sr);
                return xmlDocInternal;
            }
            catch (Exception)
            {
                xmlDocInternal = default(T);
            }
            return xmlDocInternal;
        }

        public static string SerializeObject<T>(T objectType, bool OmitDeclaration)
        {
            var xmlDoc = new StringBuilder();
            XmlSerializerNamespaces emptyNamespaces = new XmlSerializerNamespaces();
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = OmitDeclaration;
                // Adding the empty prefix and namespace pair stops the serializer from writing its
                // default xsi and xsd namespace declarations on the root element.
                emptyNamespaces.Add("", "");
                XmlWriter writer = XmlWriter.Create(xmlDoc, settings);
                // Uses the object's runtime type rather than T, so members of a derived type are
                // written too; a null object throws here and the result is an empty string.
                XmlSerializer ser = new XmlSerializer(objectType.GetType());
           
                ser.Serialize(writer, objectType, emptyNamespaces);
            }
            catch (Exception)
            {
            }

            return xmlDoc.ToString();
        }

        public static T DeepCopy<T>(T obj)
        {
            T xmlDocInternal;
            xmlDocInternal = default(T);
            // Types not marked serializable, and null input, return default(T) without an attempt;
            // an object graph holding a non-serializable member fails inside the formatter and
            // also returns default(T).
            if (!typeof(T).IsSerializable || obj == null)
                return xmlDocInternal;

            try
            {
                using (var ms = new MemoryStream())
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(ms, obj);
                    // Rewinds so Deserialize reads from the start of the bytes just written.
                    ms.Seek(0, SeekOrigin.Begin);
                    xmlDocInternal = (T)formatter.Deserialize(ms);
                    ms.Close();
                }
                return xmlDocInternal;
            }
            catch (Exception)
            {
                xmlDocInternal = default(T);
            }
            return xmlDocInternal;
        }

        public static T JsonDeserializer<T>(string jsonData)
        {
            T result;
            result = default(T);
            try
            {
                result = JsonConvert.DeserializeObject<T>(jsonData);
            }
            catch (System.Exception objException)
            {
                // The failure is logged with warning severity and the result stays default(T).
                Garmevo.Interface.IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("ReflectionUtils::JsonDeserializer - " + objException.Message, logType.Warning);
            }
            return result;
        }

        public static string JsonSerializer<T>(T ObjectType)
        {
            // Stays empty only when serialization throws; a null object serializes to the text
            // "null", not to an empty string.
            string result = string.Empty;
            try
            {
                result = JsonConvert.SerializeObject(ObjectType);
            }
            catch (Exception objException)
            {
                Garmevo.Interface.IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("ReflectionUtils::JsonSerializer - " + objException.Message, logType.Warning);
            }
            return result;
        }
    }
}
