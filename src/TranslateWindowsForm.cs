using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;

namespace Synovex.Utilities
{
	/// <summary>
	/// A little helper for translating Windows forms.
	/// </summary>
	public sealed class TranslateWindowsForm
	{
		/// <summary>
		/// Roles that FillForm translates. Only text boxes report the Text role, so FillForm writes
		/// text into edit fields and nothing else.
		/// </summary>
		private static readonly HashSet<AccessibleRole> formItems =
			new HashSet<AccessibleRole>
			{
				AccessibleRole.Text
			};
		/// <summary>
		/// Roles that are never translated. They are listed only so that
		/// ValidateKnownAccessibleRole treats them as known.
		/// </summary>
		private static readonly HashSet<AccessibleRole> notTranslatableItems =
			new HashSet<AccessibleRole>
			{
				AccessibleRole.Separator, AccessibleRole.PageTabList, AccessibleRole.ToolBar,
				AccessibleRole.MenuBar, AccessibleRole.ComboBox, AccessibleRole.DropList,
				AccessibleRole.List, AccessibleRole.SpinButton, AccessibleRole.StatusBar
			};
		/// <summary>
		/// Roles whose Text is replaced by TranslateControl and TranslateMenu. In both, the control
		/// or item Name is the lookup key.
		/// </summary>
		private static readonly HashSet<AccessibleRole> translatableTextItems =
			new HashSet<AccessibleRole>
			{
				AccessibleRole.PushButton, AccessibleRole.MenuItem, AccessibleRole.StaticText, AccessibleRole.CheckButton,
				AccessibleRole.RadioButton, AccessibleRole.Grouping, AccessibleRole.Client
			};
		private readonly string dialogueName;
		/// <summary>
		/// Null when the short constructor is used; TranslateMe then throws.
		/// </summary>
		private readonly Form myForm;
		private readonly string myModuleName;

		/// <summary>
		/// Init.
		/// </summary>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		public TranslateWindowsForm(ITranslationTextLoader translator, string moduleName)
		{
			UnderlyingTranslator = translator;
			myModuleName = moduleName;
		}

		/// <summary>
		/// Extended init.
		/// </summary>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		/// <param name="dialogueForm">Dialogue instance.</param>
		/// <param name="dialogueName">Dialogue name.</param>
		public TranslateWindowsForm(ITranslationTextLoader translator, string moduleName, Form dialogueForm,
			string dialogueName)
		{
			UnderlyingTranslator = translator;
			myModuleName = moduleName;
			myForm = dialogueForm;
			this.dialogueName = dialogueName;
		}

		/// <summary>
		/// Object to read-out translations.
		/// </summary>
		public ITranslationTextLoader UnderlyingTranslator { get; }

		/// <summary>
		/// Fill a combo box with translated values.
		/// </summary>
		/// <param name="comboBox">Combo box to fill.</param>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		/// <param name="values">Combo box options.</param>
		/// <exception cref="ArgumentNullException"><paramref name="comboBox"/> is null -or- <paramref name="translator"/> is null -or- <paramref name="values"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Value in <paramref name="values"/> doesn't have translation.</exception>
		public static void FillComboBox(ComboBox comboBox, ITranslationTextLoader translator, string moduleName,
			params string[] values)
		{
			if (comboBox == null)
			{
				throw new ArgumentNullException(nameof(comboBox));
			}
			if (translator == null)
			{
				throw new ArgumentNullException(nameof(translator));
			}
			if (values == null)
			{
				throw new ArgumentNullException(nameof(values));
			}

			// The box is cleared first, so calling this again replaces the items instead of adding
			// to them.
			comboBox.Items.Clear();

			foreach (string value in values)
			{
				string translation;
				if (translator.TryGetText(moduleName, value, out translation))
				{
					comboBox.Items.Add(translation);
				}
				else
				{
					// Stops at the first value that has no translation. Items added before it stay
					// in the box.
					throw new ArgumentOutOfRangeException(nameof(values));
				}
			}
		}

