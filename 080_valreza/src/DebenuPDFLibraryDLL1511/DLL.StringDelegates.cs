/*
 * Declares delegate types for native functions that return a raw IntPtr. Int32 arguments are
 * passed by value, and strings are marshalled in as null-terminated UTF-16 pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace DebenuPDFLibraryDLL1511
{
    partial class DLL
    {
        internal delegate IntPtr DelegateWIWWII([In] Int32 P1, [In, MarshalAs(UnmanagedType.LPWStr)] string P2, [In, MarshalAs(UnmanagedType.LPWStr)] string P3, [In] Int32 P4, [In] Int32 P5);
        internal delegate IntPtr DelegateWIIIII([In] Int32 P1, [In] Int32 P2, [In] Int32 P3, [In] Int32 P4, [In] Int32 P5);
        internal delegate IntPtr DelegateWIW([In] Int32 P1, [In, MarshalAs(UnmanagedType.LPWStr)] string P2);
        internal delegate IntPtr DelegateWIWI([In] Int32 P1, [In, MarshalAs(UnmanagedType.LPWStr)] string P2, [In] Int32 P3);
        internal delegate IntPtr DelegateWIWW([In] Int32 P1, [In, MarshalAs(UnmanagedType.LPWStr)] string P2, [In, MarshalAs(UnmanagedType.LPWStr)] string P3);
        internal delegate IntPtr DelegateWIIW([In] Int32 P1, [In] Int32 P2, [In, MarshalAs(UnmanagedType.LPWStr)] string P3);
    }
}
