using System;
using System.IO;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class ConsoleLoggerTests
    {
        [Fact]
        public void WritesFromItsLevelUpAndErrorsToStandardError()
        {
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            var output = new StringWriter();
            var error = new StringWriter();
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                using (ISimpleLogger logger = new ConsoleLogger(VerbosityLevel.WarningMessage))
                {
                    logger.WriteMessage(VerbosityLevel.SimpleNotification, "dropped");
                    logger.WriteMessage(VerbosityLevel.WarningMessage, "warning");
                    logger.WriteEvent(VerbosityLevel.ErrorMessage, "error");
                }
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
            Assert.Equal("warning" + Environment.NewLine, output.ToString());
            Assert.Equal("error" + Environment.NewLine, error.ToString());
        }
    }
}
