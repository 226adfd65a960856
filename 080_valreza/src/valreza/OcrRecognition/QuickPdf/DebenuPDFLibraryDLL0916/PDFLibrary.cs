/*
 * Thin wrappers that forward each call, together with this object's instanceID, to the native
 * library held in dll, returning the native int result unchanged. Every wrapper except
 * LoadFromByteArray returns 0 without calling into native code when dll is null.
 * StoreCustomDataFromString is the one method that moves managed data into a native buffer before
 * making its call.
 */
using System;
using System.Runtime.InteropServices;

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0916
{
    public partial class PDFLibrary : PDFLibraryBase, IQuickPdf
	{
        public int StoreCustomDataFromString(string Key, byte[] NewValue, int Location, int Options)
        {
            if (dll == null) return 0;
            // The array is pinned so the garbage collector cannot move it while native code reads
            // from its address.
            GCHandle pinnedArrayNewValue = GCHandle.Alloc(NewValue, GCHandleType.Pinned);
            // The native buffer is created at the array's exact length, then the bytes at the
            // pinned address are copied into it, so the native side receives its own copy of
            // NewValue.
            IntPtr newValueBuffer = dll.DebenuPDFLibraryCreateBuffer(instanceID, NewValue.Length);
            dll.DebenuPDFLibraryAddToBuffer(instanceID, newValueBuffer, pinnedArrayNewValue.AddrOfPinnedObject(), NewValue.Length);
            // The native buffer handle is passed here instead of the byte array.
            int retVal = dll.DebenuPDFLibraryStoreCustomDataFromString(instanceID, Key, newValueBuffer, Location, Options);
            // The buffer is released and the array unpinned only after the store call returns,
            // because the call still reads from the buffer until then.
            dll.DebenuPDFLibraryReleaseBuffer(instanceID, newValueBuffer);
            pinnedArrayNewValue.Free();
            return retVal;
        }

        public int StringResultLength()
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryStringResultLength(instanceID);
            return retVal;
        }

        public int TestTempPath()
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryTestTempPath(instanceID);
            return retVal;
        }

        public int TransformFile(string InputFileName, string Password, string OutputFileName, int TransformType, int Options)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryTransformFile(instanceID, InputFileName, Password, OutputFileName, TransformType, Options);
            return retVal;
        }

        public int UnlockKey(string licenseKey)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUnlockKey(instanceID, licenseKey);
            return retVal;
        }

        public int Unlocked()
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUnlocked(instanceID);
            return retVal;
        }

        public int UpdateAndFlattenFormField(int Index)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUpdateAndFlattenFormField(instanceID, Index);
            return retVal;
        }

        public int UpdateAppearanceStream(int Index)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUpdateAppearanceStream(instanceID, Index);
            return retVal;
        }

        public int UseKerning(int Kern)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUseKerning(instanceID, Kern);
            return retVal;
        }

        public int UseUnsafeContentStreams(int SafetyLevel)
        {
            if (dll == null) return 0;
            int retVal = dll.DebenuPDFLibraryUseUnsafeContentStreams(instanceID, SafetyLevel);
            return retVal;
        }

		public int LoadFromByteArray(byte[] file, string password)
		{
			// This makes no dll null check of its own and returns whatever LoadFromString returns
			// for the same bytes and password.
			return LoadFromString(file, password);
		}
	}
}
