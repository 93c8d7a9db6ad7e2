/*
 * Defines a License subclass that only stores a key, a serial number and product text, and a
 * design-time ControlDesigner for the path selector. The designer hides seven inherited appearance
 * and text properties from the property grid, then lets the base class do its own filtering.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObriRex.Navigator.Design
{
	internal class EncryptedLicense : License 
	{
		private string _key;
		private ushort _serialNo;
		private string _productInfo;

		public EncryptedLicense(string key, ushort serialNo, string productInfo)
		{
			_key = key;
			_serialNo = serialNo;
			_productInfo = productInfo;
		}
		public override string LicenseKey
		{
			get { return _key; }
		}
		public string ProductInfo
		{
			get { return _productInfo; }
		}
		public ushort SerialNo
		{
			get { return _serialNo; }
		}
		/// <summary>
		/// Nothing to release here, because the license holds only two strings and a number.
		/// </summary>
		public override void Dispose()
		{
		}
	}

	/// <summary>
	/// Designer class for the NavigatorPathSelector Control
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)] 
	internal class NavigatorPathSelectorDesigner : ControlDesigner
	{
		/// <summary>
		/// Runs when the designer builds the property list, so removed names never reach the grid.
		/// Names that are not in the dictionary are skipped.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			// Remove all the properties we don't want...
			string[] propertiesToRemove = {
				  "BackColor", "BackgroundImage", "ForeColor", 
				  "RightToLeft", "Text", "ImeMode", "CausesValidation"};

			foreach (string prop in propertiesToRemove)
			{
				if (properties.Contains(prop))
				{
					properties.Remove(prop);
				}
			}

			// The base call comes after the removals, so the base filtering works on the reduced
			// set.
			base.PreFilterProperties(properties);
		}
	}
}
