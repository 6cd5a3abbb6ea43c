namespace TalraVia.Calsatia {
    using System.Xml.Serialization;

    [XmlTypeAttribute(Namespace="http://www.calsatia.com/WebServices/BugTracking")]
    public class FieldLayout {

        public string Position;

        public string FieldType;

        public int LinesNum;
    }
}
