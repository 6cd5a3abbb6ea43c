/*
 * Wraps a remote bug-tracking SOAP service as a typed client, with plain public-field classes that
 * the XML serializer maps to and from its messages. Each proxy method passes its arguments to
 * Invoke under the operation's name and casts the first element of the returned array to the
 * declared type. The endpoint is read from app settings when the proxy is built.
 */
namespace TalraVia.Calsatia {
    using System.Data;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// Client proxy of the Calsatia BugTracking web service.
    /// </summary>
    [WebServiceAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    [WebServiceBindingAttribute(Name="BugTrackingSoap", Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class BugTrackingWse : SoapHttpClientProtocol {

        public BugTrackingWse() {
            // AppSettings yields null for a missing "BugTrackingUrl" key, which leaves the proxy
            // with no endpoint.
            this.Url = System.Configuration.ConfigurationManager.AppSettings["BugTrackingUrl"];
        }

        [SoapDocumentMethodAttribute]
        public BugTrackingIssue GetNewIssue() {
            // The name string must match the service's operation name, and results[0] holds that
            // operation's return value.
            object[] results = this.Invoke("GetNewIssue", new object[0]);
            return ((BugTrackingIssue)(results[0]));
        }

        [SoapDocumentMethodAttribute]
        public BugTrackingIssue GetIssueByNum(int IssueNumber) {
            object[] results = this.Invoke("GetIssueByNum", new object[] {
                        IssueNumber});
            return ((BugTrackingIssue)(results[0]));
        }

        [SoapDocumentMethodAttribute]
        public BugTrackingIssue SaveIssue(BugTrackingIssue Issue) {
            object[] results = this.Invoke("SaveIssue", new object[] {
                        Issue});
            return ((BugTrackingIssue)(results[0]));
        }

        [SoapDocumentMethodAttribute]
        public QuickReport[] GetQuickReportsList() {
            object[] results = this.Invoke("GetQuickReportsList", new object[0]);
            return ((QuickReport[])(results[0]));
        }

        [SoapDocumentMethodAttribute]
        public DataSet ExecuteQuickReport(int ReportID) {
            // ReportID takes an ID such as a QuickReport.ID listed by GetQuickReportsList.
            object[] results = this.Invoke("ExecuteQuickReport", new object[] {
                        ReportID});
            return ((DataSet)(results[0]));
        }
    }

    [XmlTypeAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class BugTrackingIssue {

        public int IssueNumber;

        public bool IsReadOnly;

        /// <summary>
        /// An issue's content travels as a generic list of named fields rather than fixed
        /// properties, so the service decides which fields exist.
        /// </summary>
        public IssueField[] Fields;
    }

    [XmlTypeAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class IssueField {

        public string Name;

        public string Value;

        /// <summary>
        /// Choices lists the allowed values for Value where the field offers a fixed set.
        /// </summary>
        public string[] Choices;

        public FieldLayout Layout;
    }

    [XmlTypeAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class FieldLayout {

        public string Position;

        public string FieldType;

        public int LinesNum;
    }

    [XmlTypeAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class QuickReport {

        public int ID;

        public string Name;

        public string Description;
    }
}
