namespace Synovex.Utilities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Synovex.Utilities.UserInterface;

    /// <summary>
    /// A message box as a simplified logger.
    /// </summary>
    public sealed class MessageBoxLogger : ISimpleLogger, IDisposable
    {
        /// <summary>
        /// Every level is shown through this one box; it is created in the constructor and never
        /// replaced.
        /// </summary>
        private readonly SimpleMessageBox messageBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxLogger"/> class.
        /// </summary>
        public MessageBoxLogger() => this.messageBox = new SimpleMessageBox();

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxLogger"/> class.
        /// </summary>
        /// <param name="translator">A user-specified translator.</param>
        /// <param name="moduleName">The name of the namespace/ module.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="translator"/> is null, or <paramref name="moduleName"/> is null or empty.
        /// </exception>
        public MessageBoxLogger(ITranslationTextLoader translator, string moduleName)
        {
            if (translator is null)
                throw new ArgumentNullException(nameof(translator));

            // An empty module name is rejected in the same way as a null one, and both cases
            // report ArgumentNullException.
            if (string.IsNullOrEmpty(moduleName))
                throw new ArgumentNullException(nameof(moduleName));

            this.messageBox = new SimpleMessageBox(translator, moduleName);
        }

        /// <summary>
        /// Releases nothing; no resources are held.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// This logger only shows messages; event writing always throws, so callers must use
        /// WriteMessage instead.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "WriteMessage", Justification = "Function name")]
        public void WriteEvent(VerbosityLevel level, string eventTxt) =>
            throw new NotSupportedException($"Only '{nameof(this.WriteMessage)}()' function is supported");

        public void WriteMessage(VerbosityLevel level, string message)
        {
            switch (level)
            {
                case VerbosityLevel.ErrorMessage:
                    this.messageBox.DisplayErrorMessage(message);
                    break;
                case VerbosityLevel.WarningMessage:
                    this.messageBox.DisplayWarningMessage(message);
                    break;
                case VerbosityLevel.SimpleNotification:
                    this.messageBox.DisplayMessage(message);
                    break;
                // Any level that is not listed, including values cast from integers, is shown as
                // an error so that the message is still seen.
                default:
                    this.messageBox.DisplayErrorMessage(message);
                    break;
            }
        }
    }
}
