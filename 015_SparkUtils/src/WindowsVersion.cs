/*
 * Named codes for Windows releases. Several members share a value: Windows_95 with Windows_NT,
 * Windows_Vista with Windows_2008, Windows_7 with Windows_2008_R2 and Windows7_WindowsServer2008R2,
 * and Windows_8 with Windows8_WindowsServer2012. Such members compare equal, and converting a
 * shared value to text yields only one of the names.
 */
namespace Spark.Utils
{
    public enum WindowsVersion {
		/// <summary>
		/// Windows 95
		/// </summary>
		Windows_95 = 4000,
		/// <summary>
		/// Windows NT 
		/// </summary>
		Windows_NT = 4000,
		/// <summary>
		/// Windows 98
		/// </summary>
		Windows_98 = 4010,
		/// <summary>
		/// Windows ME
		/// </summary>
		Windows_ME = 4090,
		/// <summary>
		/// Windows 2000 
		/// </summary>
		Windows_2000 = 5000,
		/// <summary>
		/// Windows XP 
		/// </summary>
		Windows_XP = 5001,
		/// <summary>
		/// Windows 2003 
		/// </summary>
		Windows_2003 = 5002,
		/// <summary>
		/// Windows Vista 
		/// </summary>
		Windows_Vista = 6000,
		/// <summary>
		/// Windows 2008 
		/// </summary>
		Windows_2008 = 6000,
		/// <summary>
		/// Windows 7
		/// </summary>
		Windows_7 = 6001,
		/// <summary>
		/// Windows 2008 R2
		/// </summary>
		Windows_2008_R2 = 6001,
		/// <summary>
		/// Windows 8 
		/// </summary>
		Windows_8 = 6002,
		Windows7_WindowsServer2008R2 = Windows_7,
		Windows8_WindowsServer2012 = Windows_8,
	};
}
