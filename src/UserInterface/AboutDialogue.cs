/*
 * Shows an About dialogue for the assembly that defines the parent form's type. It lists that
 * file's product name, version and company, an image, and a rich-text list of the libraries it
 * uses. On Load, Translate sets captions from the optional Translator. FillReferences then walks
 * the assembly's references, drops GAC system assemblies, appends names registered through
 * AddNativeLibrary, sorts them and renders them as RTF. FillApplicationInformations then fills the
 * labels and widens the form to fit them. Translator, TranslatableApplicationName,
 * UsedLibrariesText and native libraries only take effect if set before the dialogue loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Synovex.Utilities.UserInterface.Support;

namespace Synovex.Utilities.UserInterface
{
	/// <summary>
	/// About... dialogue.
	/// </summary>
	public class AboutDialogue : Form
	{
		/// <summary>
		/// Assembly of the parent form's type; its references and its file's version information
		/// are what the dialogue shows.
		/// </summary>
		private readonly Assembly assembly;
		private readonly Form myParent;
		/// <summary>
		/// Entries from AddNativeLibrary, appended to the managed list on Load without a duplicate
		/// check.
		/// </summary>
		private readonly List<AssemblyName> nativeLibraries;
		private IContainer components;
		private PictureBox imagePictureBox;
		private RichTextBox referencedLibrariesRichTextBox;
		private Label applicationNameLabel;
		private VersionCompanyInformation versionCompanyInformations;

		/// <summary>
		/// Initialize a new instance of the <see cref="AboutDialogue"/> class.
		/// </summary>
		/// <param name="parent">Parent form.</param>
		/// <exception cref="ArgumentNullException"><paramref name="parent"/> is null.</exception>
		public AboutDialogue(Form parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			// Must run before the image constructors chained to this one assign
			// imagePictureBox.Image, because it creates the picture box.
			InitializeComponent();

			myParent = parent;
			assembly = parent.GetType().Assembly;
			nativeLibraries = new List<AssemblyName>(1);
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="AboutDialogue"/> class.
		/// </summary>
		/// <param name="parent">Parent form.</param>
		/// <param name="icon">Application's icon.</param>
		/// <exception cref="ArgumentNullException"><paramref name="parent"/> is null -or- <paramref name="icon"/> is null.</exception>
		public AboutDialogue(Form parent, Icon icon)
			: this(parent)
		{
			if (icon == null)
			{
				throw new ArgumentNullException("icon");
			}

			myParent = parent;
			imagePictureBox.Image = icon.ToBitmap();
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="AboutDialogue"/> class.
		/// </summary>
		/// <param name="parent">Parent form.</param>
		/// <param name="image">Application's heading image.</param>
		/// <exception cref="ArgumentNullException"><paramref name="parent"/> is null -or- <paramref name="image"/> is null.</exception>
		public AboutDialogue(Form parent, Image image)
			: this(parent)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}

			myParent = parent;
			imagePictureBox.Image = image;
		}

		/// <summary>
		/// Gets or sets translatable application name.
		/// </summary>
		/// <value>The name of the translatable application.</value>
		public string TranslatableApplicationName { get; set; }

		/// <summary>
		/// Gets or sets the translator.
		/// </summary>
		/// <value>The translator.</value>
		public ITranslationTextLoader Translator { get; set; }

		/// <summary>
		/// Gets or sets the text displayed by the "Used libraries" heading.
		/// </summary>
		/// <value>The used library text.</value>
		public string UsedLibrariesText { get; set; }

		/// <summary>
		/// Add a native library reference.
		/// </summary>
		/// <param name="nativeLibraryName">Native library name.</param>
		/// <param name="nativeLibraryVersion">Native library version.</param>
		/// <exception cref="ArgumentNullException"><paramref name="nativeLibraryName"/> is null or empty -or- <paramref name="nativeLibraryVersion"/> is null.</exception>
		public void AddNativeLibrary(string nativeLibraryName, Version nativeLibraryVersion)
		{
			if (string.IsNullOrEmpty(nativeLibraryName))
			{
				throw new ArgumentNullException("nativeLibraryName");
			}
			if (nativeLibraryVersion == null)
			{
				throw new ArgumentNullException("nativeLibraryVersion");
			}

			// The string is parsed as an assembly display name, and only the version given here is
			// set explicitly.
			nativeLibraries.Add(new AssemblyName(nativeLibraryName)
			{
				Version = nativeLibraryVersion
			});
		}

		/// <summary>
		/// Adds the name only when no entry has the same simple name, compared case-sensitively;
		/// versions are ignored, so the first version met stays in the list.
		/// </summary>
		private static void AddNewAssembly(List<AssemblyName> list, AssemblyName name)
		{
			foreach (AssemblyName item in list)
			{
				if (string.Equals(item.Name, name.Name, StringComparison.Ordinal))
				{
					return;
				}
			}
			list.Add(name);
		}

		private static void AddTitle(VerySimpleRtfBuilder rtf, string title)
		{
			VerySimpleRtfBuilder underline = rtf.SetAlignment(RtfTextAlignment.Centre);
			underline.AppendLine(RtfTextStyles.Underline, title).AppendLine();
			underline.CloseStyle();
		}

		/// <summary>
		/// Sort order ignores case, unlike the case-sensitive duplicate check in AddNewAssembly.
		/// </summary>
		private static int AssemblyNameComparer(AssemblyName x, AssemblyName y)
		{
			return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
		}

		private static string GetAssemblyNameOnly(string fullName)
		{
			return fullName.Remove(fullName.IndexOf(','));
		}

		/// <summary>
		/// Only assemblies loaded from the GAC and named mscorlib, System or System.* count as
		/// system ones; a System.* assembly loaded from elsewhere stays listed.
		/// </summary>
		private static bool IsSystemAssembly(Assembly asm)
		{
			if (!asm.GlobalAssemblyCache)
			{
				return false;
			}
			string name = GetAssemblyNameOnly(asm.FullName);
			return string.Equals(name, "mscorlib", StringComparison.Ordinal) ||
			       string.Equals(name, "System", StringComparison.Ordinal) ||
			       name.StartsWith("System.", StringComparison.Ordinal);
		}

		/// <summary>
		/// Handles key presses of both the form and the library box; with KeyPreview set, the form
		/// sees the key first.
		/// </summary>
		private void AboutDialogue_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Any key but Escape is left to the control.
			if (e.KeyChar != (char)Keys.Escape)
			{
				return;
			}
			e.Handled = true;
			Close();
		}

		private void AboutDialogue_Load(object sender, EventArgs e)
		{
			Translate();
			FillReferences();
			FillApplicationInformations();

			// With no image passed to a constructor, the icon chosen by GetIcon is used; if there
			// is none, sizing is skipped.
			if (imagePictureBox.Image == null)
			{
				imagePictureBox.Image = GetIcon();
				if (imagePictureBox.Image == null)
				{
					return;
				}
			}

			// The picture box is 64x64, so a 128x128 icon is zoomed down while a 32x32 one is
			// centred at its own size.
			if ((imagePictureBox.Image.Width > imagePictureBox.Width) || (imagePictureBox.Image.Height > imagePictureBox.Height))
			{
				imagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			}
			else
			{
				imagePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			}
		}

		private void FillApplicationInformations()
		{
			string assemblyLocation = assembly.Location;
			// Without a file on disk, no version information can be read, so the name label is
			// hidden and the values are cleared.
			if (string.IsNullOrEmpty(assemblyLocation) || !File.Exists(assemblyLocation))
			{
				applicationNameLabel.Visible = false;
				versionCompanyInformations.VersionNumberValue = null;
				versionCompanyInformations.CompanyNameValue = null;
				return;
			}

			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assemblyLocation);
			// Width is read before and after the values are set, relying on the control resizing
			// to its content. For example, growing from 286 to 320 widens the form by 34.
			int originalWidth = versionCompanyInformations.Width;

			versionCompanyInformations.VersionNumberValue = versionInfo.ProductVersion;
			versionCompanyInformations.CompanyNameValue = versionInfo.CompanyName;

			int requiredInfoWidth = versionCompanyInformations.Width;
			if (requiredInfoWidth > originalWidth)
			{
				Width += requiredInfoWidth - originalWidth;
			}

			Point originalLocation = applicationNameLabel.Location;
			int originalLabelWidth = applicationNameLabel.Width;
			// Switching AutoSize on and off measures the text's width. The original location is
			// then restored and the label is only ever widened, with the form growing by the same
			// amount.
			applicationNameLabel.AutoSize = true;
			if (string.IsNullOrEmpty(TranslatableApplicationName))
			{
				applicationNameLabel.Text = versionInfo.ProductName;
			}
			else
			{
				applicationNameLabel.Text = TranslatableApplicationName;
			}
			applicationNameLabel.AutoSize = false;
			applicationNameLabel.Location = originalLocation;

			int requiredLabelWidth = applicationNameLabel.Width;
			if (originalLabelWidth >= requiredLabelWidth)
			{
				applicationNameLabel.Width = originalLabelWidth;
			}
			else
			{
				Width += (requiredLabelWidth - originalLabelWidth);
				applicationNameLabel.Width = requiredLabelWidth;
			}
		}

		private void FillReferences()
		{
			VerySimpleRtfBuilder builder = new VerySimpleRtfBuilder(4096);

			if (string.IsNullOrEmpty(UsedLibrariesText))
			{
				string heading;
				// Without an explicit heading, the title comes from the "UsedLibrariesText" key;
				// if neither exists, no title is written.
				if ((Translator != null) && Translator.TryGetText("AboutDialogue", "UsedLibrariesText", out heading))
				{
					AddTitle(builder, heading);
				}
			}
			else
			{
				AddTitle(builder, UsedLibrariesText);
			}

			List<AssemblyName> usedAssemblies = GetAllReferencedAssemblies();
			usedAssemblies.AddRange(nativeLibraries);

			usedAssemblies.Sort(AssemblyNameComparer);

			foreach (AssemblyName usedAssembly in usedAssemblies)
			{
				builder.AppendLine(RtfTextStyles.Bold, usedAssembly.Name);
				// A null or empty version prints only the bold name, with no tabbed version line.
				string assemblyVersion = usedAssembly.Version?.ToString();
				if (!string.IsNullOrEmpty(assemblyVersion))
				{
					builder.Append('\t').AppendLine(assemblyVersion);
				}
				builder.AppendLine();
			}
			referencedLibrariesRichTextBox.Rtf = builder.ToString();
		}

		private List<AssemblyName> GetAllReferencedAssemblies()
		{
			int index = 0;
			// The walk covers all transitive references. Names appended by AddNewAssembly are
			// visited later in the same loop. A reference that cannot be loaded is listed by its
			// name, and its own references are not walked.
			List<AssemblyName> list = new List<AssemblyName>(assembly.GetReferencedAssemblies());

			while (index < list.Count)
			{
				Assembly currentAssembly;
				try
				{
					currentAssembly = Assembly.Load(list[index]);
				}
				catch (IOException)
				{
					// Only IOException is caught; any other load failure propagates out of Load.
					index++;
					continue;
				}
				if (IsSystemAssembly(currentAssembly))
				{
					// Index is not advanced, because the next entry moves into the removed slot.
					list.RemoveAt(index);
					continue;
				}
				index++;
				foreach (AssemblyName referencedAssemblyName in currentAssembly.GetReferencedAssemblies())
				{
					AddNewAssembly(list, referencedAssemblyName);
				}
			}
			return list;
		}

		private Bitmap GetIcon()
		{
			// Null when the parent form has no icon.
			Bitmap formIcon = myParent.Icon?.ToBitmap();

			if (string.IsNullOrEmpty(assembly.Location))
			{
				return formIcon;
			}

			Bitmap assemblyIcon;
			// Disposes the extracted icon once it has been copied to a bitmap.
			using (Icon associatedIcon = Icon.ExtractAssociatedIcon(assembly.Location))
			{
				assemblyIcon = associatedIcon?.ToBitmap();
			}

			if (assemblyIcon == null)
			{
				return formIcon;
			}
			if (formIcon == null)
			{
				return assemblyIcon;
			}

			// Compares pixel areas; the larger bitmap is kept and the other disposed, and a tie
			// keeps the form icon. For example, 32x32 (1024) against 48x48 (2304) returns the
			// assembly icon.
			if ((formIcon.Width*formIcon.Height) >= (assemblyIcon.Width*assemblyIcon.Height))
			{
				assemblyIcon.Dispose();
				return formIcon;
			}
			formIcon.Dispose();
			return assemblyIcon;
		}

		private void Translate()
		{
			// All keys are looked up under module "AboutDialogue"; a missing key leaves the
			// designer text in place.
			if (Translator == null)
			{
				return;
			}

			string translation;
			if (Translator.TryGetText("AboutDialogue", "WindowCaption", out translation))
			{
				Text = translation;
			}

			if (Translator.TryGetText("AboutDialogue", "VersionText", out translation))
			{
				versionCompanyInformations.VersionNumberCaption = translation;
			}

			if (Translator.TryGetText("AboutDialogue", "CompanyText", out translation))
			{
				versionCompanyInformations.CompanyNameCaption = translation;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			imagePictureBox = new PictureBox();
			referencedLibrariesRichTextBox = new RichTextBox();
			applicationNameLabel = new Label();
			versionCompanyInformations = new VersionCompanyInformation();
			((ISupportInitialize) imagePictureBox)
				.BeginInit();
			SuspendLayout();

			imagePictureBox.Location = new Point(12, 12);
			imagePictureBox.Name = "imagePictureBox";
			imagePictureBox.Size = new Size(64, 64);
			imagePictureBox.TabIndex = 0;
			imagePictureBox.TabStop = false;

			referencedLibrariesRichTextBox.Anchor =
				((AnchorStyles.Top | AnchorStyles.Bottom) |
				 AnchorStyles.Left) |
				AnchorStyles.Right;
			referencedLibrariesRichTextBox.Location = new Point(12, 82);
			referencedLibrariesRichTextBox.Name = "referencedLibrariesRichTextBox";
			referencedLibrariesRichTextBox.ReadOnly = true;
			referencedLibrariesRichTextBox.Size = new Size(356, 170);
			referencedLibrariesRichTextBox.TabIndex = 2;
			referencedLibrariesRichTextBox.Text = "";
			referencedLibrariesRichTextBox.KeyPress += AboutDialogue_KeyPress;

			applicationNameLabel.Anchor =
				((AnchorStyles.Top | AnchorStyles.Left) |
				 AnchorStyles.Right);
			applicationNameLabel.Font = new Font("Microsoft Sans Serif",
				12F, FontStyle.Bold,
				GraphicsUnit.Point, 238);
			applicationNameLabel.Location = new Point(82, 9);
			applicationNameLabel.Name = "applicationNameLabel";
			applicationNameLabel.Size = new Size(286, 23);
			applicationNameLabel.TabIndex = 0;
			applicationNameLabel.Text = "Application name";
			applicationNameLabel.TextAlign =
				ContentAlignment.TopCenter;

			versionCompanyInformations.CompanyNameCaption = "Company:";
			versionCompanyInformations.CompanyNameValue = "my company";
			versionCompanyInformations.Location = new Point(82, 35);
			versionCompanyInformations.Name = "versionCompanyInformations";
			versionCompanyInformations.Size = new Size(286, 37);
			versionCompanyInformations.TabIndex = 1;
			versionCompanyInformations.VersionNumberCaption = "Version:";
			versionCompanyInformations.VersionNumberValue = "0.0";

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(380, 264);
			Controls.Add(versionCompanyInformations);
			Controls.Add(applicationNameLabel);
			Controls.Add(referencedLibrariesRichTextBox);
			Controls.Add(imagePictureBox);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			KeyPreview = true;
			Name = "AboutDialogue";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About...";
			Load += AboutDialogue_Load;
			KeyPress += AboutDialogue_KeyPress;
			((ISupportInitialize) imagePictureBox)
				.EndInit();
			ResumeLayout(false);
		}
	}
}
