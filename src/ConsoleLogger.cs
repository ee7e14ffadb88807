using System;

namespace Synovex.Utilities
{
/// <summary>
/// Logger that write to console.
/// </summary>
	public sealed class ConsoleLogger : ISimpleLogger, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConsoleLogger" /> class.
		/// </summary>
		/// <param name="displayLevel">The display level.</param>
		public ConsoleLogger(VerbosityLevel displayLevel)
		{
			this.displayLevel = displayLevel;
		}
		/// <summary>
		/// Dispose the current instance.
		/// </summary>
		public void Dispose()
		{
		}
		/// <summary>
		/// Writes an event to the log.
		/// </summary>
		/// <param name="level">The level of the event to write.</param>
		/// <param name="eventTxt">The event description to write.</param>
		public void WriteEvent(VerbosityLevel level, string eventTxt)
		{
			WriteToLog(level, eventTxt);
		}

		/// <summary>
		/// Writes a message to the log.
		/// </summary>
		/// <param name="level">The level of the event to write.</param>
		/// <param name="message">The message to write.</param>
		public void WriteMessage(VerbosityLevel level, string message)
		{
			WriteToLog(level, message);
		}

		void WriteToLog(VerbosityLevel level, string text)
		{
			// This relies on the enum order: messages below the configured level are dropped.
			if (level < displayLevel)
				return;
			// Only error messages go to standard error, so help printed on a parse failure reaches
			// stderr.
			if (level == VerbosityLevel.ErrorMessage)
				Console.Error.WriteLine(text);
			else
				Console.WriteLine(text);
		}

		private readonly VerbosityLevel displayLevel;
	}
}
