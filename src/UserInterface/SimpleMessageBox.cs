using System.Windows.Forms;

namespace Synovex.Utilities.UserInterface
{
	/// <summary>
	/// Shows modal message boxes captioned with the application's product name, with the texts
	/// translated when a translator is given.
	/// </summary>
	public sealed class SimpleMessageBox
	{
		private readonly string moduleName;
		private readonly ITranslationTextLoader translator;

		/// <summary>
		/// Initialize a new instance of the <see cref="SimpleMessageBox"/> class that shows texts as
		/// they are given.
		/// </summary>
		public SimpleMessageBox()
		{
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="SimpleMessageBox"/> class that translates texts.
		/// </summary>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		public SimpleMessageBox(ITranslationTextLoader translator, string moduleName)
		{
			this.translator = translator;
			this.moduleName = moduleName;
		}

		/// <summary>
		/// Shows an error message.
		/// </summary>
		/// <param name="message">The message, or the name of its translation.</param>
		public void DisplayErrorMessage(string message)
		{
			Display(message, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Shows an information message.
		/// </summary>
		/// <param name="message">The message, or the name of its translation.</param>
		public void DisplayMessage(string message)
		{
			Display(message, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Shows a warning message.
		/// </summary>
		/// <param name="message">The message, or the name of its translation.</param>
		public void DisplayWarningMessage(string message)
		{
			Display(message, MessageBoxIcon.Warning);
		}

		private void Display(string message, MessageBoxIcon icon)
		{
			// As TranslateWindowsForm.GetText does, a message without translation is shown as given.
			string translation;
			if ((translator == null) || !translator.TryGetText(moduleName, message, out translation))
			{
				translation = message;
			}

			MessageBox.Show(translation, Application.ProductName, MessageBoxButtons.OK, icon);
		}
	}
}
