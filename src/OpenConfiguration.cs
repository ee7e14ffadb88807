using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Synovex.Utilities
{
/// <summary>
/// Helper class to open configuration
/// </summary>
	public static class OpenConfiguration
	{
		/// <summary>
		/// Tries to open the application configuration.
		/// </summary>
		/// <param name="company">The name of the company owning this application.</param>
		/// <param name="productName">The product name.</param>
		/// <param name="configuration">If the method succeeds, receives the configuration. If the method fails, receives <c>null</c>.</param>
		/// <returns><c>true</c> if and only if configuration could be opened</returns>
		public static bool TryOpenApplicationConfiguration(string company, string productName, out ISimpleConfiguration configuration)
		{
			try
			{
				string appFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// The file lives under <LocalApplicationData>\<company>\<product>.cfg; an existing
				// extension on productName is replaced.
				string fileName = Path.ChangeExtension(productName, ".cfg");
				string destination = Path.Combine(appFolder, company, fileName);
				configuration = OpenFile(destination);
				return true;
			}
			catch (IOException)
			{
				configuration = null;
				return false;
			}
		}
		/// <summary>
		/// Ownership of the open file passes to the caller, who must dispose the configuration.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Return value can not be disposed")]
		private static SimpleConfiguration OpenFile(string name)
		{
			var cfg = new SimpleConfiguration(name);
			cfg.Load();
			return cfg;
		}
	}
}
