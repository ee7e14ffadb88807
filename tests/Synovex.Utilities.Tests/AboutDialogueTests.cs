/*
 * Tests the about dialogue through a small subclass that reaches its protected key handling and
 * its child controls. Each dialogue runs in a real message loop through FormRunner.ShowAndCheck,
 * so the checks see the dialogue after loading, layout and translation. The tests cover the
 * translated captions, the version and company rows, the library list's text and formatting,
 * closing on Escape, widening for a long name, and a referenced library whose file is gone. A last
 * test drives VersionCompanyInformation directly, without a form.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.CSharp;
using Synovex.Utilities.UserInterface;
using Synovex.Utilities.UserInterface.Support;
using Xunit;

namespace Synovex.Utilities.Tests
{
    /// <summary>
    /// The program's own form; the dialogue describes the assembly it lives in.
    /// </summary>
    public class OwnerForm : Form
    {
    }

    public class AboutDialogueTests
    {
        /// <summary>
        /// Exposes what the tests need from the dialogue: key presses, the one child control of a
        /// type, and the name label.
        /// </summary>
        private sealed class Dialogue : AboutDialogue
        {
            public Dialogue(Form parent) : base(parent)
            {
            }

            /// <summary>
            /// Calls the key handler directly instead of sending a window message, so the test does
            /// not depend on keyboard focus.
            /// </summary>
            public void Press(char key) => OnKeyPress(new KeyPressEventArgs(key));

            /// <summary>
            /// Single looks only at direct children and throws when there are none or several, so a
            /// duplicated control fails the test.
            /// </summary>
            public T Find<T>() where T : Control => Controls.OfType<T>().Single();

            /// <summary>
            /// Looks the label up by its control name; the cast fails if a control of another type
            /// has that name.
            /// </summary>
            public Label NameLabel => (Label)Controls["applicationNameLabel"];
        }

        [Fact]
        public void ShowsTheProgramTranslatedWithItsLibrariesAndClosesOnEscape()
        {
            // The owner form is passed to the dialogue, which, as OwnerForm's comment says,
            // describes the owner's assembly; that is the test assembly here.
            using (var owner = new OwnerForm())
            using (var dialogue = new Dialogue(owner))
            {
                // Set before showing so that the texts checked in Shown are already translated.
                dialogue.Translator = TranslationTextLoader.LoadInternalTranslation(typeof(OwnerForm).Assembly, "de");
                // This native library is expected later as the name "zlib" on its own line,
                // followed by the line "\t1.2.13".
                dialogue.AddNativeLibrary("zlib", new Version(1, 2, 13));
                bool closed = false;
                // Lets the test see whether Escape closed the dialogue, because the dialogue does
                // not report this in any other way.
                dialogue.FormClosed += (sender, e) => closed = true;

                // The checks run in the Shown handler; an exception there is rethrown after
                // Application.Run returns, so a failed Assert still fails the test.
                FormRunner.ShowAndCheck(dialogue, () =>
                {
                    Assert.Equal("Über", dialogue.Text);
                    Assert.Equal("Synovex Utilities Tests", dialogue.NameLabel.Text);
                    var information = dialogue.Find<VersionCompanyInformation>();
                    Assert.Equal("Fassung:", information.VersionNumberCaption);
                    Assert.Equal("1.2.3", information.VersionNumberValue);
                    Assert.Equal("Firma:", information.CompanyNameCaption);
                    Assert.Equal("Synovex Test Company", information.CompanyNameValue);

                    // Mono's mscorlib and facades are not in the global assembly cache, so they are listed too.
                    var libraries = dialogue.Find<RichTextBox>();
                    // Splits on '\n' and drops empty lines, so blank lines and a trailing line
                    // break do not shift the indexes; lines[0] must be the heading.
                    string[] lines = libraries.Text.Split('\n').Where(line => line.Length > 0).ToArray();
                    Assert.Equal("Verwendete Bibliotheken", lines[0]);
                    // Version lines start with a tab, so the remaining lines are the library
                    // names.
                    string[] names = lines.Skip(1).Where(line => line[0] != '\t').ToArray();
                    // The names must already be in case-insensitive order: a sorted copy is
                    // compared with the list as shown.
                    Assert.Equal(names.OrderBy(name => name, StringComparer.OrdinalIgnoreCase), names);
                    Assert.Contains("Synovex.Utilities", names);
                    Assert.Contains("xunit.core", names);
                    Assert.DoesNotContain("System", names);
                    Assert.DoesNotContain("System.Windows.Forms", names);
                    // If "zlib" were missing, IndexOf would return -1 and the check would read
                    // lines[0], the heading, so it would still fail.
                    Assert.Equal("\t1.2.13", lines[Array.IndexOf(lines, "zlib") + 1]);
                    // The first five characters belong to the heading, which must be centred and
                    // underlined.
                    libraries.Select(0, 5);
                    Assert.Equal(HorizontalAlignment.Center, libraries.SelectionAlignment);
                    Assert.True(libraries.SelectionFont.Underline);
                    // A library name, by contrast, must be left-aligned and bold.
                    libraries.Select(libraries.Text.IndexOf("zlib", StringComparison.Ordinal), 4);
                    Assert.Equal(HorizontalAlignment.Left, libraries.SelectionAlignment);
                    Assert.True(libraries.SelectionFont.Bold);

                    // An ordinary key must leave the dialogue open; only character 27, Escape,
                    // closes it.
                    dialogue.Press('a');
                    Assert.False(closed);
                    dialogue.Press((char)27);
                    Assert.True(closed);
                });
            }
        }

        [Fact]
        public void WidensForALongNameAndHasNoHeadingWithoutText()
        {
            // With the name "X" and no UsedLibrariesText, the dialogue keeps its width and the
            // list has no underlined heading.
            using (var owner = new OwnerForm())
            using (var dialogue = new Dialogue(owner) { TranslatableApplicationName = "X" })
            {
                // Read before showing so that any widening done while the dialogue loads is
                // caught.
                int width = dialogue.Width;
                FormRunner.ShowAndCheck(dialogue, () =>
                {
                    Assert.Equal(width, dialogue.Width);
                    Assert.DoesNotContain(@"\ul", dialogue.Find<RichTextBox>().Rtf);
                });
            }

            using (var owner = new OwnerForm())
            using (var dialogue = new Dialogue(owner) { TranslatableApplicationName = new string('W', 80), UsedLibrariesText = "Libraries" })
            {
                int width = dialogue.Width;
                FormRunner.ShowAndCheck(dialogue, () =>
                {
                    // The margin of 300 pixels only tells widening apart from small layout
                    // changes.
                    Assert.True(dialogue.Width > width + 300);
                    // The name label must be widened to fit its whole text, not cut off.
                    Assert.Equal(dialogue.NameLabel.PreferredWidth, dialogue.NameLabel.Width);
                    Assert.StartsWith("Libraries\n", dialogue.Find<RichTextBox>().Text);
                });
            }
        }

        [Fact]
        public void ListsALibraryThatIsNotDeployedByItsName()
        {
            // A fresh folder per run keeps the compiled assemblies apart from other runs.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The third reference is NotDeployed.dll in the same folder; it is also used as the
            // output path of the first compile.
            var program = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(folder, "NotDeployed.dll") }, Path.Combine(folder, "Program.dll"));
            using (var compiler = new CSharpCodeProvider())
            {
                // This compile must come first, because Program.dll is compiled against the file
                // it writes.
                compiler.CompileAssemblyFromSource(new CompilerParameters { OutputAssembly = program.ReferencedAssemblies[2] }, "public class Gone { }");
                // Use() refers to Gone, so Program.dll records a reference to NotDeployed.
                compiler.CompileAssemblyFromSource(program, "public class Owner : System.Windows.Forms.Form { public object Use() { return new Gone(); } }");
            }
            // Deleting the file after both compiles leaves the reference in Program.dll but
            // nothing to load for it.
            File.Delete(program.ReferencedAssemblies[2]);

            // The owner comes from the compiled assembly, so the dialogue lists that assembly's
            // references, including the missing one.
            using (var owner = (Form)Assembly.LoadFrom(program.OutputAssembly).CreateInstance("Owner"))
            using (var dialogue = new Dialogue(owner) { UsedLibrariesText = "Libraries" })
            {
                // The newlines on both sides show that the name stands on a line of its own.
                FormRunner.ShowAndCheck(dialogue, () => Assert.Contains("\nNotDeployed\n", dialogue.Find<RichTextBox>().Text));
            }
        }

        [Fact]
        public void VersionInformationWidensToItsWidestRow()
        {
            // A starting width of 100 shows whether the control keeps its width or grows.
            using (var information = new VersionCompanyInformation { Width = 100 })
            {
                information.CompanyNameCaption = "Company:";
                information.CompanyNameValue = "Short";
                // "Company:" and "Short" fit within 100, and the control never shrinks, so the
                // width stays as it was.
                Assert.Equal(100, information.Width);

                // A 40-character caption moves the value column, since values start ColumnGap past
                // the wider caption.
                information.VersionNumberCaption = new string('C', 40);
                information.CompanyNameValue = new string('V', 40);
                var company = information.Controls.OfType<Label>().Single(label => label.Text == information.CompanyNameValue);
                // The required width is the value column's left edge plus the widest value, so the
                // long value ends exactly at the right edge of the control.
                Assert.Equal(company.Right, information.Width);
                // The value starts to the right of the long caption's right edge, because the gap
                // of ColumnGap pixels separates them.
                Assert.True(company.Left > information.Controls.OfType<Label>().Single(label => label.Text == information.VersionNumberCaption).Right);
            }
        }
    }
}
