// The entries of the 09.16 function table that its wrapper calls (see PDFLibrary.StandIn.cs), with their
// delegate types, named by signature as in the other versions' tables.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0916
{
    internal partial class DLL
    {
        private List<int> shutDownList = new List<int>();

        internal delegate int DelegateII(int P1);
        internal delegate int DelegateIII(int P1, int P2);
        /// <summary>
        /// LPWStr passes the string as a pointer to null-terminated UTF-16 text, so native code
        /// sees it only up to the first embedded null character.
        /// </summary>
        internal delegate int DelegateIIW(int P1, [MarshalAs(UnmanagedType.LPWStr)] string P2);
        internal delegate int DelegateIIB(int P1, IntPtr P2);
        internal delegate IntPtr DelegateBII(int P1, int P2);
        internal delegate int DelegateIIBBI(int P1, IntPtr P2, IntPtr P3, int P4);
        internal delegate int DelegateIIWBII(int P1, [MarshalAs(UnmanagedType.LPWStr)] string P2, IntPtr P3, int P4, int P5);
        internal delegate int DelegateIIWWWII(int P1, [MarshalAs(UnmanagedType.LPWStr)] string P2, [MarshalAs(UnmanagedType.LPWStr)] string P3, [MarshalAs(UnmanagedType.LPWStr)] string P4, int P5, int P6);

        /// <summary>
        /// These fields start null. The PDFLibrary constructor fills only DebenuPDFLibraryUnlockKey
        /// and DebenuPDFLibraryUnlocked, so calling any other entry through that instance's table
        /// throws NullReferenceException.
        /// </summary>
        public DelegateBII DebenuPDFLibraryCreateBuffer;
        public DelegateIIBBI DebenuPDFLibraryAddToBuffer;
        public DelegateIIB DebenuPDFLibraryReleaseBuffer;
        public DelegateIIWBII DebenuPDFLibraryStoreCustomDataFromString;
        public DelegateII DebenuPDFLibraryStringResultLength;
        public DelegateII DebenuPDFLibraryTestTempPath;
        public DelegateIIWWWII DebenuPDFLibraryTransformFile;
        public DelegateIIW DebenuPDFLibraryUnlockKey;
        public DelegateII DebenuPDFLibraryUnlocked;
        public DelegateIII DebenuPDFLibraryUpdateAndFlattenFormField;
        public DelegateIII DebenuPDFLibraryUpdateAppearanceStream;
        public DelegateIII DebenuPDFLibraryUseKerning;
        public DelegateIII DebenuPDFLibraryUseUnsafeContentStreams;
    }
}
