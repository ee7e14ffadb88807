/*
 * Tests ConsoleLogger at WarningMessage level: the lower-level message is dropped, the warning
 * goes to standard output and the error goes to standard error, each followed by a line break.
 */
using System;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class ConsoleLoggerTests
    {
        [Fact]
        public void WritesFromItsLevelUpAndErrorsToStandardError()
        {
            var (output, error) = ConsoleCapture.Run(() =>
            {
                using (ISimpleLogger logger = new ConsoleLogger(VerbosityLevel.WarningMessage))
                {
                    logger.WriteMessage(VerbosityLevel.SimpleNotification, "dropped");
                    logger.WriteMessage(VerbosityLevel.WarningMessage, "warning");
                    // An error sent through WriteEvent also goes to standard error.
                    logger.WriteEvent(VerbosityLevel.ErrorMessage, "error");
                }
            });

            Assert.Equal("warning" + Environment.NewLine, output);
            Assert.Equal("error" + Environment.NewLine, error);
        }
    }
}
