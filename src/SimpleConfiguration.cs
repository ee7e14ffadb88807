/*
 * Holds name/value settings read from a text file of "name=value" lines. Names are matched after
 * normalization, so differing case, accents or surrounding blanks reach the same entry. Load must
 * run before anything else, since it opens the file and decides whether the instance is writable.
 * A writable instance keeps the file open so Save can rewrite it in place. SetValue reports a
 * change through IsChanged and Changed only when a value really differs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

namespace Synovex.Utilities
{
/// <summary>
/// Implements a simple configuration.
/// </summary>
	internal sealed class SimpleConfiguration : ISimpleConfiguration, IDisposable
	{
		const string ReadOnlyErrorMessage = "Configuration is read-only!";
		
		readonly string fileName;
		/// <summary>
		/// Keyed by the normalized name, for example "Café" and " cafe" both give "CAFE". The pair
		/// keeps the name as first written and its value, so Save writes names back in that
		/// original spelling.
		/// </summary>
		readonly Dictionary<string, KeyValuePair<string, string>> values;

		/// <summary>
		/// Stays open from Load until Dispose on a writable instance; it is null after a read-only
		/// load.
		/// </summary>
		FileStream file;

		public SimpleConfiguration(string fileName)
		{
			values = new Dictionary<string, KeyValuePair<string, string>>();
			this.fileName = fileName;
		}
		public event EventHandler Changed;
		public bool IsChanged { get; private set; }
		public bool IsReadOnly { get; private set; }
		public void Dispose()
		{
			if (file != null)
			{
				file.Dispose();
				file = null;
			}
		}
		public bool GetValueOrDefault(string name, bool defaultValue)
		{
			if (TryGet(name, out bool value))
				return value;
			return defaultValue;
		}
		public int GetValueOrDefault(string name, int defaultValue)
		{
			if (TryGet(name, out int value))
				return value;
			return defaultValue;
		}
		public string GetValueOrDefault(string name, string defaultValue)
		{
			if (TryGet(name, out string value))
				return value;
			return defaultValue;
		}
		public void Load()
		{
			string directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
				Directory.CreateDirectory(directory);
			try
			{
				// FileShare.Read lets others read but not write while this handle is held. An
				// IOException here falls back to a read-only load.
				file = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
				Load(this);
			}
			catch (IOException)
			{
				using (file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					IsReadOnly = true;
					Load(this);
					// The using block still disposes the stream it opened; clearing the field
					// leaves Dispose nothing to close.
					file = null;
				}
			}
		}
		public void Save()
		{
			if (IsReadOnly)
				throw new InvalidOperationException(ReadOnlyErrorMessage);
			file.Seek(0, SeekOrigin.Begin);
			// Truncating after the seek keeps the tail of a longer old file from surviving a
			// shorter rewrite.
			file.SetLength(0);
			var writer = new StreamWriter(file, Encoding.UTF8);
			foreach (var kvp in values)
			{
				writer.Write(kvp.Value.Key);
				writer.Write('=');
				writer.WriteLine(kvp.Value.Value);
			}
			// The writer is flushed, not disposed, because disposing it would also close the
			// shared file stream.
			writer.Flush();
			IsChanged = false;
		}
		public void SetValue(string name, bool value)
		{
			SetValue(name, value ? "1" : "0");
		}
		public void SetValue(string name, int value)
		{
			SetValue(name, value.ToString(CultureInfo.InvariantCulture));
		}
		public void SetValue(string name, string value)
		{
			if (IsReadOnly)
				throw new InvalidOperationException(ReadOnlyErrorMessage);
			// An unchanged value returns false here, so neither IsChanged nor Changed fires.
			if (!InsertValue(this, name, value))
				return;
			IsChanged = true;
			Changed?.Invoke(this, EventArgs.Empty);
		}

		public bool TryGet(string name, out bool value)
		{
			if (!TryGet(name, out string stringValue))
			{
				value = false;
				return false;
			}
			// "1" gives true and " 0 " gives false, while "true" fails to parse and returns false
			// with a false result.
			if (!int.TryParse(stringValue, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out var localValue))
			{
				value = false;
				return false;
			}
			value = localValue != 0;
			return true;
		}
		public bool TryGet(string name, out int value)
		{
			if (!TryGet(name, out string stringValue))
			{
				value = 0;
				return false;
			}
			return int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}
		public bool TryGet(string name, out string value)
		{
			var normalized = TextManipulationSupport.NormalizeSearchText(name);
			if (values.TryGetValue(normalized, out var localValue))
			{
				value = localValue.Value;
				return true;
			}
			value = null;
			return false;
		}
		
		private static bool InsertValue(SimpleConfiguration me, string name, string value)
		{
			string normalized = TextManipulationSupport.NormalizeSearchText(name);
			// For example, "max size" normalizes to "MAX SIZE" and is rejected.
			if (normalized.IndexOf(' ') != -1)
				throw new ArgumentException("Invalid character in value name!", nameof(name));
			var kvp = new KeyValuePair<string, string>(name, value);
			if (!me.values.TryGetValue(normalized, out var current))
			{
				me.values.Add(normalized, kvp);
				return true;
			}
			else if (value == current.Value)
				return false;
			else
			{
				me.values[normalized] = kvp;
				return true;
			}
		}
		private static void Load(SimpleConfiguration me)
		{
			var reader = new StreamReader(me.file, Encoding.UTF8);
			while (!reader.EndOfStream)
			{
				string currentLine = reader.ReadLine();
				if (string.IsNullOrWhiteSpace(currentLine))
					continue;
				char firstCharacter = currentLine[0];
				if (firstCharacter == ';' || firstCharacter == '#')
					continue;

				// Reading stops at the first line beginning with '[', ignoring everything after
				// it.
				if (firstCharacter == '[')
					break;
				int position = currentLine.IndexOf('=');
				// A position of 0 means an empty name, so "=x" is skipped along with lines that
				// have no '='.
				if (position <= 0)
					continue;
				string name = currentLine.Remove(position).Trim();
				string val = currentLine.Remove(0, position + 1).Trim();
				InsertValue(me, name, val);
			}
		}
	}
}
