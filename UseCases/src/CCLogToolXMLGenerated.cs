using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schema.example/finance/report/v1")]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "http://schema.example/finance/report/v1", IsNullable = false)]
public class Incident
{

    private string incidentReferenceIdField;

    private string descriptionField;

    private string detailField;

    private string userCommentsField;

    private System.DateTime incidentTimeField;

    private bool incidentTimeFieldSpecified;

    private System.DateTime lastStatusUpdateTimeField;

    private bool lastStatusUpdateTimeFieldSpecified;

    private Severity severityField;

    private bool severityFieldSpecified;

    private Status statusField;

    private bool statusFieldSpecified;

    private Context contextField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string incidentReferenceId
    {
        get
        {
            return this.incidentReferenceIdField;
        }
        set
        {
            this.incidentReferenceIdField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string description
    {
        get
        {
            return this.descriptionField;
        }
        set
        {
            this.descriptionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string detail
    {
        get
        {
            return this.detailField;
        }
        set
        {
            this.detailField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string userComments
    {
        get
        {
            return this.userCommentsField;
        }
        set
        {
            this.userCommentsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "date")]
    public System.DateTime incidentTime
    {
        get
        {
            return this.incidentTimeField;
        }
        set
        {
            this.incidentTimeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool incidentTimeSpecified
    {
        get
        {
            return this.incidentTimeFieldSpecified;
        }
        set
        {
            this.incidentTimeFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType = "date")]
    public System.DateTime lastStatusUpdateTime
    {
        get
        {
            return this.lastStatusUpdateTimeField;
        }
        set
        {
            this.lastStatusUpdateTimeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool lastStatusUpdateTimeSpecified
    {
        get
        {
            return this.lastStatusUpdateTimeFieldSpecified;
        }
        set
        {
            this.lastStatusUpdateTimeFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Severity severity
    {
        get
        {
            return this.severityField;
        }
        set
        {
            this.severityField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool severitySpecified
    {
        get
        {
            return this.severityFieldSpecified;
        }
        set
        {
            this.severityFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Status status
    {
        get
        {
            return this.statusField;
        }
        set
        {
            this.statusField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool statusSpecified
    {
        get
        {
            return this.statusFieldSpecified;
        }
        set
        {
            this.statusFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public Context context
    {
        get
        {
            return this.contextField;
        }
        set
        {
            this.contextField = value;
        }
    }
}


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schema.example/finance/report/v1")]
public class Context
{

    private string clientIdField;

    private string clientEmailField;

    private ClientType clientTypeField;

    private bool clientTypeFieldSpecified;

    private OperatingSystem operatingSystemField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string clientId
    {
        get
        {
            return this.clientIdField;
        }
        set
        {
            this.clientIdField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string clientEmail
    {
        get
        {
            return this.clientEmailField;
        }
        set
        {
            this.clientEmailField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public ClientType clientType
    {
        get
        {
            return this.clientTypeField;
        }
        set
        {
            this.clientTypeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool clientTypeSpecified
    {
        get
        {
            return this.clientTypeFieldSpecified;
        }
        set
        {
            this.clientTypeFieldSpecified = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public OperatingSystem operatingSystem
    {
        get
        {
            return this.operatingSystemField;
        }
        set
        {
            this.operatingSystemField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schema.example/finance/report/v1")]
public class OperatingSystem
{

    private string nameField;

    private string majorVersionField;

    private string minorVersionField;

    private bool isMobileField;

    private bool isMobileFieldSpecified;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string majorVersion
    {
        get
        {
            return this.majorVersionField;
        }
        set
        {
            this.majorVersionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string minorVersion
    {
        get
        {
            return this.minorVersionField;
        }
        set
        {
            this.minorVersionField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool isMobile
    {
        get
        {
            return this.isMobileField;
        }
        set
        {
            this.isMobileField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool isMobileSpecified
    {
        get
        {
            return this.isMobileFieldSpecified;
        }
        set
        {
            this.isMobileFieldSpecified = value;
        }
    }
}
