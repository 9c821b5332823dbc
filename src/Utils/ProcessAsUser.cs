/*
 * Uses Win32 calls to start a program in the session of the user at the console. The active
 * console session id gives a user token, CreateProcessAsUser starts the program with that token on
 * the interactive desktop, and the code can wait for the process before closing its handles and
 * the token. GetProcessOwner answers only for the current process, through its Windows identity.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace WebCompanionInstaller.Utils
{
    /// <summary>
    /// Who runs a process, and starting a program as the user logged on to the console (Windows only).
    /// </summary>
    static class ProcessAsUser
    {
        /// <summary>
        /// These layouts mirror the native STARTUPINFOW and PROCESS_INFORMATION structs, and
        /// marshalling is sequential, so the field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct STARTUPINFO
        {
            public int cb;
            public string lpReserved, lpDesktop, lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [DllImport("kernel32.dll")]
        static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern bool CreateProcessAsUser(IntPtr token, string applicationName, string commandLine,
            IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags,
            IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The owner's name of this process; another id throws ArgumentException.
        /// </summary>
        internal static string GetProcessOwner(int processId)
        {
            if (processId != Process.GetCurrentProcess().Id)
            {
                throw new ArgumentException("Only the current process is supported", "processId");
            }
            return WindowsIdentity.GetCurrent().Name;
        }

        internal static void StartAsUser(string path, string arguments, bool waitForExit)
        {
            IntPtr token;
            // A failure surfaces as a Win32Exception carrying the last error code; the finally
            // block closes the token only once it has been obtained.
            if (!WTSQueryUserToken(WTSGetActiveConsoleSessionId(), out token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            try
            {
                // cb must hold the struct's size for the call to accept it, and winsta0\default is
                // the interactive desktop, so windows appear to the logged-on user.
                var startupInfo = new STARTUPINFO { cb = Marshal.SizeOf(typeof(STARTUPINFO)), lpDesktop = @"winsta0\default" };
                PROCESS_INFORMATION processInfo;
                // The command line repeats the quoted path as argv[0], so the program sees its
                // arguments from index 1; path C:\x\a.exe with arguments -silent gives
                // "C:\x\a.exe" -silent.
                if (!CreateProcessAsUser(token, path, string.Format("\"{0}\" {1}", path, arguments), IntPtr.Zero, IntPtr.Zero,
                    false, 0, IntPtr.Zero, null, ref startupInfo, out processInfo))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                if (waitForExit)
                {
                    // uint.MaxValue is INFINITE, so this blocks until the process exits.
                    WaitForSingleObject(processInfo.hProcess, uint.MaxValue);
                }
                // Closing both handles releases them; it does not end the started process.
                CloseHandle(processInfo.hThread);
                CloseHandle(processInfo.hProcess);
            }
            finally
            {
                CloseHandle(token);
            }
        }
    }
}
