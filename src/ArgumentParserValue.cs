using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Synovex.Utilities
{
/// <summary>
/// Describe an argument value
/// </summary>
	public class ArgumentParserValue
	{
		/// <summary>
		/// Initial capacity of the values list.
		/// </summary>
		private const int InitialValuesListSize = 1;

		/// <summary>
		/// The values that has been set.
		/// </summary>
		private readonly List<string> values;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArgumentParserValue"/> class.
		/// </summary>
		/// <param name="valueName">Name of the value.</param>
		/// <param name="minimalCount">The minimal count.</param>
		/// <param name="maximalCount">The maximal count.</param>
		/// <param name="valueDescription">The value description.</param>
		public ArgumentParserValue(string valueName, int minimalCount, int maximalCount, string valueDescription)
		{
			// A null, empty or whitespace-only name throws ArgumentNullException, not
			// ArgumentException.
			if (string.IsNullOrWhiteSpace(valueName))
				throw new ArgumentNullException(nameof(valueName));
			if (minimalCount < 0)
				throw new ArgumentOutOfRangeException(nameof(minimalCount));
			// Equal bounds are allowed; (1, 1) means exactly one argument, and (0, 1) means
			// optional.
			if (maximalCount < minimalCount)
				throw new ArgumentOutOfRangeException(nameof(maximalCount));
			ValueName = valueName;
			MinimalCount = minimalCount;
			MaximalCount = maximalCount;
			ValueDescription = valueDescription;
			values = new List<string>(InitialValuesListSize);
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ArgumentParserValue"/> is enough set.
		/// </summary>
		/// <value><c>true</c> if it has enough values; but <c>false</c>.</value>
		public bool IsSet => values.Count >= MinimalCount && values.Count > 0;
		/// <summary>
		/// Gets the maximal count.
		/// </summary>
		/// <value>The maximal count.</value>
		public int MaximalCount { get; }
		/// <summary>
		/// Gets the minimal count.
		/// </summary>
		/// <value>The minimal count.</value>
		public int MinimalCount { get; }
		/// <summary>
		/// Gets the value description.
		/// </summary>
		/// <value>The value description.</value>
		public string ValueDescription { get; }
		/// <summary>
		/// Gets the name of the value.
		/// </summary>
		/// <value>The name of the value.</value>
		public string ValueName { get; }
		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values that has been set.</value>
		public ReadOnlyCollection<string> Values => values.AsReadOnly();
		/// <summary>
		/// Gets a value indicating whether this instance is requested.
		/// </summary>
		/// <value><c>true</c> if this instance is requested; otherwise, <c>false</c>.</value>
		public bool IsRequested => MinimalCount > 0;
		internal void Clear() => values.Clear();

		/// <summary>
		/// Does not check MaximalCount; the caller must stop adding once the limit is reached.
		/// </summary>
		internal bool SetValue(string argument)
		{
			if (!ValidateValue(argument))
				return false;
			values.Add(argument);
			return true;
		}

		/// <summary>
		/// Validate a value..
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns><c>true</c> if valid; otherwise, <c>false</c>.</returns>
		protected virtual bool ValidateValue(string value)
			=> true;
	}
}
