// Stand-in for the Calsatia BugTracking web service (BugTracking.asmx), which can't be had here.
// It keeps issues in memory and answers the calls of the client's proxy (src/TalraVia/Calsatia.cs)
// as SOAP 1.1 document/literal, as the .asmx service does.
using System.Data;
using System.ServiceModel;
using System.Xml.Serialization;
using SoapCore;

var Builder = WebApplication.CreateBuilder(args);
Builder.Services.AddSoapCore();
Builder.Services.AddSingleton<BugTracking>();
var App = Builder.Build();
((IApplicationBuilder)App).UseSoapEndpoint<BugTracking>("/BugTracking.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
App.Run();

[ServiceContract(Namespace = NS)]
public class BugTracking
{
	public const string NS = "http://www.calsatia.com/WebServices/BugTracking";
	readonly SortedDictionary<int, BugTrackingIssue> Issues = new();

	[OperationContract]
	public BugTrackingIssue GetNewIssue() => new BugTrackingIssue { Fields = new[] {
		NewField("Title", "", "Left", "Text", 1),
		NewField("Description", "", "Left", "Text", 4),
		NewField("Status", "Open", "Right", "List", 1, "Open", "Closed") } };

	[OperationContract]
	public BugTrackingIssue GetIssueByNum(int IssueNumber)
	{
		lock (Issues)
			return Issues.GetValueOrDefault(IssueNumber);
	}

	[OperationContract]
	public BugTrackingIssue SaveIssue(BugTrackingIssue Issue)
	{
		lock (Issues)
		{
			if (Issue.IssueNumber == 0)
				Issue.IssueNumber = Issues.Count + 1;
			Issue.IsReadOnly = Value(Issue, "Status") == "Closed";
			return Issues[Issue.IssueNumber] = Issue;
		}
	}

	[OperationContract]
	public QuickReport[] GetQuickReportsList() => new[] {
		new QuickReport { ID = 1, Name = "Open issues", Description = "Issues whose status is not Closed" },
		new QuickReport { ID = 2, Name = "All issues", Description = "Every issue logged" } };

	[OperationContract]
	[return: XmlElement("ExecuteQuickReportResult")]
	public DataSet ExecuteQuickReport(int ReportID)
	{
		var Report = new DataTable("Report");
		Report.Columns.Add("Issue Number", typeof(int));
		Report.Columns.Add("Title");
		Report.Columns.Add("Status");
		lock (Issues)
			foreach (var Issue in Issues.Values)
				if (ReportID != 1 || Value(Issue, "Status") != "Closed")
					Report.Rows.Add(Issue.IssueNumber, Value(Issue, "Title"), Value(Issue, "Status"));
		var Result = new DataSet();
		Result.Tables.Add(Report);
		return Result;
	}

	static string Value(BugTrackingIssue Issue, string Name) => Array.Find(Issue.Fields, Field => Field.Name == Name)?.Value;

	static IssueField NewField(string Name, string Value, string Position, string FieldType, int LinesNum, params string[] Choices) =>
		new IssueField { Name = Name, Value = Value, Choices = Choices, Layout = new FieldLayout { Position = Position, FieldType = FieldType, LinesNum = LinesNum } };
}

[XmlType(Namespace = BugTracking.NS)]
public class BugTrackingIssue { public int IssueNumber; public bool IsReadOnly; public IssueField[] Fields; }

[XmlType(Namespace = BugTracking.NS)]
public class IssueField { public string Name; public string Value; public string[] Choices; public FieldLayout Layout; }

[XmlType(Namespace = BugTracking.NS)]
public class FieldLayout { public string Position; public string FieldType; public int LinesNum; }

[XmlType(Namespace = BugTracking.NS)]
public class QuickReport { public int ID; public string Name; public string Description; }