		/// <summary>
		/// Fill a group or a panel with translated values.
		/// </summary>
		/// <param name="parentControl">Control to fill.</param>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="parentControl"/> is null -or- <paramref name="translator"/> is null.</exception>
		public static void FillForm(Control parentControl, ITranslationTextLoader translator, string moduleName)
		{
			if (parentControl == null)
			{
				throw new ArgumentNullException(nameof(parentControl));
			}
			if (translator == null)
			{
				throw new ArgumentNullException(nameof(translator));
			}

			foreach (Control childControl in parentControl.Controls)
			{
				string translation;
				AccessibleRole controlRole = childControl.AccessibilityObject.Role;
				// This call is compiled only when DEBUG is defined.
				ValidateKnownAccessibleRole(controlRole);

				// Text boxes are filled, also those inside nested containers.
				if (formItems.Contains(controlRole) && translator.TryGetText(moduleName, childControl.Name, out translation))
				{
					childControl.Text = translation;
				}
				if (childControl.HasChildren)
				{
					FillForm(childControl, translator, moduleName);
				}
			}
		}

		/// <summary>
		/// Just a helper to quick load a translation.
		/// </summary>
		/// <param name="dialogueName">Name of the dialogue to translate.</param>
		/// <param name="dialogueInstance">Form instance.</param>
		/// <param name="languageLoadCodes">External translation file path OR internal language code. If the code is an external file, it must be in format 'fileName|language'.</param>
		/// <returns>Initialized translator.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="dialogueInstance"/> is null -or- <paramref name="dialogueName"/> is null or empty -or- <paramref name="languageLoadCodes"/> is null or empty.</exception>
		/// <exception cref="InvalidOperationException">No translation was found.</exception>
		/// <exception cref="ArgumentException">External translation file or language name had wrong format.</exception>
		public static TranslateWindowsForm LoadTranslations(string dialogueName, Form dialogueInstance,
			params string[] languageLoadCodes)
		{
			if (dialogueInstance == null)
			{
				throw new ArgumentNullException(nameof(dialogueInstance));
			}
			if (string.IsNullOrEmpty(dialogueName))
			{
				throw new ArgumentNullException(nameof(dialogueName));
			}
			if ((languageLoadCodes == null) || (languageLoadCodes.Length == 0))
			{
				throw new ArgumentNullException(nameof(languageLoadCodes));
			}

			Type dialogueType = dialogueInstance.GetType();
			Assembly dialogueAssembly = dialogueType.Assembly;
			TranslationTextLoader translator = null;
			foreach (string languageLoadCode in languageLoadCodes)
			{
				// One part is an internal language code. Two parts are a file path and a language,
				// e.g. "texts.lng|de" gives file "texts.lng" and language "de". Three or more
				// parts throw.
				string[] externalInformations = languageLoadCode.Split('|');
				TranslationTextLoader thisTranslator;
				switch (externalInformations.Length)
				{
					case 1:
						thisTranslator = TranslationTextLoader.LoadInternalTranslation(dialogueAssembly, new[] {languageLoadCode});
						break;
					case 2:
						thisTranslator = TranslationTextLoader.LoadExternalTranslation(externalInformations[0], dialogueAssembly,
							new[] { externalInformations[1] });
						break;
					default:
						throw new ArgumentException("Not supported code format!", nameof(languageLoadCodes));
				}
				// The first code becomes the main translator. Each later code is passed to it
				// through SetFallbackLanguage, in array order.
				if (translator == null)
				{
					translator = thisTranslator;
				}
				else
				{
					translator.SetFallbackLanguage(thisTranslator);
				}
			}

			// The array is non-empty, so this is reached only if every load returned null.
			if (translator == null)
			{
				throw new InvalidOperationException("No translation was found!");
			}
			// The module name is the form's type name. dialogueName is used only as the key for
			// the window caption.
			return new TranslateWindowsForm(translator, dialogueType.Name, dialogueInstance, dialogueName);
		}

