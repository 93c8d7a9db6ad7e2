using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ObriRex.Navigator;

namespace ObriRex.Navigator.Example
{
	/// <summary>
	/// Starts a form with a Navigator, or with "design" the Navigator on a design surface.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			if (args.Length > 0 && args[0] == "design")
				Application.Run(DesignHost.CreateForm());
			else
				Application.Run(CreateForm());
		}

		/// <summary>
		/// A Navigator with a few groups of nested nodes, a group panel, and a path selector bound to it.
		/// </summary>
		static Form CreateForm()
		{
			Form oForm = new Form();
			oForm.Text = "ObriRex Navigator example";
			oForm.ClientSize = new Size(420, 360);

			Navigator oNavigator = new Navigator();
			oNavigator.Location = new Point(8, 40);
			oNavigator.Size = new Size(404, 312);
			oForm.Controls.Add(oNavigator);

			oNavigator.AddNodeByPath("\\Mail\\Inbox\\Projects");
			oNavigator.AddNodeByPath("\\Mail\\Inbox\\Family");
			oNavigator.AddNodeByPath("\\Mail\\Sent Items");
			oNavigator.AddNodeByPath("\\Mail\\Deleted Items");
			oNavigator.AddNodeByPath("\\Calendar\\Meetings\\Weekly");
			oNavigator.AddNodeByPath("\\Calendar\\Holidays");
			oNavigator.AddNodeByPath("\\Notes\\Ideas\\Drafts", "drafts");
			oNavigator.AddNodeByPath("\\Notes\\Ideas\\Done");
			oNavigator.Groups[2].AddPanel();

			NavigatorPathSelector oSelector = new NavigatorPathSelector();
			oSelector.Location = new Point(8, 8);
			oSelector.Size = new Size(404, 24);
			oSelector.Navigator = oNavigator;
			oForm.Controls.Add(oSelector);

			Node oDrafts = oNavigator.GetNodeByKey("drafts");
			oNavigator.ExpandPath(oDrafts);
			oNavigator.SelectedNode = oDrafts;
			return oForm;
		}
	}
}
