// Stand-in for the framework's System.ServiceProcess, which Mono leaves unimplemented on Unix: only
// the members that the installer calls. Status and Stop go through the Win32 calls that the
// framework uses for them, here answered by the Service Control Manager stand-in, advapi32.c.
using System;
using System.Runtime.InteropServices;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        [DllImport("advapi32.dll")]
        static extern IntPtr OpenSCManager(string lpMachineName, string lpSCDB, int dwDesiredAccess);
        [DllImport("advapi32.dll")]
        static extern IntPtr OpenService(IntPtr SCHANDLE, string lpSvcName, int dwDesiredAccess);
        [DllImport("advapi32.dll")]
        static extern int QueryServiceStatus(IntPtr SVHANDLE, int[] lpServiceStatus);
        [DllImport("advapi32.dll")]
        static extern int ControlService(IntPtr SVHANDLE, int dwControl, int[] lpServiceStatus);
        [DllImport("advapi32.dll")]
        static extern void CloseServiceHandle(IntPtr SCHANDLE);

        public string MachineName { get; set; }
        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Call(QueryServiceStatus)[1]; }
        }

        public void Stop()
        {
            // SERVICE_CONTROL_STOP
            Call((service, status) => ControlService(service, 1, status));
        }

        // Opens the service, makes the call and returns its SERVICE_STATUS: seven 32-bit fields,
        // the current state second. A missing service or a refused call throws, as in the framework.
        int[] Call(Func<IntPtr, int[], int> call)
        {
            int[] status = new int[7];
            // SC_MANAGER_CONNECT; SERVICE_QUERY_STATUS | SERVICE_STOP
            IntPtr manager = OpenSCManager(MachineName, null, 0x1);
            IntPtr service = OpenService(manager, ServiceName, 0x24);
            bool done = service != IntPtr.Zero && call(service, status) != 0;
            CloseServiceHandle(service);
            CloseServiceHandle(manager);
            if (!done)
                throw new InvalidOperationException("Service " + ServiceName + " was not found or refused the call.");
            return status;
        }
    }
}
