/*
 * Tests opening, saving and reading application configuration files kept in a company folder under
 * the local application data folder. xUnit creates a new instance for each test and disposes it
 * afterwards, so Dispose deletes that folder after every test. The tests cover typed values,
 * change events, how names are matched, a file held open by another instance, a bare file name,
 * and which lines of a hand-written file are read.
 */
using System;
using System.IO;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class ConfigurationTests : IDisposable
    {
        private const string Company = "Synovex.Utilities.Tests.Company";

        private readonly string folder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Company);

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void ChangesAreSavedAndReadBackTyped()
        {
            // "Program.exe" here and "Program" below both lead to Program.cfg.
            Assert.True(OpenConfiguration.TryOpenApplicationConfiguration(Company, "Program.exe", out var configuration));
            int changes = 0;
            using (configuration)
            {
                Assert.False(configuration.IsReadOnly);
                // Four SetValue calls raise three events, because setting "Title" to the same text
                // again changes nothing.
                configuration.Changed += (sender, e) => changes++;
                configuration.SetValue("WindowWidth", 640);
                configuration.SetValue("Maximised", true);
                configuration.SetValue("Title", "Hello = world");
                configuration.SetValue("Title", "Hello = world");
                Assert.True(configuration.IsChanged);
                // Save clears IsChanged.
                configuration.Save();
                Assert.False(configuration.IsChanged);
            }
            // Counted after the configuration was disposed, so disposing raised no further events.
            Assert.Equal(3, changes);
            Assert.True(File.Exists(Path.Combine(folder, "Program.cfg")));

            Assert.True(OpenConfiguration.TryOpenApplicationConfiguration(Company, "Program", out configuration));
            using (configuration)
            {
                // Names are matched without regard to case and accents.
                Assert.Equal(640, configuration.GetValueOrDefault("WINDOWwidth", 0));
                Assert.True(configuration.GetValueOrDefault("Maximísed", false));
                Assert.Equal("Hello = world", configuration.GetValueOrDefault("title", null));
                Assert.Equal("none", configuration.GetValueOrDefault("Missing", "none"));
                // A text that is no number is no int and no bool.
                Assert.False(configuration.TryGet("Title", out int number));
                Assert.False(configuration.TryGet("Title", out bool flag));
                // A name with a space is rejected with an ArgumentException.
                Assert.Throws<ArgumentException>(() => configuration.SetValue("Two words", 1));
            }
        }

        [Fact]
        public void AFileHeldElsewhereOpensReadOnly()
        {
            // While holder keeps the file open, a second open of the same file is read-only.
            Assert.True(OpenConfiguration.TryOpenApplicationConfiguration(Company, "Held", out var holder));
            using (holder)
            {
                holder.SetValue("Name", "value");
                holder.Save();

                Assert.True(OpenConfiguration.TryOpenApplicationConfiguration(Company, "Held", out var reader));
                using (reader)
                {
                    Assert.True(reader.IsReadOnly);
                    Assert.Equal("value", reader.GetValueOrDefault("Name", null));
                    // Writing to the read-only copy throws, whereas reading still works.
                    Assert.Throws<InvalidOperationException>(() => reader.SetValue("Name", "other"));
                    Assert.Throws<InvalidOperationException>(() => reader.Save());
                }
            }
        }

        [Fact]
        public void ABareFileNameIsKeptInTheCurrentFolder()
        {
            // OpenConfiguration passes a bare name where the local application data folder is empty,
            // as .NET Framework gives it for a profile without one, and the company is empty.
            Directory.CreateDirectory(folder);
            string current = Environment.CurrentDirectory;
            // A bare name is resolved against the current folder, so that folder is pointed at the
            // test folder and restored in finally so that later tests are not affected.
            Environment.CurrentDirectory = folder;
            try
            {
                // The class is not public, so it is created by reflection with the file name as
                // its constructor argument.
                Type type = typeof(OpenConfiguration).Assembly.GetType("Synovex.Utilities.SimpleConfiguration");
                using (var configuration = (ISimpleConfiguration)Activator.CreateInstance(type, "Bare.cfg"))
                {
                    // Load must come before SetValue and Save, as OpenConfiguration's own sequence
                    // does.
                    type.GetMethod("Load").Invoke(configuration, null);
                    configuration.SetValue("Name", "value");
                    configuration.Save();
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            // Saved as name=value with no spaces around the equal sign.
            Assert.Equal("Name=value", File.ReadAllText(Path.Combine(folder, "Bare.cfg")).Trim());
        }

        [Fact]
        public void OnlyTheLeadingSectionIsRead()
        {
            Directory.CreateDirectory(folder);
            // The file holds a comment, a value with spaces around '=', a line with an empty name,
            // a line without '=', and a section header followed by another entry.
            File.WriteAllText(Path.Combine(folder, "Manual.cfg"),
                "# comment\nflag = 2\n=no name\nno equal sign\n[Section]\nlater=1\n");

            Assert.True(OpenConfiguration.TryOpenApplicationConfiguration(Company, "Manual", out var configuration));
            using (configuration)
            {
                // The spaces are trimmed away, and the value 2 reads as true.
                Assert.True(configuration.TryGet("flag", out bool flag) && flag);
                // Nothing after the first section header is read.
                Assert.False(configuration.TryGet("later", out string later));
                // Skipping the malformed lines while loading does not count as a change.
                Assert.False(configuration.IsChanged);
            }
        }
    }
}
