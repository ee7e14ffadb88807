/*
 * Exercises TranslateWindowsForm on a test form that nests controls in a panel, a group, a tool
 * strip, a three-level menu and a context menu shared by two controls. Controls and items are
 * matched to entries by their Name under the module TranslatedForm. German comes from the test
 * assembly's resources and other languages from .lang files. The tests check that the whole
 * control tree is reached and that edit boxes are left to FillForm. They also cover how label
 * anchoring is adjusted while text changes, how combo boxes are filled and which arguments
 * LoadTranslations refuses.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Synovex.Utilities.Tests
{
    public class TranslatedForm : Form
    {
        internal readonly Button OkButton = new Button { Name = "okButton", Text = "OK" };
        /// <summary>
        /// Both labels anchor Top and Right and differ only in alignment, so the anchoring test can
        /// tell a left-aligned label from a centred one.
        /// </summary>
        internal readonly StaticLabel NameLabel = new StaticLabel
        {
            Name = "nameLabel", Text = "Name", TextAlign = ContentAlignment.MiddleLeft, Anchor = AnchorStyles.Top | AnchorStyles.Right
        };
        internal readonly StaticLabel TitleLabel = new StaticLabel
        {
            Name = "titleLabel", Text = "Title", TextAlign = ContentAlignment.MiddleCenter, Anchor = AnchorStyles.Top | AnchorStyles.Right
        };
        internal readonly CheckBox AgreeCheckBox = new CheckBox { Name = "agreeCheckBox", Text = "Agree" };
        internal readonly RadioButton OneRadioButton = new RadioButton { Name = "oneRadioButton", Text = "One" };
        /// <summary>
        /// The group holds both a button and an edit box, so one test sees the button translated
        /// and another sees only the edit box filled.
        /// </summary>
        internal readonly Group DetailsGroup = new Group { Name = "detailsGroup", Text = "Details" };
        internal readonly Button InnerButton = new Button { Name = "innerButton", Text = "Inner" };
        internal readonly EditBox CityBox = new EditBox { Name = "cityBox" };
        internal readonly ToolStripButton SaveButton = new ToolStripButton { Name = "saveButton", Text = "Save" };
        internal readonly ToolStripMenuItem FileMenu = new ToolStripMenuItem { Name = "fileMenu", Text = "File", AccessibleRole = AccessibleRole.MenuItem };
        internal readonly ToolStripMenuItem OpenMenu = new ToolStripMenuItem { Name = "openMenu", Text = "Open", AccessibleRole = AccessibleRole.MenuItem };
        internal readonly ToolStripMenuItem RecentMenu = new ToolStripMenuItem { Name = "recentMenu", Text = "Recent", AccessibleRole = AccessibleRole.MenuItem };
        internal readonly ToolStripMenuItem CopyMenu = new ToolStripMenuItem { Name = "copyMenu", Text = "Copy", AccessibleRole = AccessibleRole.MenuItem };

        public TranslatedForm()
        {
            Text = "Designer caption";
            var panel = new Panel { Name = "panel" };
            panel.Controls.Add(OneRadioButton);
            DetailsGroup.Controls.Add(InnerButton);
            DetailsGroup.Controls.Add(CityBox);
            var toolStrip = new ToolStrip();
            toolStrip.Items.Add(SaveButton);
            var menu = new MenuStrip();
            menu.Items.Add(FileMenu);
            FileMenu.DropDownItems.Add(OpenMenu);
            OpenMenu.DropDownItems.Add(RecentMenu);
            var context = new ContextMenuStrip();
            context.Items.Add(CopyMenu);
            // One context menu serves two controls; its single item is still expected as Kopieren
            // after translation.
            OkButton.ContextMenuStrip = context;
            NameLabel.ContextMenuStrip = context;
            Controls.AddRange(new Control[] { OkButton, NameLabel, TitleLabel, AgreeCheckBox, panel, DetailsGroup, toolStrip, menu });
        }
    }

    public class TranslateWindowsFormTests
    {
        private static ITranslationTextLoader German() =>
            TranslationTextLoader.LoadInternalTranslation(typeof(TranslatedForm).Assembly, "de");

        [Fact]
        public void TranslatesAWholeDialogueFromResourcesAndFiles()
        {
            // The English file is named after the assembly with an _en suffix so that the
            // form-translations|en source finds it. The expected Save all shows that saveButton is
            // taken from this file.
            string folder = Path.Combine(Path.GetDirectoryName(typeof(TranslatedForm).Assembly.Location), "form-translations");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Synovex.Utilities.Tests_en.lang"), "[TranslatedForm]\nsaveButton=Save all\n");
            try
            {
                using (var form = new TranslatedForm())
                {
                    // The source argument reads as folder|language, next to the German resources
                    // chosen by de.
                    var translation = TranslateWindowsForm.LoadTranslations("Caption", form, "de", "form-translations|en");
                    FormRunner.ShowAndCheck(form, translation.TranslateMe);

                    Assert.Equal("Übersetzt", form.Text);
                    Assert.Equal("Gut", form.OkButton.Text);
                    Assert.Equal("Name des Kunden", form.NameLabel.Text);
                    Assert.Equal("Einverstanden", form.AgreeCheckBox.Text);
                    Assert.Equal("Eins", form.OneRadioButton.Text);
                    Assert.Equal("Einzelheiten", form.DetailsGroup.Text);
                    Assert.Equal("Innen", form.InnerButton.Text);
                    Assert.Equal("Save all", form.SaveButton.Text);
                    Assert.Equal(new[] { "Datei", "Öffnen", "Zuletzt", "Kopieren" },
                        new[] { form.FileMenu.Text, form.OpenMenu.Text, form.RecentMenu.Text, form.CopyMenu.Text });
                    // Edit fields keep their text; FillForm is for them.
                    Assert.Equal(string.Empty, form.CityBox.Text);

                    Assert.Equal("Gut", translation.GetText("okButton"));
                    // A name with no entry comes back unchanged, and a count of 3 selects the {0}
                    // Dateien pattern.
                    Assert.Equal("Missing", translation.GetText("Missing"));
                    Assert.True(translation.TryGetTextTranslationPattern("Files", "3", out string pattern));
                    Assert.Equal("{0} Dateien", pattern);
                }
            }
            finally
            {
                // The folder is deleted in finally so that a failed assertion leaves no file
                // behind to affect later runs.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LeftAlignedLabelsAreAnchoredLeftWhileTheirTextChanges()
        {
            using (var form = new TranslatedForm())
            {
                TranslateWindowsForm.TranslateControl(form, German(), "TranslatedForm");

                // TranslateControl gives the left-aligned label a Left and Top anchor for use
                // while its text changes but leaves its own anchor alone; the centred label keeps
                // Top and Right in both.
                Assert.Equal(AnchorStyles.Left | AnchorStyles.Top, form.NameLabel.AnchorWhileTextChanged);
                Assert.Equal(AnchorStyles.Top | AnchorStyles.Right, form.NameLabel.Anchor);
                Assert.Equal("Titel des Dialogs", form.TitleLabel.Text);
                Assert.Equal(AnchorStyles.Top | AnchorStyles.Right, form.TitleLabel.AnchorWhileTextChanged);
            }
        }

        [Fact]
        public void FillFormFillsNestedEditFieldsOnly()
        {
            using (var form = new TranslatedForm())
            {
                TranslateWindowsForm.FillForm(form, German(), "TranslatedForm");

                // Only the edit box nested in the group is filled; the label and the button keep
                // their designer text.
                Assert.Equal("Berlin", form.CityBox.Text);
                Assert.Equal("Name", form.NameLabel.Text);
                Assert.Equal("Inner", form.InnerButton.Text);
            }
        }

        [Fact]
        public void FillComboBoxStopsAtAValueWithoutTranslation()
        {
            using (var comboBox = new ComboBox())
            {
                comboBox.Items.Add("old");
                // Items are cleared and each value is added translated in turn: old goes, Red and
                // Green become Rot and Grün, Blue has no entry and throws, and the last Red is
                // never reached.
                Assert.Throws<ArgumentOutOfRangeException>(() =>
                    TranslateWindowsForm.FillComboBox(comboBox, German(), "TranslatedForm", "Red", "Green", "Blue", "Red"));

                Assert.Equal(new object[] { "Rot", "Grün" }, comboBox.Items.Cast<object>());
            }
        }

        [Fact]
        public void LoadTranslationsRejectsBadCodesAndMissingTranslations()
        {
            using (var form = new TranslatedForm())
            {
                // Three parts in the source argument are refused, and a folder with no file for
                // the language gives this message.
                Assert.Throws<ArgumentException>(() => TranslateWindowsForm.LoadTranslations("Caption", form, "a|b|c"));
                var exception = Assert.Throws<InvalidOperationException>(() =>
                    TranslateWindowsForm.LoadTranslations("Caption", form, "fr", "nowhere|fr"));
                Assert.Equal("No translation was found!", exception.Message);
                // Translating is refused when the instance was built from a translator and module
                // without a form.
                Assert.Throws<InvalidOperationException>(() => new TranslateWindowsForm(German(), "TranslatedForm").TranslateMe());
            }
        }
    }
}
