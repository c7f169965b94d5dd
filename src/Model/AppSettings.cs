using System.IO;
using System.Reflection;

namespace DirecTemp.Model
{
	/// <summary>
	/// Settings fixed by the build and by the files installed beside the program.
	/// </summary>
	public static class AppSettings
	{
		/// <summary>
		/// True in a Debug build.
		/// </summary>
		public static bool IsDebug
		{
			get
			{
#if DEBUG
				return true;
#else
				return false;
#endif
			}
		}

		/// <summary>
		/// True when the branding library that Skin loads stands beside the program.
		/// </summary>
		public static bool IsSkinned
		{
			get
			{
				string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				return File.Exists(Path.Combine(folder, "Resources.dll"));
			}
		}
	}
}