		/// <summary>
		/// Translate a group or a panel.
		/// </summary>
		/// <param name="parentControl">Control to translate.</param>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="parentControl"/> is null -or- <paramref name="translator"/> is null.</exception>
		public static void TranslateControl(Control parentControl, ITranslationTextLoader translator, string moduleName)
		{
			if (parentControl == null)
			{
				throw new ArgumentNullException(nameof(parentControl));
			}
			if (translator == null)
			{
				throw new ArgumentNullException(nameof(translator));
			}

			// A set, so a context menu shared by several controls at this level is translated
			// once. The parent's own menu is included.
			HashSet<ContextMenuStrip> foundContextMenus = new HashSet<ContextMenuStrip>();
			foundContextMenus.Add(parentControl.ContextMenuStrip);

			foreach (Control childControl in parentControl.Controls)
			{
				string translation;
				AccessibleRole controlRole = childControl.AccessibilityObject.Role;
				ValidateKnownAccessibleRole(controlRole);

				if (translatableTextItems.Contains(controlRole) && translator.TryGetText(moduleName, childControl.Name, out translation))
				{
					// A left-aligned control is anchored Left|Top while its text changes, so the
					// new text cannot push it away from its left edge. Its own anchors are
					// restored straight afterwards.
					bool isLeftOrInheritedLeft = IsControlLeftAlign(childControl);
					AnchorStyles originalAnchors = childControl.Anchor;
					if (isLeftOrInheritedLeft)
					{
						childControl.Anchor = AnchorStyles.Left | AnchorStyles.Top;
					}
					childControl.Text = translation;
					childControl.Anchor = originalAnchors;
				}
				// Recursion translates the children of nested containers. The container's own text
				// was handled above as a child of this level.
				if (childControl.HasChildren)
				{
					TranslateControl(childControl, translator, moduleName);
				}

				// Handle ToolStrip-s in a generic way
				ToolStrip strip = childControl as ToolStrip;
				// ToolStrip items are not in Controls, so they are walked through their Items
				// collection.
				if (strip != null)
				{
					TranslateMenu(strip.Items, translator, moduleName);
				}

				// Controls without a context menu add null here; it is removed before the menus
				// are translated.
				foundContextMenus.Add(childControl.ContextMenuStrip);
			}

			foundContextMenus.Remove(null);
			foreach (ContextMenuStrip childControl in foundContextMenus)
			{
				TranslateMenu(childControl.Items, translator, moduleName);
			}
		}

