using System;
using System.IO;
using Xunit;

// Console output is redirected by some tests and controls must not be created in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Synovex.Utilities.Tests
{
    internal static class ConsoleCapture
    {
        /// <summary>
        /// Runs the action and returns what it wrote to standard output and standard error.
        /// </summary>
        public static (string Out, string Error) Run(Action action)
        {
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            var output = new StringWriter();
            var error = new StringWriter();
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }
            return (output.ToString(), error.ToString());
        }
    }
}
