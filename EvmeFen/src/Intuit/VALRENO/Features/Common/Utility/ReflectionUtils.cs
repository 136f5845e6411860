/*
 * Converts objects to and from XML, JSON and deep copies, with each static method working alone
 * and sharing no state. XML goes through XmlSerializer over string readers and builders, deep
 * copies round-trip through a DataContractSerializer in memory, and JSON uses Newtonsoft's
 * JsonConvert. The XML and deep-copy methods swallow every exception and return a default value or
 * the text produced so far. The JSON methods log the exception message through an IErrorReport
 * resolved from the IoC container, then return default(T) or an empty string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Intuit.Dalvevik.Quicken.Interface;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace Intuit.VALRENO.Features.Common.Utility
{
    /// <summary>
    /// The ReflectionUtils class is used for object deep copy and object xml- serialization/deserialization
    /// </summary>
    public class ReflectionUtils
    {

        /// <summary>
        /// Method used to deserialize xml to Object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="RequestXml"></param>
        /// <returns></returns>
        public static T DeSerializeObject<T>(string RequestXml)
        {
            // Returned unchanged when deserialization throws, so a reference type T comes back as
            // null.
            T objType = default(T);

            try
            {
                // The serializer is built for the declared type T, so the XML root element must
                // match T's XML mapping or Deserialize throws.
                XmlSerializer ser = new XmlSerializer(typeof(T));
                StringReader r = new StringReader(RequestXml);

                objType = (T)ser.Deserialize(r);
                return objType;

            }
            catch (Exception e)
            {
                // Any failure, such as malformed XML, a root element that does not match, or a
                // null string passed to StringReader, ends here with default(T).
                objType = default(T);
            }

            return objType;
        }


        /// <summary>
        /// Method used to serialize object to Xml String
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectType"></param>
        /// <param name="OmitDeclaration"></param>
        /// <returns></returns>
        public static string SerializeObject<T>(T objectType, bool OmitDeclaration)
        {
            // On any exception the method still returns the current content of sb, so a failure
            // yields an empty or partial string rather than an exception.
            StringBuilder sb = new StringBuilder();

            XmlWriter XWriter;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = OmitDeclaration;  

                XmlSerializerNamespaces Ns = new XmlSerializerNamespaces();
                // Registering an empty prefix with an empty namespace stops XmlSerializer from
                // adding its default xsi and xsd namespace declarations to the root element.
                Ns.Add("", "");
                
                XWriter = XmlWriter.Create(sb, settings);

                // Uses the runtime type rather than T, so a derived instance serializes with its
                // own members; a null objectType throws here, the exception is caught, and the
                // result is an empty string.
                XmlSerializer XSerializer = new XmlSerializer(objectType.GetType());
                XSerializer.Serialize(XWriter, objectType,Ns);

            }
            catch (Exception e)
            {
             
            }
            return sb.ToString();
        }

        /// <summary>
        /// Method used to perform deep copy of object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepCopy<T>(T obj)
        {
            T objType = default(T);

            // The check is made on the declared type T, not on obj's runtime type; a
            // non-serializable T or a null obj skips the copy and returns default(T).
            if ((typeof(T).IsSerializable) && (obj != null))
            {
                try
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                        serializer.WriteObject(ms, obj);
                        // Rewinds the stream so ReadObject reads the data that WriteObject just
                        // put there.
                        ms.Seek(0, SeekOrigin.Begin);
                        objType = (T)serializer.ReadObject(ms);
                        ms.Close();
                    }

                }
                catch (Exception e)
                {
                    // A type the DataContractSerializer cannot handle fails here and also returns
                    // default(T).
                    objType = default(T);
                }
            }
            return objType;
        }

        /// <summary>
        /// Method used to convert Json to ObjectType
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static T JsonDeserializer<T>(String jsonData)
        {
            T objType = default(T);

            try
            {
                // Malformed JSON or a null string throws inside JsonConvert and falls through to
                // the catch, leaving objType at default(T).
                objType = JsonConvert.DeserializeObject<T>(jsonData);
            }
            catch (Exception e)
            {
                // The error reporter is resolved by its string key only when a failure occurs, and
                // the message is logged at info level.
                IErrorReport iErrorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                iErrorReport.LogData("ReflectionUtils::JsonDeserializer - " + e.Message, logType.logTypeInfo);
            }

            return objType;
        }

        /// <summary>
        /// Method used to serialize ObjectType to Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ObjectType"></param>
        /// <returns></returns>
        public static String JsonSerializer<T>(T ObjectType)
        {
            String jsonData = String.Empty;
            try
            {
                // JsonConvert turns a null object into the text "null"; only an exception leaves
                // the result as String.Empty.
                jsonData = JsonConvert.SerializeObject(ObjectType);
            }
            catch (Exception e)
            {
                IErrorReport iErrorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                iErrorReport.LogData("ReflectionUtils::JsonSerializer - " + e.Message, logType.logTypeInfo);
            }

            return jsonData;
        }
    }
}
