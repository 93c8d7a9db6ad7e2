namespace ObriRex.Navigator.Design
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Dialog of the navigator action menu's "About Navigator..." item: the product name, the
	/// library's version and an OK button.
	/// </summary>
	internal class AboutBox : Form
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AboutBox()
		{
			Label oLabel = new Label();
			oLabel.Text = "ObriRex Navigator" + Environment.NewLine
				+ "Version " + typeof(Navigator).Assembly.GetName().Version.ToString() + Environment.NewLine + Environment.NewLine
				+ "Outlook-style navigator control for Windows Forms.";
			oLabel.SetBounds(12, 12, 268, 72);

			Button oButtonOK = new Button();
			oButtonOK.Text = "OK";
			oButtonOK.DialogResult = DialogResult.OK;
			oButtonOK.SetBounds(205, 92, 75, 24);

			Controls.Add(oLabel);
			Controls.Add(oButtonOK);
			AcceptButton = oButtonOK;
			CancelButton = oButtonOK;

			Text = "About Navigator";
			ClientSize = new Size(292, 128);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
