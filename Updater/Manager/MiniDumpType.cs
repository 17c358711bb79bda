using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Updater.Manager
{
    /// <summary>
    /// Mirrors the native minidump exception record. ClientPointers is marshaled as a 4-byte Win32
    /// BOOL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MiniDumpExceptionInformation
    {
        public uint ThreadId;
        public IntPtr ExceptionPointers;
        [MarshalAs(UnmanagedType.Bool)]
        public bool ClientPointers;
    }

    /// <summary>
    /// The values are bit flags that may be OR-combined. Normal is the zero value, while None is
    /// its own nonzero bit, so it is not an empty set.
    /// </summary>
    public enum MiniDumpType
    {
        None = 0x00010000,
        Normal = 0x00000000,
        WithDataSegs = 0x00000001, // Add data sections from all modules. This results in larger mini-dump files, 
        // but includes more detailed information about the global state of the program
        WithFullMemory = 0x00000002, // Add all accessible memory of the process. Warning - produces very large dump files
        WithHandleData = 0x00000004, // Adds all of the handles in the process which refer to supported objects, has 
        // information about handle types etc. 
        FilterMemory = 0x00000008,
        ScanMemory = 0x00000010,
        WithUnloadedModules = 0x00000020, // Add any unloaded modules to the module list 
        WithIndirectlyReferencedMemory = 0x00000040, // Add pages with pointers
        FilterModulePaths = 0x00000080, // Filter paths so that usernames and system paths are stripped from the report
        WithProcessThreadData = 0x00000100, // Include process state like environment variables. 
        WithPrivateReadWriteMemory = 0x00000200, // Add readwrite memory blocks
        WithoutOptionalData = 0x00000400,
        WithFullMemoryInfo = 0x00000800,
        WithThreadInfo = 0x00001000,
        WithCodeSegs = 0x00002000,
    }
}
