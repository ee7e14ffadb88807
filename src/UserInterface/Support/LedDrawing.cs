using System.Drawing;

namespace Synovex.Utilities.UserInterface.Support
{
	/// <summary>
	/// Draws the LED of <see cref="LedLabel"/>.
	/// </summary>
	public static class LedDrawing
	{
		/// <summary>
		/// Lightness multiplier of the border, applied to the LED's own colour.
		/// </summary>
		private const double BorderLightness = 0.6;
		/// <summary>
		/// Lightness multiplier of an unlit LED.
		/// </summary>
		private const double UnlitLightness = 0.35;

		/// <summary>
		/// Draws a rectangular LED with a border in a darker shade.
		/// </summary>
		/// <param name="graphics">The surface to draw on.</param>
		/// <param name="rectangle">The area of the LED.</param>
		/// <param name="colour">The colour of the lit LED.</param>
		/// <param name="enabled"><c>true</c> draws the LED lit; <c>false</c> in a dark, unlit shade.</param>
		public static void DrawRectangleLed(Graphics graphics, Rectangle rectangle, Color colour, bool enabled)
		{
			Color fillColour = enabled ? colour : new ColourHsl(colour, UnlitLightness).ToColor();
			Color borderColour = new ColourHsl(fillColour, BorderLightness).ToColor();

			using (Brush brush = new SolidBrush(fillColour))
			{
				graphics.FillRectangle(brush, rectangle);
			}
			using (Pen pen = new Pen(borderColour))
			{
				graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
			}
		}
	}
}
