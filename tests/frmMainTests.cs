/*
 * Drives frmMain end to end: a fresh window showing a new issue, saving a new issue, showing and
 * editing one by number until it is closed, and running quick reports and opening an issue from a
 * report row. Private controls of the window are reached by reflection through Get, and issue
 * inputs are found by the IssueField in their Tag. Issues stored or read by a separate
 * BugTrackingWse let the assertions check what the service kept, not only what the window shows.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalraVia;
using TalraVia.Calsatia;
using Xunit;

/// <summary>
/// Drives the window as Main starts it, against the BugTracking stand-in on localhost:8080.
/// </summary>
public class frmMainTests
{
	static T Get<T>(frmMain Main, string Name)
	{
		// Reads a private instance field by name. A wrong name makes GetField return null and this
		// line throw, so renaming a field of frmMain breaks these tests.
		return (T)typeof(frmMain).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
	}

	static frmMain Open()
	{
		frmMain Main = new frmMain(new BugTrackingWse());
		Main.Show();
		return Main;
	}

	static Control Input(ctlIssueForm Form, string Name)
	{
		// Single throws unless exactly one control's Tag names this field, so a field shown twice
		// or not at all fails the test. Captions carry no Tag and are skipped.
		return Form.Controls.Cast<Control>().Single(Input => Input.Tag is IssueField && ((IssueField)Input.Tag).Name == Name);
	}

	static string Value(BugTrackingIssue Issue, string Name)
	{
		return Issue.Fields.Single(Field => Field.Name == Name).Value;
	}

	[Fact]
	public void StartShowsTheFieldsOfANewIssueAsTheirLayoutSays()
	{
		using (frmMain Main = Open())
		{
			Assert.Equal("Calsatia Client", Main.Text);
			Assert.Equal(0, Get<TabControl>(Main, "TabControl1").SelectedIndex);
			ctlIssueForm Form = Get<ctlIssueForm>(Main, "CtlIssueFormNew");
			TextBox Title = (TextBox)Input(Form, "Title");
			TextBox Description = (TextBox)Input(Form, "Description");
			ComboBox Status = (ComboBox)Input(Form, "Status");
			Assert.False(Title.Multiline);
			Assert.True(Description.Multiline);
			Assert.True(Description.Top >= Title.Bottom && Description.Left == Title.Left);
			// The right column starts at Half, and a left input ends at Half - 8 (70 + Half - 78),
			// so this checks the Position split.
			Assert.True(Status.Left >= Form.Width / 2 && Title.Right <= Form.Width / 2);
			Assert.Equal(new object[] {"Open", "Closed"}, Status.Items.Cast<object>());
			Assert.Equal("Open", Status.Text);
			Assert.True(Title.Enabled && Get<Button>(Main, "btnSaveNew").Enabled);
		}
	}

	[Fact]
	public void SaveNewIssueStoresItUnderANewNumberAndShowsIt()
	{
		using (frmMain Main = Open())
		{
			ctlIssueForm Form = Get<ctlIssueForm>(Main, "CtlIssueFormNew");
			Input(Form, "Title").Text = "Crash on start";
			Input(Form, "Description").Text = "It crashes at once";
			Get<Button>(Main, "btnSaveNew").PerformClick();

			Assert.Equal(1, Get<TabControl>(Main, "TabControl1").SelectedIndex);
			// The number is read back from the window, so the test holds whatever issues the
			// service already stores.
			int Number = int.Parse(Get<TextBox>(Main, "txtIssueNum").Text);
			Assert.True(Number > 0);
			BugTrackingIssue Stored = new BugTrackingWse().GetIssueByNum(Number);
			Assert.Equal("Crash on start", Value(Stored, "Title"));
			Assert.Equal("It crashes at once", Value(Stored, "Description"));
			Assert.Equal("Open", Value(Stored, "Status"));
			Assert.Equal("Crash on start", Input(Get<ctlIssueForm>(Main, "CtlIssueFormView"), "Title").Text);
		}
	}

	[Fact]
	public void ShowAndEditAnIssueByNumberAndAClosedOneIsReadOnly()
	{
		BugTrackingWse BTService = new BugTrackingWse();
		BugTrackingIssue Issue = BTService.GetNewIssue();
		Issue.Fields[0].Value = "Slow save";
		int Number = BTService.SaveIssue(Issue).IssueNumber;
		// A number 1000 past the new one is taken as unused, so looking it up must give null.
		Assert.Null(BTService.GetIssueByNum(Number + 1000));

		using (frmMain Main = Open())
		{
			Get<TabControl>(Main, "TabControl1").SelectedIndex = 1;
			Get<TextBox>(Main, "txtIssueNum").Text = Number.ToString();
			Get<Button>(Main, "btnShowIssue").PerformClick();
			ctlIssueForm Form = Get<ctlIssueForm>(Main, "CtlIssueFormView");
			Assert.Equal("Slow save", Input(Form, "Title").Text);

			Input(Form, "Description").Text = "Takes a minute";
			Get<Button>(Main, "btnSaveExisting").PerformClick();
			Assert.Equal("Takes a minute", Value(BTService.GetIssueByNum(Number), "Description"));
			Assert.True(Get<Button>(Main, "btnSaveExisting").Enabled);

			((ComboBox)Input(Form, "Status")).SelectedItem = "Closed";
			Get<Button>(Main, "btnSaveExisting").PerformClick();
			Assert.True(BTService.GetIssueByNum(Number).IsReadOnly);
			Assert.False(Get<Button>(Main, "btnSaveExisting").Enabled);
			Assert.False(Input(Form, "Description").Enabled);
		}
	}

	[Fact]
	public void QuickReportsListRunAndOpenAnIssueFromARow()
	{
		BugTrackingWse BTService = new BugTrackingWse();
		int[] Numbers = new int[2];
		for( int i=0; i<2; i++ )
		{
			BugTrackingIssue Issue = BTService.GetNewIssue();
			// Relies on Status being the third field of a new issue.
			Issue.Fields[2].Value = i==0 ? "Open" : "Closed";
			Numbers[i] = BTService.SaveIssue(Issue).IssueNumber;
		}

		using (frmMain Main = Open())
		{
			TabControl Tabs = Get<TabControl>(Main, "TabControl1");
			ComboBox Reports = Get<ComboBox>(Main, "cboReports");
			DataGrid Grid = Get<DataGrid>(Main, "dgrReport");
			Tabs.SelectedIndex = 2;
			// Each report is listed as a ListBoxItem whose Text is the report's Name.
			Assert.Equal(new[] {"Open issues", "All issues"}, Reports.Items.Cast<ListBoxItem>().Select(Item => Item.Text));

			Reports.SelectedIndex = 0;
			Assert.Equal("Issues whose status is not Closed", Get<Label>(Main, "lblRepDescription").Text);
			DataTable Open = (DataTable)Grid.DataSource;
			Assert.All(Open.Rows.Cast<DataRow>(), Row => Assert.Equal("Open", Row["Status"]));
			// Intersecting with Numbers ignores issues stored by other tests, so only the open one
			// of the two made here may appear.
			Assert.Equal(new[] {Numbers[0]}, Open.Rows.Cast<DataRow>().Select(Row => (int)Row["Issue Number"]).Intersect(Numbers));

			Reports.SelectedIndex = 1;
			DataTable All = (DataTable)Grid.DataSource;
			// The closed issue's row index, set below as the grid's current row.
			int Closed = All.Rows.IndexOf(All.Rows.Cast<DataRow>().Single(Row => (int)Row["Issue Number"] == Numbers[1]));
			Assert.Equal(Numbers, All.Rows.Cast<DataRow>().Select(Row => (int)Row["Issue Number"]).Intersect(Numbers));

			Grid.CurrentRowIndex = Closed;
			// OnDoubleClick is protected, so it is invoked through reflection to raise DoubleClick
			// as a user's double click would.
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] {EventArgs.Empty});
			Assert.Equal(1, Tabs.SelectedIndex);
			Assert.Equal(Numbers[1].ToString(), Get<TextBox>(Main, "txtIssueNum").Text);

			Reports.SelectedIndex = -1;	// as clearing the list on coming back to the tab does under Windows
			Tabs.SelectedIndex = 2;
			// Coming back with nothing selected must leave exactly the two reports, not a second
			// copy of them.
			Assert.Equal(2, Reports.Items.Count);
		}
	}
}
