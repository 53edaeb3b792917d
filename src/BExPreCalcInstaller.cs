/*
 * Installs and removes a Windows service through the advapi32 service control manager calls
 * declared below. InstallService opens the local service manager, registers the quoted executable
 * path under the given names, starts the new service and reports whether both steps worked.
 * UnInstallService tries to stop the named service through ServiceController, then opens it by
 * name and deletes it. Each method opens and closes its own manager handle, and the class keeps no
 * fields, so the two calls share no state.
 */
using System.Runtime.InteropServices;

using Microsoft.VisualBasic;

using Microsoft.VisualBasic.CompilerServices;
using System;

internal class BExPreCalcInstaller
{
    [DllImport("advapi32.dll", EntryPoint = "OpenSCManager")]
    static extern internal IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int dwDesiredAccess);
    [DllImport("advapi32.dll", EntryPoint = "CreateService")]
    static extern internal IntPtr CreateService(IntPtr SC_HANDLE, string lpSvcName, string lpDisplayName, int dwDesiredAccess, int dwServiceType, int dwStartType, int dwErrorControl, string lpPathName, string lpLoadOrderGroup, int lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword);
    [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle")]
    static extern internal void CloseServiceHandle(IntPtr SCHANDLE);
    [DllImport("advapi32.dll", EntryPoint = "StartService")]
    static extern internal int StartService(IntPtr SVHANDLE, int dwNumServiceArgs, string lpServiceArgVectors);
    [DllImport("advapi32.dll", EntryPoint = "OpenService")]
    static extern internal IntPtr OpenService(IntPtr SCHANDLE, string lpSvcName, int dwDesiredAccess);
    [DllImport("advapi32.dll", EntryPoint = "DeleteService")]
    static extern internal int DeleteService(IntPtr SVHANDLE);
    [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
    static extern internal int GetLastError();
    internal bool InstallService(string iPath, string iName, string iDispName)
    {
        try
        {
            // Null machine and database names select the local machine's default service database;
            // a zero handle means the manager could not be opened.
            IntPtr SCMHandle = OpenSCManager(null, null, 0x2);
            if (SCMHandle.ToInt32() != 0)
            {
                IntPtr SHandle = CreateService(
                    SCMHandle, 
                    iName, //Service Name
                    iDispName,  //Display name
                    0xf01ff,  //Desired Ascess
                    0x10,  //Service type
                    0x3, // Start type
                    1,  //Error control type
                    "\"" + iPath + "\"",  //Service Path name, quoted so that a space in it cannot split it
                    null,  //LoadOrderGroup
                    0, //dwTagId
                    null,  //Dependencies
                    null, //Username
                    null);

                // On a failed create the manager handle is closed before returning false, so no
                // handle is left open on this path.
                if (SHandle.ToInt32() == 0)
                {
                    CloseServiceHandle(SCMHandle);
                    return false;
                }
                // The service is started with no arguments, and its handle is closed straight
                // after because nothing later needs it.
                int retVal = StartService(SHandle, 0, null);
                CloseServiceHandle(SHandle);

                // A failed start still returns false although the service remains registered, so
                // the caller cannot tell a failed create from a failed start.
                if (retVal == 0)
                {
                    CloseServiceHandle(SCMHandle);
                    return false;
                }
                CloseServiceHandle(SCMHandle);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception exc)
        {
            // Records the exception in the Visual Basic project error state, then rethrows it to
            // the caller.
            ProjectData.SetProjectError(exc);
            throw exc;
        }
    }
    public bool UnInstallService(string iName)
    {
        System.ServiceProcess.ServiceController oservicecon;
        oservicecon = new System.ServiceProcess.ServiceController();
        int retVal;
        string status;

        IntPtr schSCManager = OpenSCManager(null, null, 0x40000000);

        oservicecon.MachineName = ".";

        oservicecon.ServiceName = iName;

        // Stopping is best effort: any exception, such as for a service that is missing or already
        // stopped, is swallowed and deletion is still attempted.
        try
        {
            status = oservicecon.Status.ToString();
            oservicecon.Stop();
        }
        catch (Exception e)
        {
            ProjectData.SetProjectError(e);
            ProjectData.ClearProjectError();
        }

        if (schSCManager.ToInt32() != 0)
        {
            IntPtr schService = OpenService(schSCManager, iName, 0x10000);
            if (schService.ToInt32() != 0)
            {
                // A nonzero return means the delete call succeeded; that value alone decides the
                // result after the one-minute pause below.
                retVal = DeleteService(schService);
                CloseServiceHandle(schService);
                System.Threading.Thread.Sleep(60000);
                if (retVal != 0)
                {
                    CloseServiceHandle(schSCManager);
                    return true;
                }
                else
                {
                    CloseServiceHandle(schSCManager);
                    return false;
                }
            }
            else
            {
                // The service could not be opened, so only the manager handle needs closing.
                CloseServiceHandle(schSCManager);
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
