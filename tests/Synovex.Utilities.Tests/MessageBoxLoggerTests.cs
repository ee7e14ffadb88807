/*
 * Drives MessageBoxLogger through real message boxes. A timer closes each box as it appears and
 * reads its text and icon by reflection. This lets the tests check which icon each verbosity level
 * gets and that a translator replaces only the texts it has entries for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class MessageBoxLoggerTests
    {
        /// <summary>
        /// Writes the messages, closing each box from a timer once it shows, and returns what each box
        /// showed: text and icon, read from the fields of Mono's message box form.
        /// </summary>
        private static List<string[]> WriteAndRead(ISimpleLogger logger, params (VerbosityLevel Level, string Message)[] messages)
        {
            var shown = new List<string[]>();
            // A Windows Forms timer ticks only while a message loop runs. The modal box shown by
            // WriteMessage supplies that loop, so each box is read and closed and WriteMessage
            // returns before the next message is written.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The open forms are copied to an array first, because closing a box changes
                    // Application.OpenForms while the loop runs over it.
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        const BindingFlags Fields = BindingFlags.NonPublic | BindingFlags.Instance;
                        shown.Add(new[]
                        {
                            (string)box.GetType().GetField("msgbox_text", Fields).GetValue(box),
                            box.GetType().GetField("alert_type", Fields).GetValue(box).ToString()
                        });
                        box.Close();
                    }
                };
                timer.Start();
                foreach (var (level, message) in messages)
                    logger.WriteMessage(level, message);
            }
            return shown;
        }

        [Fact]
        public void ShowsEachLevelWithItsIcon()
        {
            // The value 7 names no defined level and is expected to fall back to the error icon.
            var shown = WriteAndRead(new MessageBoxLogger(),
                (VerbosityLevel.ErrorMessage, "Disk full"),
                (VerbosityLevel.WarningMessage, "Disk nearly full"),
                (VerbosityLevel.SimpleNotification, "Disk checked"),
                ((VerbosityLevel)7, "Unknown level"));

            Assert.Equal(new[]
            {
                new[] { "Disk full", "Error" },
                new[] { "Disk nearly full", "Warning" },
                new[] { "Disk checked", "Information" },
                new[] { "Unknown level", "Error" }
            }, shown);
        }

        [Fact]
        public void ShowsTheTranslationWhereThereIsOne()
        {
            // The German resources of the test assembly supply Die Platte ist voll for Disk full
            // under the module Messages; a text without an entry is shown as written.
            var german = TranslationTextLoader.LoadInternalTranslation(typeof(MessageBoxLoggerTests).Assembly, "de");
            var logger = new MessageBoxLogger(german, "Messages");

            var shown = WriteAndRead(logger,
                (VerbosityLevel.WarningMessage, "Disk full"),
                (VerbosityLevel.WarningMessage, "Not translated"));

            Assert.Equal(new[] { "Die Platte ist voll", "Not translated" }, shown.Select(box => box[0]));
            // The logger refuses events, and an empty module name is refused when it is
            // constructed.
            Assert.Throws<NotSupportedException>(() => logger.WriteEvent(VerbosityLevel.ErrorMessage, "event"));
            Assert.Throws<ArgumentNullException>(() => new MessageBoxLogger(german, ""));
        }
    }
}