		/// <summary>
		/// Translate a form.
		/// </summary>
		/// <param name="dialogueForm">Form to translate.</param>
		/// <param name="translator">Object to read-out translations.</param>
		/// <param name="moduleName">Module name.</param>
		/// <param name="dialogueName">Dialogue name.</param>
		/// <exception cref="ArgumentNullException"><paramref name="dialogueForm"/> is null -or- <paramref name="translator"/> is null.</exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
			Justification = "Must be form")]
		public static void TranslateDialogue(Form dialogueForm, ITranslationTextLoader translator, string moduleName,
			string dialogueName)
		{
			if (dialogueForm == null)
			{
				throw new ArgumentNullException(nameof(dialogueForm));
			}
			if (translator == null)
			{
				throw new ArgumentNullException(nameof(translator));
			}

			string translation;
			// The caption keeps its designer text when dialogueName has no translation.
			if (translator.TryGetText(moduleName, dialogueName, out translation))
			{
				dialogueForm.Text = translation;
			}

			TranslateControl(dialogueForm, translator, moduleName);
		}

		/// <summary>
		/// Read-out translation for a specified string.
		/// </summary>
		/// <param name="stringName">String to translate.</param>
		/// <returns>The translation, or the input string if none was found.</returns>
		public string GetText(string stringName)
		{
			string translation;
			if (UnderlyingTranslator.TryGetText(myModuleName, stringName, out translation))
			{
				return translation;
			}
			// A missing translation returns the key itself, so callers always get a non-null
			// string for a non-null key.
			return stringName;
		}

		/// <summary>
		/// Translate own form.
		/// </summary>
		/// <exception cref="InvalidOperationException">No dialogue specified.</exception>
		public void TranslateMe()
		{
			if (myForm == null)
			{
				throw new InvalidOperationException("No dialogue specified!");
			}

			TranslateDialogue(myForm, UnderlyingTranslator, myModuleName, dialogueName);
		}

		/// <summary>
		/// Translate a group or a panel.
		/// </summary>
		/// <param name="control">Control to translate.</param>
		/// <exception cref="ArgumentNullException"><paramref name="control"/> is null.</exception>
		public void TranslateMyControl(Control control)
		{
			// A null control throws ArgumentNullException from TranslateControl.
			TranslateControl(control, UnderlyingTranslator, myModuleName);
		}

		/// <summary>
		/// Attempt to read-out translation for a specified string.
		/// </summary>
		/// <param name="stringName">String to translate.</param>
		/// <param name="translation">Translation text if <c>true</c>, <c>null</c> otherwise.</param>
		/// <returns>
		///   <c>true</c> if the translation exists, <c>false</c> otherwise.
		/// </returns>
		public bool TryGetText(string stringName, out string translation)
		{
			return UnderlyingTranslator.TryGetText(myModuleName, stringName, out translation);
		}

		/// <summary>
		/// Get translation pattern for a specified string.
		/// </summary>
		/// <param name="stringName">String name.</param>
		/// <param name="patternValue">Pattern value.</param>
		/// <param name="translationPattern">Translation pattern if <c>true</c>, <c>null</c> otherwise.</param>
		/// <returns>
		///   <c>true</c> if the translation exists, <c>false</c> otherwise.
		/// </returns>
		public bool TryGetTextTranslationPattern(string stringName, string patternValue, out string translationPattern)
		{
			return UnderlyingTranslator.TryGetTextTranslationPattern(myModuleName, stringName, patternValue,
				out translationPattern);
		}

		/// <summary>
		/// Only the control itself is inspected. TextBox, Label, CheckBox and RadioButton can count
		/// as left-aligned. For check and radio buttons, a left-aligned text or a left-aligned
		/// check mark is enough. Every other control type gives false and keeps its anchors.
		/// </summary>
		private static bool IsControlLeftAlign(Control child)
		{
			Control current = child;

			while (current != null)
			{
				TextBox textBox = current as TextBox;
				if (textBox != null)
				{
					return (textBox.TextAlign == HorizontalAlignment.Left);
				}

				Label label = current as Label;
				if (label != null)
				{
					return IsControlLeftAlign(label.TextAlign);
				}

				CheckBox checkBox = current as CheckBox;
				if (checkBox != null)
				{
					if (IsControlLeftAlign(checkBox.TextAlign))
					{
						return true;
					}
					return IsControlLeftAlign(checkBox.CheckAlign);
				}

				RadioButton radioButton = current as RadioButton;
				if (radioButton != null)
				{
					return IsControlLeftAlign(radioButton.TextAlign) || IsControlLeftAlign(radioButton.CheckAlign);
				}

				current = null;
			}

			return false;
		}

		/// <summary>
		/// Only the three Left values count; Top, Middle and Bottom make no difference.
		/// </summary>
		private static bool IsControlLeftAlign(ContentAlignment alignment)
		{
			switch (alignment)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Recurses into every drop-down, so submenus at any depth are translated. Item Name is the
		/// lookup key.
		/// </summary>
		private static void TranslateMenu(ToolStripItemCollection elements, ITranslationTextLoader translator,
			string moduleName)
		{
			foreach (ToolStripItem item in elements)
			{
				string translation;
				AccessibleRole itemRole = item.AccessibilityObject.Role;
				ValidateKnownAccessibleRole(itemRole);

				if (translatableTextItems.Contains(itemRole) && translator.TryGetText(moduleName, item.Name, out translation))
				{
					item.Text = translation;
				}

				ToolStripDropDownItem stripDropDownItem = item as ToolStripDropDownItem;
				if (stripDropDownItem != null)
				{
					TranslateMenu(stripDropDownItem.DropDownItems, translator, moduleName);
				}
			}
		}

		/// <summary>
		/// Calls compile only under DEBUG, so release builds do no role check at all.
		/// </summary>
		[Conditional("DEBUG")]
		private static void ValidateKnownAccessibleRole(AccessibleRole role)
		{
			if (translatableTextItems.Contains(role) ||
			    formItems.Contains(role) ||
			    notTranslatableItems.Contains(role))
			{
				return;
			}
			role.ToString();
		}
	}
}
