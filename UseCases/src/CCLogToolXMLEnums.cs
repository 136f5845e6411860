/// <summary>
/// The enumerations the incident report types (CCLogToolXMLGenerated.cs) use. Their values come
/// from the report schema, which is not in the repository; nothing sets or reads one, so they
/// have no members here.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schema.example/finance/report/v1")]
public enum Severity
{
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schema.example/finance/report/v1")]
public enum Status
{
}

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schema.example/finance/report/v1")]
public enum ClientType
{
}
