using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
/// <summary>
/// Module for the Precalculation Service Installation
/// </summary>
namespace com.sap.bi.et.analyzer.BExPrecServiceInstaller
{
	[StandardModule]
	internal sealed class BExPrecServiceInstaller
	{
		
		/// <summary>
		/// Main entry method for this module
		/// </summary>
		[STAThread]
		public static int Main(string[] iCmdArgs)
		{
			// The install or uninstall outcome is discarded, so the process always exits with code
			// 0.
			PreCalculationInstaller(iCmdArgs);
			return 0;
		}
		
		/// <summary>
		/// Method to Install or Uninstall the Precalculation Windows Service
		/// </summary>
        /// <exception cref="Exception"></exception>
		private static bool PreCalculationInstaller(string[] iCmdArgs)
		{
			int num;
			string strAction = default;
			string svcDispName;
			string svcName;
			BExPreCalcInstaller objBExPreCalcInstall;
			
			string svcFileNameWithoutPath = "BExPreCalcWindowsService.exe"; //Precalculation Service executable name
			// CodeBase is a URI, so its directory carries a scheme prefix that the six-character
			// cut below strips off.
			string svcFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + '\\' + svcFileNameWithoutPath;
			svcDispName = "SAP BW Precalculation Service 7.0"; //Windows Service Display name
			svcName = "SAPBWPrecalculationService"; //Windows Service Service Name
			objBExPreCalcInstall = new BExPreCalcInstaller();
			svcFilePath = svcFilePath.Substring(6);
			
			//Get Command Line arguments
			if (iCmdArgs.Length > 0)
			{
				// Only the last argument counts; any earlier ones are overwritten.
				for (num = 0; num <= Information.UBound(iCmdArgs, 1); num++)
					strAction = iCmdArgs[num].ToUpper();
			}
			// Case-insensitive in effect because the argument was upper-cased; anything other than
			// UNINSTALL, including no arguments, installs.
			if (Operators.CompareString(strAction, "UNINSTALL", false) == 0)
				//Uninstall Service
				return objBExPreCalcInstall.UnInstallService(svcName);
			else
				//Install Service
				return objBExPreCalcInstall.InstallService(svcFilePath, svcName, svcDispName);
		}
	}
}
