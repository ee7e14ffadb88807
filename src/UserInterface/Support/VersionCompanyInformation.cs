using System;
using System.Windows.Forms;

namespace Synovex.Utilities.UserInterface.Support
{
	/// <summary>
	/// Two rows, version and company, each with a caption and a value. The control widens itself to
	/// fit its widest row whenever a text changes; it never shrinks.
	/// </summary>
	public class VersionCompanyInformation : UserControl
	{
		private const int ColumnGap = 6;
		private const int RowGap = 4;

		private readonly Label companyNameCaption = new Label();
		private readonly Label companyNameValue = new Label();
		private readonly Label versionNumberCaption = new Label();
		private readonly Label versionNumberValue = new Label();

		/// <summary>
		/// Initialize a new instance of the <see cref="VersionCompanyInformation"/> class.
		/// </summary>
		public VersionCompanyInformation()
		{
			foreach (Label label in new[] {versionNumberCaption, versionNumberValue, companyNameCaption, companyNameValue})
			{
				label.AutoSize = true;
				Controls.Add(label);
			}
			companyNameCaption.Top = companyNameValue.Top = versionNumberCaption.PreferredHeight + RowGap;
		}

		/// <summary>
		/// Gets or sets the caption of the company row.
		/// </summary>
		public string CompanyNameCaption
		{
			get { return companyNameCaption.Text; }
			set { SetText(companyNameCaption, value); }
		}

		/// <summary>
		/// Gets or sets the company name; null shows nothing.
		/// </summary>
		public string CompanyNameValue
		{
			get { return companyNameValue.Text; }
			set { SetText(companyNameValue, value); }
		}

		/// <summary>
		/// Gets or sets the caption of the version row.
		/// </summary>
		public string VersionNumberCaption
		{
			get { return versionNumberCaption.Text; }
			set { SetText(versionNumberCaption, value); }
		}

		/// <summary>
		/// Gets or sets the version number; null shows nothing.
		/// </summary>
		public string VersionNumberValue
		{
			get { return versionNumberValue.Text; }
			set { SetText(versionNumberValue, value); }
		}

		private void SetText(Label label, string text)
		{
			label.Text = text;

			// The values start in one column after the wider caption.
			int valueLeft = Math.Max(versionNumberCaption.PreferredWidth, companyNameCaption.PreferredWidth) + ColumnGap;
			versionNumberValue.Left = companyNameValue.Left = valueLeft;
			int requiredWidth = valueLeft + Math.Max(versionNumberValue.PreferredWidth, companyNameValue.PreferredWidth);
			if (requiredWidth > Width)
			{
				Width = requiredWidth;
			}
		}
	}
}
