using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Synovex.Utilities.UserInterface.Support;

namespace Synovex.Utilities.UserInterface
{
	/// <summary>
	/// Describes a bordered LED label.
	/// </summary>
	public class LedLabel : Label
	{
		private const int DefaultLedPadding = 3;
		/// <summary>
		/// The LED area is twice the label height wide. At height 23 it is 46 pixels, and with
		/// padding 3 the LED is drawn at x=3 with width 40.
		/// </summary>
		private const int LedAreaWidthPerHeight = 2;

		/// <summary>
		/// The padding that GenerateLedParameters sets for the LED area.
		/// </summary>
		private Padding correctPadding;
		private int lastHeight;
		private Color ledColour;
		private bool ledEnabled;
		private int ledPadding;
		private Rectangle ledRectangle;

		/// <summary>
		/// Initialize a new instance of the <see cref="LedLabel"/> class.
		/// </summary>
		public LedLabel()
		{
			ledColour = Color.Green;
			ledEnabled = true;
			ledPadding = DefaultLedPadding;
			GenerateLedParameters();
		}

		/// <summary>
		/// Gets or sets the color of the led.
		/// </summary>
		/// <value>The color of the led.</value>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Colour",
			Justification = "GB English")]
		public Color LedColour
		{
			get { return ledColour; }
			set
			{
				if (ledColour == value)
				{
					return;
				}
				ledColour = value;
				Invalidate(ledRectangle);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the LED is enabled.
		/// </summary>
		/// <value><c>true</c> if LED is enabled; otherwise, <c>false</c>.</value>
		[DefaultValue(true)]
		public bool LedEnabled
		{
			get { return ledEnabled; }
			set
			{
				if (ledEnabled == value)
				{
					return;
				}
				ledEnabled = value;
				Invalidate(ledRectangle);
			}
		}

		/// <summary>
		/// Gets or sets the LED padding.
		/// </summary>
		/// <value>The LED padding.</value>
		/// <exception cref="ArgumentOutOfRangeException">Padding is below 0 -or- padding is more than label's height.</exception>
		[DefaultValue(DefaultLedPadding)]
		public int LedPadding
		{
			get { return ledPadding; }
			set
			{
				if (ledPadding == value)
				{
					return;
				}
				// The limit uses integer division: at height 23, the largest allowed value is 11.
				if ((value < 0) || (value > (Height/2)))
				{
					throw new ArgumentOutOfRangeException("value");
				}
				ledPadding = value;
				Invalidate(new Rectangle(0, 0, Padding.Left, Height));
				GenerateLedParameters();
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.PaddingChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnPaddingChanged(EventArgs e)
		{
			// Every padding change is replaced by the LED area's left padding. The base event is
			// raised only when the padding equals that LED padding.
			if (Padding == correctPadding)
			{
				base.OnPaddingChanged(e);
				return;
			}

			GenerateLedParameters();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// A height change is noticed only here, while painting. The old LED area is
			// invalidated and the LED is recomputed before drawing.
			if (lastHeight != Height)
			{
				Invalidate(ledRectangle);
				GenerateLedParameters();
			}

			LedDrawing.DrawRectangleLed(e.Graphics, ledRectangle, LedColour, LedEnabled);
			base.OnPaint(e);
		}

		private void GenerateLedParameters()
		{
			// A padding too large for the new height is silently reset to the default of 3.
			if (ledPadding > (Height/2))
			{
				ledPadding = DefaultLedPadding;
			}

			lastHeight = Height;
			int ledWidth = LedAreaWidthPerHeight*Height;
			ledRectangle = new Rectangle(ledPadding, 0, ledWidth - (ledPadding*2), Height);
			correctPadding = new Padding(ledWidth, 0, 0, 0);
			// The left padding reserves the LED area so the text starts after it. All other sides
			// are forced to zero.
			Padding = correctPadding;
		}
	}
}
