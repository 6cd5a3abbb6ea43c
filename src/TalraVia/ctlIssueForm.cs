/*
 * Lays out one caption and one input per field of an issue in a left or a right column. On Save,
 * it copies each input's text back into the field the input was built from and sends the whole
 * issue to BTService.
 */
using System;
using System.Windows.Forms;
using TalraVia.Calsatia;

namespace TalraVia
{
	/// <summary>
	/// Shows the fields of one issue, laid out as each field's FieldLayout says, and saves them.
	/// </summary>
	public class ctlIssueForm : System.Windows.Forms.UserControl
	{
		public BugTrackingWse BTService;
		private BugTrackingIssue Issue;

		public void ShowIssue(BugTrackingIssue Issue)
		{
			this.Issue = Issue;
			this.Controls.Clear();
			int Half = this.Width / 2;
			// Holds the next free y offset for each column: index 0 is left and 1 is right. Any
			// Position other than "Right" lands in the left column.
			int[] Top = new int[2];
			foreach( IssueField Field in Issue.Fields )
			{
				int Side = Field.Layout.Position=="Right" ? 1 : 0;
				Control Input;
				if( Field.Layout.FieldType=="List" )
				{
					ComboBox ListInput = new ComboBox();
					ListInput.DropDownStyle = ComboBoxStyle.DropDownList;
					ListInput.Items.AddRange(Field.Choices);
					ListInput.SelectedItem = Field.Value;
					Input = ListInput;
				}
				else
				{
					TextBox TextInput = new TextBox();
					TextInput.Multiline = Field.Layout.LinesNum > 1;
					TextInput.Text = Field.Value;
					Input = TextInput;
				}
				Label Caption = new Label();
				Caption.Text = Field.Name;
				Caption.SetBounds(Side * Half, Top[Side], 70, 20);
				// With Width 400, Half is 200, so a right field's input starts at 270 and is 122
				// wide. Height is 20 per line, so LinesNum 4 gives 80, and 0 still gives 20.
				Input.SetBounds(Side * Half + 70, Top[Side], Half - 78, 20 * Math.Max(Field.Layout.LinesNum, 1));
				Input.Enabled = !Issue.IsReadOnly;
				// Save finds fields only through this Tag, so every input must carry its field.
				Input.Tag = Field;
				Top[Side] += Input.Height + 6;
				this.Controls.AddRange(new Control[] {Caption, Input});
			}
		}

		public BugTrackingIssue Save()
		{
			foreach( Control Input in this.Controls )
				if( Input.Tag is IssueField )
					((IssueField)Input.Tag).Value = Input.Text;
			return BTService.SaveIssue(Issue);
		}
	}
}
