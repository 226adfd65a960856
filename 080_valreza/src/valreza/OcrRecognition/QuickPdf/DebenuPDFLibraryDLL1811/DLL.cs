/*
 * Declares three Win32 kernel32 functions for loading a native module at run time, resolving its
 * exports by name and releasing it, together with a long set of public instance fields that share
 * one name prefix. The three imports are static and need no DLL instance. The fields are
 * per-instance state that nothing in this class assigns or reads. Many fields share a type, so the
 * compiler cannot tell them apart on assignment. The class enforces no call order among the fields
 * and no link between them and the imports, so every such rule belongs to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1811
{
	internal partial class DLL
	{
		/// <summary>
		/// Maps the named native module into the process and returns its handle, or IntPtr.Zero
		/// when the module cannot be found or loaded, for example when its bitness differs from the
		/// running process. Loading a module that is already mapped returns the same handle and
		/// raises its reference count, so each successful call needs exactly one matching
		/// FreeLibrary. No CharSet is given, so the name is marshaled as ANSI text. A relative name
		/// follows the Windows DLL search order. SetLastError is not set, so
		/// Marshal.GetLastWin32Error is not guaranteed to describe a failure of this call.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern IntPtr LoadLibrary(string dllname);

		/// <summary>
		/// Drops one reference on a handle returned by LoadLibrary and returns nonzero on success
		/// or zero on failure. When the count reaches zero the module is unmapped, and every
		/// address obtained from it through GetProcAddress stops being valid. A callable built over
		/// such an address must not be used after the last release.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern int FreeLibrary(IntPtr hModule);

		/// <summary>
		/// Returns the address of the export whose name matches exactly, case included, or
		/// IntPtr.Zero when the module has no such export. The name is marshaled as ANSI text,
		/// which is the only form of this Windows function. The address is raw: the lookup checks
		/// nothing about parameters or calling convention, so pairing an address with a signature
		/// that does not match is not detected here.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

		/// <summary>
		/// Each field below is public and writable and starts at its type's default value, which is
		/// null for a delegate, in every new DLL object. Each instance holds its own copy, so
		/// assigning a field on one object leaves the same field on another object null. Callers
		/// must make sure a field has been assigned before they invoke it.
		/// </summary>
		public DLL.DelegateIIDDD DebenuPDFLibraryAddArcToPath;

		/// <summary>
		/// A public field in an internal class is reachable only from its own assembly, plus any
		/// friend assembly. Any code there that holds the instance can overwrite a field. Later
		/// calls through that instance then go to the replacement, because the class neither
		/// validates nor restores what is stored.
		/// </summary>
		public DLL.DelegateIIDDDD DebenuPDFLibraryAddBoxToPath;

		public DLL.DelegateIII DebenuPDFLibraryAddCJKFont;

		public DLL.DelegateIIDDDDDD DebenuPDFLibraryAddCurveToPath;

		/// <summary>
		/// The compiler checks only that an assigned value has the field's type. This field's type
		/// is also used by AddGlobalJavaScript, AddToFileList, AnalyseFile, LoadFromFile,
		/// MergeFileList and DAOpenFile. A value meant for any of those compiles when assigned
		/// here, and the mix-up shows only as wrong behavior at run time.
		/// </summary>
		public DLL.DelegateIIWW DebenuPDFLibraryAddEmbeddedFile;

		public DLL.DelegateIIWI DebenuPDFLibraryAddFileAttachment;

		public DLL.DelegateIIIWW DebenuPDFLibraryAddFormFieldChoiceSub;

		public DLL.DelegateIIIW DebenuPDFLibraryAddFormFieldSub;

		public DLL.DelegateIIIWI DebenuPDFLibraryAddFormFieldSubEx;

		public DLL.DelegateIII DebenuPDFLibraryAddFormFont;

		public DLL.DelegateIIDDDDWII DebenuPDFLibraryAddFreeTextAnnotation;

		/// <summary>
		/// AddFreeTextAnnotation and AddFreeTextAnnotationEx have different field types, so a value
		/// for one cannot be assigned to the other. The Ex field is a separate member: assigning
		/// the base field leaves it null.
		/// </summary>
		public DLL.DelegateIIDDDDWIII DebenuPDFLibraryAddFreeTextAnnotationEx;

		public DLL.DelegateIIWW DebenuPDFLibraryAddGlobalJavaScript;

		public DLL.DelegateIIWI DebenuPDFLibraryAddImageFromFile;

		public DLL.DelegateIIWIII DebenuPDFLibraryAddImageFromFileOffset;

		/// <summary>
		/// AddImageFromString shares its type with AddOpenTypeFontFromString,
		/// AddTrueTypeFontFromStringEx and SetXFAFromString. The name, not the compiler, is what
		/// keeps these assignments apart.
		/// </summary>
		public DLL.DelegateIIBI DebenuPDFLibraryAddImageFromString;

		public DLL.DelegateIIW DebenuPDFLibraryAddLGIDictToPage;

		public DLL.DelegateIIDD DebenuPDFLibraryAddLineToPath;

		public DLL.DelegateIIDDDDII DebenuPDFLibraryAddLinkToDestination;

		public DLL.DelegateIIDDDDIWWII DebenuPDFLibraryAddLinkToEmbeddedFile;

		/// <summary>
		/// AddLinkToFile and AddRelativeLinkToFile have the same type, and the FileDest and FileEx
		/// pairs below match each other in the same way. A typo that swaps the absolute and the
		/// relative member of a pair in an assignment therefore compiles without error.
		/// </summary>
		public DLL.DelegateIIDDDDWIDII DebenuPDFLibraryAddLinkToFile;

		public DLL.DelegateIIDDDDWWDII DebenuPDFLibraryAddLinkToFileDest;

		public DLL.DelegateIIDDDDWIIIIIDDDD DebenuPDFLibraryAddLinkToFileEx;

		/// <summary>
		/// One type is shared here by AddLinkToJavaScript, AddLinkToLocalFile, AddLinkToWeb,
		/// AddRelativeLinkToLocalFile, AddSVGAnnotationFromFile and AddU3DAnnotationFromFile, and
		/// further down by DrawTextArc, DrawTextBox and FitTextBox. Any of these nine values can be
		/// stored in any of the nine fields.
		/// </summary>
		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddLinkToJavaScript;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddLinkToLocalFile;

		public DLL.DelegateIIDDDDIDI DebenuPDFLibraryAddLinkToPage;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddLinkToWeb;

		public DLL.DelegateIIDDIDDDDWWDDDI DebenuPDFLibraryAddNoteAnnotation;

		public DLL.DelegateIIWI DebenuPDFLibraryAddOpenTypeFontFromFile;

		public DLL.DelegateIIBI DebenuPDFLibraryAddOpenTypeFontFromString;

		public DLL.DelegateIIIIIW DebenuPDFLibraryAddPageLabels;

		public DLL.DelegateIIDDDD DebenuPDFLibraryAddPageMatrix;

		public DLL.DelegateIIWWI DebenuPDFLibraryAddPagePieceInfo;

		public DLL.DelegateIIWWWWI DebenuPDFLibraryAddPagePieceInfoDirect;

		public DLL.DelegateIIWDDDI DebenuPDFLibraryAddRGBSeparationColor;

		public DLL.DelegateIIDDDDWIDII DebenuPDFLibraryAddRelativeLinkToFile;

		public DLL.DelegateIIDDDDWWDII DebenuPDFLibraryAddRelativeLinkToFileDest;

		public DLL.DelegateIIDDDDWIIIIIDDDD DebenuPDFLibraryAddRelativeLinkToFileEx;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddRelativeLinkToLocalFile;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddSVGAnnotationFromFile;

		public DLL.DelegateIIDDDDWWI DebenuPDFLibraryAddSWFAnnotationFromFile;

		/// <summary>
		/// Fields are kept in ordinal, case-sensitive name order, where an uppercase letter sorts
		/// before any lowercase one. That is why AddSVGAnnotationFromFile and
		/// AddSWFAnnotationFromFile come before AddSeparationColor, and why GetCSDictEPSG precedes
		/// GetCanvasDC further down. A new field inserted at its ordinal position stays findable by
		/// scanning.
		/// </summary>
		public DLL.DelegateIIWDDDDI DebenuPDFLibraryAddSeparationColor;

		public DLL.DelegateIIIDDDWW DebenuPDFLibraryAddSignProcessOverlayText;

		/// <summary>
		/// AddStampAnnotation and AddStampAnnotationFromImageID share a type.
		/// AddStampAnnotationFromImage has its own type, so only the first two can be mixed up in
		/// an assignment without a compile error.
		/// </summary>
		public DLL.DelegateIIDDDDIWWDDDI DebenuPDFLibraryAddStampAnnotation;

		public DLL.DelegateIIDDDDWWWDDDI DebenuPDFLibraryAddStampAnnotationFromImage;

		public DLL.DelegateIIDDDDIWWDDDI DebenuPDFLibraryAddStampAnnotationFromImageID;

		public DLL.DelegateIII DebenuPDFLibraryAddStandardFont;

		public DLL.DelegateIIWIW DebenuPDFLibraryAddSubsettedFont;

		public DLL.DelegateIIIDDDD DebenuPDFLibraryAddTextMarkupAnnotation;

		public DLL.DelegateIIBBI DebenuPDFLibraryAddToBuffer;

		public DLL.DelegateIIWW DebenuPDFLibraryAddToFileList;

		public DLL.DelegateIIWI DebenuPDFLibraryAddToUnicodeFontGroup;

		public DLL.DelegateIIWI DebenuPDFLibraryAddTrueTypeFont;

		public DLL.DelegateIIW DebenuPDFLibraryAddTrueTypeFontFromFile;

		/// <summary>
		/// In each of the pairs AddTrueTypeFontFromFile/FromFileEx and
		/// AddTrueTypeFontFromString/FromStringEx, the two members have different types. Each Ex
		/// field must therefore be assigned separately and cannot take the base field's value.
		/// </summary>
		public DLL.DelegateIIWI DebenuPDFLibraryAddTrueTypeFontFromFileEx;

		public DLL.DelegateIIB DebenuPDFLibraryAddTrueTypeFontFromString;

		public DLL.DelegateIIBI DebenuPDFLibraryAddTrueTypeFontFromStringEx;

		public DLL.DelegateIIWWI DebenuPDFLibraryAddTrueTypeSubsettedFont;

		public DLL.DelegateIIWWI DebenuPDFLibraryAddTrueTypeSubsettedFontFromFile;

		public DLL.DelegateIIBWI DebenuPDFLibraryAddTrueTypeSubsettedFontFromString;

		public DLL.DelegateIIW DebenuPDFLibraryAddType1Font;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryAddU3DAnnotationFromFile;

		public DLL.DelegateIIWII DebenuPDFLibraryAddUnicodeFont;

		public DLL.DelegateIIWII DebenuPDFLibraryAddUnicodeFontFromFile;

		public DLL.DelegateIIWW DebenuPDFLibraryAnalyseFile;

		public DLL.DelegateII DebenuPDFLibraryAnnotationCount;

		/// <summary>
		/// AnsiStringResultLength and StringResultLength, near the end, share a type. That type is
		/// also used by counters such as AnnotationCount and PageCount, so a value for one of these
		/// can sit under any of those names.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryAnsiStringResultLength;

		public DLL.DelegateIID DebenuPDFLibraryAppendSpace;

		public DLL.DelegateIIII DebenuPDFLibraryAppendTableColumns;

		public DLL.DelegateIIII DebenuPDFLibraryAppendTableRows;

		public DLL.DelegateIIW DebenuPDFLibraryAppendText;

		public DLL.DelegateIIW DebenuPDFLibraryAppendToFile;

		/// <summary>
		/// AppendToString shares its type with CreateBuffer, EndSignProcessToString,
		/// GetObjectToString, GetEmbeddedFileContentToString and GetXFAToString.
		/// </summary>
		public DLL.DelegateBII DebenuPDFLibraryAppendToString;

		public DLL.DelegateIIW DebenuPDFLibraryApplyStyle;

		public DLL.DelegateIII DebenuPDFLibraryAttachAnnotToForm;

		public DLL.DelegateII DebenuPDFLibraryBalanceContentStream;

		public DLL.DelegateIII DebenuPDFLibraryBalancePageTree;

		/// <summary>
		/// BeginPageUpdate and EndPageUpdate are independent fields of the same type. This class
		/// enforces no call order between them, so pairing the two calls is left to the caller.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryBeginPageUpdate;

		public DLL.DelegateIII DebenuPDFLibraryCapturePage;

		public DLL.DelegateIIII DebenuPDFLibraryCapturePageEx;

		public DLL.DelegateIII DebenuPDFLibraryCharWidth;

		public DLL.DelegateIIWWII DebenuPDFLibraryCheckFileCompliance;

		public DLL.DelegateII DebenuPDFLibraryCheckObjects;

		public DLL.DelegateII DebenuPDFLibraryCheckPageAnnots;

		public DLL.DelegateIIW DebenuPDFLibraryCheckPassword;

		public DLL.DelegateIIW DebenuPDFLibraryClearFileList;

		public DLL.DelegateIII DebenuPDFLibraryClearImage;

		public DLL.DelegateII DebenuPDFLibraryClearPageLabels;

		public DLL.DelegateII DebenuPDFLibraryClearTextFormatting;

		public DLL.DelegateIII DebenuPDFLibraryCloneOutlineAction;

		public DLL.DelegateIIIII DebenuPDFLibraryClonePages;

		public DLL.DelegateIII DebenuPDFLibraryCloseOutline;

		public DLL.DelegateII DebenuPDFLibraryClosePath;

		public DLL.DelegateII DebenuPDFLibraryCombineContentStreams;

		public DLL.DelegateIIII DebenuPDFLibraryCompareOutlines;

		public DLL.DelegateII DebenuPDFLibraryCompressContent;

		public DLL.DelegateIII DebenuPDFLibraryCompressFonts;

		public DLL.DelegateIII DebenuPDFLibraryCompressImages;

		public DLL.DelegateII DebenuPDFLibraryCompressPage;

		public DLL.DelegateII DebenuPDFLibraryContentStreamCount;

		public DLL.DelegateII DebenuPDFLibraryContentStreamSafe;

		/// <summary>
		/// CopyPageRanges and CopyPageRangesEx have different types. Each must be assigned on its
		/// own before use.
		/// </summary>
		public DLL.DelegateIIIW DebenuPDFLibraryCopyPageRanges;

		public DLL.DelegateIIIWI DebenuPDFLibraryCopyPageRangesEx;

		public DLL.DelegateBII DebenuPDFLibraryCreateBuffer;

		/// <summary>
		/// CreateLibrary and ReleaseLibrary are separate fields of different types. The class never
		/// calls either one and never keeps the value CreateLibrary returns, so any lifetime rule
		/// linking the two belongs to the caller.
		/// </summary>
		public DLL.DelegateI DebenuPDFLibraryCreateLibrary;

		public DLL.DelegateII DebenuPDFLibraryCreateNewObject;

		public DLL.DelegateII DebenuPDFLibraryCreateRenderer;

		public DLL.DelegateIIII DebenuPDFLibraryCreateTable;

		/// <summary>
		/// The DA-prefixed fields form their own block because the ordinal comparison of A with e
		/// puts DA before De. Some share a type with the field of the same name without the prefix,
		/// for example DASetRenderArea with SetRenderArea and DAGetTextBlockText with
		/// GetTextBlockText. Others differ, for example DAGetPageCount and PageCount. Where types
		/// match, only the prefix in the name separates the two.
		/// </summary>
		public DLL.DelegateIII DebenuPDFLibraryDAAppendFile;

		public DLL.DelegateIIII DebenuPDFLibraryDACapturePage;

		public DLL.DelegateIIIII DebenuPDFLibraryDACapturePageEx;

		public DLL.DelegateIII DebenuPDFLibraryDACloseFile;

		/// <summary>
		/// DADrawCapturedPage shares its type with DASetPageBox, NewDestination, SetDestProperties
		/// and SetOpenActionDestinationFull. SetOutlineDestinationFull, despite its similar name,
		/// has a different type.
		/// </summary>
		public DLL.DelegateIIIIIDDDD DebenuPDFLibraryDADrawCapturedPage;

		public DLL.DelegateIIIIIDDDDD DebenuPDFLibraryDADrawRotatedCapturedPage;

		public DLL.DelegateIIIW DebenuPDFLibraryDAEmbedFileStreams;

		public DLL.DelegateWIIII DebenuPDFLibraryDAExtractPageText;

		public DLL.DelegateIIIII DebenuPDFLibraryDAExtractPageTextBlocks;

		public DLL.DelegateIIII DebenuPDFLibraryDAFindPage;

		public DLL.DelegateIIII DebenuPDFLibraryDAGetAnnotationCount;

		public DLL.DelegateIII DebenuPDFLibraryDAGetFormFieldCount;

		public DLL.DelegateWIII DebenuPDFLibraryDAGetFormFieldTitle;

		public DLL.DelegateWIII DebenuPDFLibraryDAGetFormFieldValue;

		/// <summary>
		/// DAGetImageDataToString shares its type with GetImageListItemDataToString and
		/// GetPageMetricsToString. DAGetImageDblProperty, on the next field, shares its type with
		/// DAGetPageBox and GetTableCellDblProperty.
		/// </summary>
		public DLL.DelegateBIIII DebenuPDFLibraryDAGetImageDataToString;

		public DLL.DelegateDIIIII DebenuPDFLibraryDAGetImageDblProperty;

		public DLL.DelegateIIIIII DebenuPDFLibraryDAGetImageIntProperty;

		public DLL.DelegateIIII DebenuPDFLibraryDAGetImageListCount;

		public DLL.DelegateWIIW DebenuPDFLibraryDAGetInformation;

		public DLL.DelegateIII DebenuPDFLibraryDAGetObjectCount;

		public DLL.DelegateBIII DebenuPDFLibraryDAGetObjectToString;

		public DLL.DelegateDIIIII DebenuPDFLibraryDAGetPageBox;

		public DLL.DelegateBIII DebenuPDFLibraryDAGetPageContentToString;

		public DLL.DelegateIII DebenuPDFLibraryDAGetPageCount;

		public DLL.DelegateDIII DebenuPDFLibraryDAGetPageHeight;

		public DLL.DelegateIIII DebenuPDFLibraryDAGetPageImageList;

		public DLL.DelegateIII DebenuPDFLibraryDAGetPageLayout;

		public DLL.DelegateIII DebenuPDFLibraryDAGetPageMode;

		public DLL.DelegateDIII DebenuPDFLibraryDAGetPageWidth;

		public DLL.DelegateWIII DebenuPDFLibraryDAGetTextBlockAsString;

		public DLL.DelegateDIIII DebenuPDFLibraryDAGetTextBlockBound;

		public DLL.DelegateDIIII DebenuPDFLibraryDAGetTextBlockCharWidth;

		public DLL.DelegateDIIII DebenuPDFLibraryDAGetTextBlockColor;

		public DLL.DelegateIIII DebenuPDFLibraryDAGetTextBlockColorType;

		public DLL.DelegateIII DebenuPDFLibraryDAGetTextBlockCount;

		public DLL.DelegateWIII DebenuPDFLibraryDAGetTextBlockFontName;

		public DLL.DelegateDIII DebenuPDFLibraryDAGetTextBlockFontSize;

		public DLL.DelegateWIII DebenuPDFLibraryDAGetTextBlockText;

		public DLL.DelegateIIIII DebenuPDFLibraryDAHasPageBox;

		public DLL.DelegateIIII DebenuPDFLibraryDAHidePage;

		public DLL.DelegateIIIIII DebenuPDFLibraryDAMovePage;

		public DLL.DelegateIII DebenuPDFLibraryDANewPage;

		public DLL.DelegateIIII DebenuPDFLibraryDANewPages;

		public DLL.DelegateIIIII DebenuPDFLibraryDANormalizePage;

		/// <summary>
		/// DAOpenFile and DAOpenFileReadOnly have the same type, so only the field name picks which
		/// of the two gets called.
		/// </summary>
		public DLL.DelegateIIWW DebenuPDFLibraryDAOpenFile;

		public DLL.DelegateIIWW DebenuPDFLibraryDAOpenFileReadOnly;

		public DLL.DelegateIIII DebenuPDFLibraryDAPageRotation;

		public DLL.DelegateIIII DebenuPDFLibraryDAReleaseImageList;

		public DLL.DelegateIII DebenuPDFLibraryDAReleaseTextBlocks;

		public DLL.DelegateIII DebenuPDFLibraryDARemoveUsageRights;

		/// <summary>
		/// The three DARenderPage fields (to a device context, to a file and to a string) each have
		/// a type different from the others. Each also differs from the type of its non-DA
		/// counterpart, RenderPageToDC, RenderPageToFile and RenderPageToString.
		/// </summary>
		public DLL.DelegateIIIIDC DebenuPDFLibraryDARenderPageToDC;

		public DLL.DelegateIIIIIDW DebenuPDFLibraryDARenderPageToFile;

		public DLL.DelegateBIIIID DebenuPDFLibraryDARenderPageToString;

		public DLL.DelegateIIIIII DebenuPDFLibraryDARotatePage;

		public DLL.DelegateIIIW DebenuPDFLibraryDASaveAsFile;

		public DLL.DelegateIIIIIW DebenuPDFLibraryDASaveImageDataToFile;

		public DLL.DelegateIIIWW DebenuPDFLibraryDASetInformation;

		public DLL.DelegateIIIIIDDDD DebenuPDFLibraryDASetPageBox;

		public DLL.DelegateIIII DebenuPDFLibraryDASetPageLayout;

		public DLL.DelegateIIII DebenuPDFLibraryDASetPageMode;

		public DLL.DelegateIIIIDD DebenuPDFLibraryDASetPageSize;

		/// <summary>
		/// Each of DASetRenderArea, DASetTextExtractionArea, DASetTextExtractionOptions,
		/// DASetTextExtractionScaling and DASetTextExtractionWordGap has the same type as its
		/// unprefixed counterpart. Swapping a DA setter and its plain twin compiles.
		/// </summary>
		public DLL.DelegateIIDDDD DebenuPDFLibraryDASetRenderArea;

		public DLL.DelegateIIDDDD DebenuPDFLibraryDASetTextExtractionArea;

		public DLL.DelegateIIII DebenuPDFLibraryDASetTextExtractionOptions;

		public DLL.DelegateIIIDD DebenuPDFLibraryDASetTextExtractionScaling;

		public DLL.DelegateIID DebenuPDFLibraryDASetTextExtractionWordGap;

		public DLL.DelegateIII DebenuPDFLibraryDAShiftedHeader;

		/// <summary>
		/// Decrypt and DecryptFile have different types, as do Encrypt, EncryptFile and
		/// EncryptWithFingerprint below. None of them can be assigned from another.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryDecrypt;

		public DLL.DelegateIIWWW DebenuPDFLibraryDecryptFile;

		public DLL.DelegateIII DebenuPDFLibraryDeleteAnalysis;

		public DLL.DelegateIII DebenuPDFLibraryDeleteAnnotation;

		public DLL.DelegateII DebenuPDFLibraryDeleteContentStream;

		public DLL.DelegateIII DebenuPDFLibraryDeleteFormField;

		public DLL.DelegateIII DebenuPDFLibraryDeleteOptionalContentGroup;

		public DLL.DelegateIII DebenuPDFLibraryDeletePageLGIDict;

		public DLL.DelegateIIII DebenuPDFLibraryDeletePages;

		public DLL.DelegateII DebenuPDFLibraryDestroyRenderer;

		public DLL.DelegateIIWW DebenuPDFLibraryDocJavaScriptAction;

		public DLL.DelegateII DebenuPDFLibraryDocumentCount;

		public DLL.DelegateIIDDDDDII DebenuPDFLibraryDrawArc;

		public DLL.DelegateIIDDDDWII DebenuPDFLibraryDrawBarcode;

		public DLL.DelegateIIDDDDI DebenuPDFLibraryDrawBox;

		public DLL.DelegateIIIDDDD DebenuPDFLibraryDrawCapturedPage;

		public DLL.DelegateIIIDDDDDD DebenuPDFLibraryDrawCapturedPageMatrix;

		public DLL.DelegateIIDDDI DebenuPDFLibraryDrawCircle;

		public DLL.DelegateIIDDDWIII DebenuPDFLibraryDrawDataMatrixSymbol;

		public DLL.DelegateIIDDDDI DebenuPDFLibraryDrawEllipse;

		public DLL.DelegateIIDDDDDDII DebenuPDFLibraryDrawEllipticArc;

		public DLL.DelegateIIWDDW DebenuPDFLibraryDrawFontGroupText;

		public DLL.DelegateIIDDDW DebenuPDFLibraryDrawHTMLText;

		/// <summary>
		/// DrawHTMLTextBox and DrawHTMLTextBoxMatrix use types different from DrawTextBox and
		/// DrawTextBoxMatrix, so the HTML and plain text-box fields cannot be assigned from one
		/// another.
		/// </summary>
		public DLL.DelegateWIDDDDW DebenuPDFLibraryDrawHTMLTextBox;

		public DLL.DelegateWIDDWDDDDDD DebenuPDFLibraryDrawHTMLTextBoxMatrix;

		public DLL.DelegateIIDWDDDDDD DebenuPDFLibraryDrawHTMLTextMatrix;

		public DLL.DelegateIIDDDD DebenuPDFLibraryDrawImage;

		public DLL.DelegateIIDDDDDD DebenuPDFLibraryDrawImageMatrix;

		public DLL.DelegateIIDDDDDDWI DebenuPDFLibraryDrawIntelligentMailBarcode;

		public DLL.DelegateIIDDDD DebenuPDFLibraryDrawLine;

		public DLL.DelegateIIDDWW DebenuPDFLibraryDrawMultiLineText;

		public DLL.DelegateIIDDWI DebenuPDFLibraryDrawPDF417Symbol;

		public DLL.DelegateIIDDWIIIIDD DebenuPDFLibraryDrawPDF417SymbolEx;

		/// <summary>
		/// DrawPath and DrawPathEvenOdd share a type, as do SetClippingPath and
		/// SetClippingPathEvenOdd further down. In each pair only the name distinguishes the two.
		/// </summary>
		public DLL.DelegateIII DebenuPDFLibraryDrawPath;

		public DLL.DelegateIII DebenuPDFLibraryDrawPathEvenOdd;

		public DLL.DelegateIII DebenuPDFLibraryDrawPostScriptXObject;

		public DLL.DelegateIIDDDWII DebenuPDFLibraryDrawQRCode;

		public DLL.DelegateIIDDDDDI DebenuPDFLibraryDrawRotatedBox;

		public DLL.DelegateIIIDDDDD DebenuPDFLibraryDrawRotatedCapturedPage;

		public DLL.DelegateIIDDDDD DebenuPDFLibraryDrawRotatedImage;

		public DLL.DelegateIIDDDWW DebenuPDFLibraryDrawRotatedMultiLineText;

		public DLL.DelegateIIDDDW DebenuPDFLibraryDrawRotatedText;

		public DLL.DelegateIIDDDDDWI DebenuPDFLibraryDrawRotatedTextBox;

		public DLL.DelegateIIDDDDDWIIII DebenuPDFLibraryDrawRotatedTextBoxEx;

		public DLL.DelegateIIDDDDDI DebenuPDFLibraryDrawRoundedBox;

		public DLL.DelegateIIDDDDDDI DebenuPDFLibraryDrawRoundedRotatedBox;

		public DLL.DelegateIIDDD DebenuPDFLibraryDrawScaledImage;

		public DLL.DelegateIIDDDW DebenuPDFLibraryDrawSpacedText;

		public DLL.DelegateDIIDDDII DebenuPDFLibraryDrawTableRows;

		public DLL.DelegateIIDDW DebenuPDFLibraryDrawText;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryDrawTextArc;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryDrawTextBox;

		public DLL.DelegateIIDDWIDDDDDD DebenuPDFLibraryDrawTextBoxMatrix;

		public DLL.DelegateIIDDWI DebenuPDFLibraryDrawUniscribeText;

		public DLL.DelegateIIDDDW DebenuPDFLibraryDrawWrappedText;

		public DLL.DelegateII DebenuPDFLibraryEditableContentStream;

		public DLL.DelegateIIWWW DebenuPDFLibraryEmbedFile;

		public DLL.DelegateIIWWWWI DebenuPDFLibraryEmbedRelatedFile;

		public DLL.DelegateII DebenuPDFLibraryEmbeddedFileCount;

		public DLL.DelegateII DebenuPDFLibraryEncapsulateContentStream;

		/// <summary>
		/// EncodePermissions has the same type as SetFontFlags, even though the two sit far apart
		/// in the list.
		/// </summary>
		public DLL.DelegateIIIIIIIIII DebenuPDFLibraryEncodePermissions;

		public DLL.DelegateIIWWII DebenuPDFLibraryEncrypt;

		public DLL.DelegateIIWWWWII DebenuPDFLibraryEncryptFile;

		public DLL.DelegateIIW DebenuPDFLibraryEncryptWithFingerprint;

		/// <summary>
		/// EncryptionAlgorithm, EncryptionStatus and EncryptionStrength share one type, so a value
		/// for any of the three fits the other two.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryEncryptionAlgorithm;

		public DLL.DelegateII DebenuPDFLibraryEncryptionStatus;

		public DLL.DelegateII DebenuPDFLibraryEncryptionStrength;

		public DLL.DelegateII DebenuPDFLibraryEndPageUpdate;

		/// <summary>
		/// EndSignProcessToFile and EndSignProcessToString differ in type, and only the first
		/// shares a type with the file-name setters such as SetSignProcessField.
		/// </summary>
		public DLL.DelegateIIIW DebenuPDFLibraryEndSignProcessToFile;

		public DLL.DelegateBII DebenuPDFLibraryEndSignProcessToString;

		public DLL.DelegateBIWWI DebenuPDFLibraryExtractFilePageContentToString;

		public DLL.DelegateWIWWII DebenuPDFLibraryExtractFilePageText;

		public DLL.DelegateIIWWII DebenuPDFLibraryExtractFilePageTextBlocks;

		public DLL.DelegateIIWWWW DebenuPDFLibraryExtractFilePages;

		public DLL.DelegateIIWWWWI DebenuPDFLibraryExtractFilePagesEx;

		public DLL.DelegateIIW DebenuPDFLibraryExtractPageRanges;

		public DLL.DelegateIII DebenuPDFLibraryExtractPageTextBlocks;

		public DLL.DelegateIIII DebenuPDFLibraryExtractPages;

		/// <summary>
		/// FileListCount shares its type with ClearFileList. AddToFileList, MergeFileList and
		/// MergeFileListFast share a different type, and FileListItem has a third.
		/// </summary>
		public DLL.DelegateIIW DebenuPDFLibraryFileListCount;

		public DLL.DelegateWIWI DebenuPDFLibraryFileListItem;

		public DLL.DelegateII DebenuPDFLibraryFindFonts;

		public DLL.DelegateIIW DebenuPDFLibraryFindFormFieldByTitle;

		public DLL.DelegateII DebenuPDFLibraryFindImages;

		public DLL.DelegateIIDDDDIII DebenuPDFLibraryFitImage;

		public DLL.DelegateIIDDDDDWI DebenuPDFLibraryFitRotatedTextBox;

		public DLL.DelegateIIDDDDWI DebenuPDFLibraryFitTextBox;

		public DLL.DelegateIII DebenuPDFLibraryFlattenAllFormFields;

		public DLL.DelegateIIII DebenuPDFLibraryFlattenAnnot;

		public DLL.DelegateIII DebenuPDFLibraryFlattenFormField;

		public DLL.DelegateII DebenuPDFLibraryFontCount;

		/// <summary>
		/// FontFamily, FontName and FontReference share one type, which is also used by
		/// LibraryVersion, LicenseInfo and GetTempPath.
		/// </summary>
		public DLL.DelegateWI DebenuPDFLibraryFontFamily;

		public DLL.DelegateII DebenuPDFLibraryFontHasKerning;

		public DLL.DelegateWI DebenuPDFLibraryFontName;

		public DLL.DelegateWI DebenuPDFLibraryFontReference;

		public DLL.DelegateII DebenuPDFLibraryFontSize;

		public DLL.DelegateII DebenuPDFLibraryFontType;

		public DLL.DelegateII DebenuPDFLibraryFormFieldCount;

		public DLL.DelegateIII DebenuPDFLibraryFormFieldHasParent;

		public DLL.DelegateIIIWW DebenuPDFLibraryFormFieldJavaScriptAction;

		public DLL.DelegateIIIWW DebenuPDFLibraryFormFieldWebLinkAction;

		public DLL.DelegateIII DebenuPDFLibraryGetActionDest;

		public DLL.DelegateWII DebenuPDFLibraryGetActionType;

		public DLL.DelegateWII DebenuPDFLibraryGetActionURL;

		public DLL.DelegateWIII DebenuPDFLibraryGetAnalysisInfo;

		public DLL.DelegateIII DebenuPDFLibraryGetAnnotActionID;

		public DLL.DelegateDIII DebenuPDFLibraryGetAnnotDblProperty;

		public DLL.DelegateIII DebenuPDFLibraryGetAnnotDest;

		public DLL.DelegateWIII DebenuPDFLibraryGetAnnotEmbeddedFileName;

		public DLL.DelegateIIIIW DebenuPDFLibraryGetAnnotEmbeddedFileToFile;

		public DLL.DelegateBIII DebenuPDFLibraryGetAnnotEmbeddedFileToString;

		public DLL.DelegateIIII DebenuPDFLibraryGetAnnotIntProperty;

		public DLL.DelegateIII DebenuPDFLibraryGetAnnotQuadCount;

		public DLL.DelegateDIIII DebenuPDFLibraryGetAnnotQuadPoints;

		public DLL.DelegateIIIIW DebenuPDFLibraryGetAnnotSoundToFile;

		public DLL.DelegateBIII DebenuPDFLibraryGetAnnotSoundToString;

		public DLL.DelegateWIII DebenuPDFLibraryGetAnnotStrProperty;

		public DLL.DelegateDIDWI DebenuPDFLibraryGetBarcodeWidth;

		public DLL.DelegateWI DebenuPDFLibraryGetBaseURL;

		public DLL.DelegateIII DebenuPDFLibraryGetCSDictEPSG;

		public DLL.DelegateIII DebenuPDFLibraryGetCSDictType;

		public DLL.DelegateWII DebenuPDFLibraryGetCSDictWKT;

		/// <summary>
		/// GetCanvasDC and GetCanvasDCEx have different types despite the shared stem. Assigning
		/// one from the other does not compile.
		/// </summary>
		public DLL.DelegateCIII DebenuPDFLibraryGetCanvasDC;

		public DLL.DelegateIIIII DebenuPDFLibraryGetCanvasDCEx;

		public DLL.DelegateWIW DebenuPDFLibraryGetCatalogInformation;

		public DLL.DelegateBI DebenuPDFLibraryGetContentStreamToString;

		public DLL.DelegateWIW DebenuPDFLibraryGetCustomInformation;

		public DLL.DelegateWII DebenuPDFLibraryGetCustomKeys;

		public DLL.DelegateWI DebenuPDFLibraryGetDefaultPrinterName;

		public DLL.DelegateWII DebenuPDFLibraryGetDestName;

		public DLL.DelegateIII DebenuPDFLibraryGetDestPage;

		public DLL.DelegateIII DebenuPDFLibraryGetDestType;

		public DLL.DelegateDIII DebenuPDFLibraryGetDestValue;

		public DLL.DelegateWIW DebenuPDFLibraryGetDocJavaScript;

		public DLL.DelegateWI DebenuPDFLibraryGetDocumentFileName;

		public DLL.DelegateII DebenuPDFLibraryGetDocumentFileSize;

		public DLL.DelegateIII DebenuPDFLibraryGetDocumentID;

		public DLL.DelegateWIII DebenuPDFLibraryGetDocumentIdentifier;

		public DLL.DelegateWI DebenuPDFLibraryGetDocumentMetadata;

		public DLL.DelegateII DebenuPDFLibraryGetDocumentRepaired;

		public DLL.DelegateWI DebenuPDFLibraryGetDocumentResourceList;

		public DLL.DelegateIIIW DebenuPDFLibraryGetEmbeddedFileContentToFile;

		public DLL.DelegateBII DebenuPDFLibraryGetEmbeddedFileContentToString;

		public DLL.DelegateIII DebenuPDFLibraryGetEmbeddedFileID;

		public DLL.DelegateIIII DebenuPDFLibraryGetEmbeddedFileIntProperty;

		public DLL.DelegateWIII DebenuPDFLibraryGetEmbeddedFileStrProperty;

		public DLL.DelegateWI DebenuPDFLibraryGetEncryptionFingerprint;

		public DLL.DelegateWIWW DebenuPDFLibraryGetFileMetadata;

		public DLL.DelegateIII DebenuPDFLibraryGetFirstChildOutline;

		public DLL.DelegateII DebenuPDFLibraryGetFirstOutline;

		/// <summary>
		/// GetFontCharacterCodesToString shares its type with GetPrinterDevModeToString.
		/// </summary>
		public DLL.DelegateBIW DebenuPDFLibraryGetFontCharacterCodesToString;

		public DLL.DelegateII DebenuPDFLibraryGetFontEncoding;

		public DLL.DelegateIII DebenuPDFLibraryGetFontFlags;

		public DLL.DelegateIII DebenuPDFLibraryGetFontID;

		public DLL.DelegateII DebenuPDFLibraryGetFontIsEmbedded;

		public DLL.DelegateII DebenuPDFLibraryGetFontIsSubsetted;

		public DLL.DelegateIII DebenuPDFLibraryGetFontMetrics;

		public DLL.DelegateII DebenuPDFLibraryGetFontObjectNumber;

		public DLL.DelegateIIIW DebenuPDFLibraryGetFormFieldActionID;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldAlignment;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldAnnotFlags;

		public DLL.DelegateDIII DebenuPDFLibraryGetFormFieldBackgroundColor;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldBackgroundColorType;

		public DLL.DelegateDIII DebenuPDFLibraryGetFormFieldBorderColor;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldBorderColorType;

		public DLL.DelegateDIII DebenuPDFLibraryGetFormFieldBorderProperty;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldBorderStyle;

		/// <summary>
		/// Many getters share GetFormFieldBound's type, including GetFormFieldBackgroundColor,
		/// GetFormFieldBorderColor, GetFormFieldColor, GetAnnotDblProperty, GetDestValue,
		/// GetOutlineColor, GetPageBox and GetViewPortBBox.
		/// </summary>
		public DLL.DelegateDIII DebenuPDFLibraryGetFormFieldBound;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldCaption;

		public DLL.DelegateWIII DebenuPDFLibraryGetFormFieldCaptionEx;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldCheckStyle;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldChildTitle;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldChoiceType;

		public DLL.DelegateDIII DebenuPDFLibraryGetFormFieldColor;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldComb;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldDefaultValue;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldDescription;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldFlags;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldFontName;

		public DLL.DelegateWIIW DebenuPDFLibraryGetFormFieldJavaScript;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldKidCount;

		public DLL.DelegateIIII DebenuPDFLibraryGetFormFieldKidTempIndex;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldMaxLen;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldNoExport;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldPage;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldPrintable;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldReadOnly;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldRequired;

		public DLL.DelegateWIIW DebenuPDFLibraryGetFormFieldRichTextString;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldRotation;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldSubCount;

		public DLL.DelegateWIII DebenuPDFLibraryGetFormFieldSubDisplayName;

		public DLL.DelegateWIII DebenuPDFLibraryGetFormFieldSubName;

		public DLL.DelegateWIIW DebenuPDFLibraryGetFormFieldSubmitActionString;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldTabOrder;

		public DLL.DelegateIIII DebenuPDFLibraryGetFormFieldTabOrderEx;

		public DLL.DelegateIIII DebenuPDFLibraryGetFormFieldTextFlags;

		public DLL.DelegateDII DebenuPDFLibraryGetFormFieldTextSize;

		/// <summary>
		/// GetFormFieldTitle and GetFormFieldValue share a type, and so do SetFormFieldTitle and
		/// SetFormFieldValue further down. A title field filled with the value function, or the
		/// reverse, compiles unnoticed.
		/// </summary>
		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldTitle;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldType;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFieldValue;

		public DLL.DelegateWIW DebenuPDFLibraryGetFormFieldValueByTitle;

		public DLL.DelegateIII DebenuPDFLibraryGetFormFieldVisible;

		public DLL.DelegateWIIW DebenuPDFLibraryGetFormFieldWebLink;

		public DLL.DelegateII DebenuPDFLibraryGetFormFontCount;

		public DLL.DelegateWII DebenuPDFLibraryGetFormFontName;

		public DLL.DelegateWIW DebenuPDFLibraryGetGlobalJavaScript;

		public DLL.DelegateII DebenuPDFLibraryGetGlobalMeasurementUnits;

		public DLL.DelegateII DebenuPDFLibraryGetGlobalOrigin;

		public DLL.DelegateDI DebenuPDFLibraryGetGlobalScale;

		public DLL.DelegateDIDW DebenuPDFLibraryGetHTMLTextHeight;

		public DLL.DelegateIIDW DebenuPDFLibraryGetHTMLTextLineCount;

		public DLL.DelegateDIDW DebenuPDFLibraryGetHTMLTextWidth;

		public DLL.DelegateIII DebenuPDFLibraryGetImageID;

		public DLL.DelegateIII DebenuPDFLibraryGetImageListCount;

		public DLL.DelegateBIIII DebenuPDFLibraryGetImageListItemDataToString;

		public DLL.DelegateDIIII DebenuPDFLibraryGetImageListItemDblProperty;

		public DLL.DelegateWIIII DebenuPDFLibraryGetImageListItemFormatDesc;

		public DLL.DelegateIIIII DebenuPDFLibraryGetImageListItemIntProperty;

		public DLL.DelegateII DebenuPDFLibraryGetImageMeasureDict;

		public DLL.DelegateIIW DebenuPDFLibraryGetImagePageCount;

		public DLL.DelegateIIB DebenuPDFLibraryGetImagePageCountFromString;

		public DLL.DelegateII DebenuPDFLibraryGetImagePtDataDict;

		public DLL.DelegateWII DebenuPDFLibraryGetInformation;

		public DLL.DelegateWIII DebenuPDFLibraryGetInstalledFontsByCharset;

		public DLL.DelegateWIII DebenuPDFLibraryGetInstalledFontsByCodePage;

		public DLL.DelegateIIW DebenuPDFLibraryGetKerning;

		public DLL.DelegateWI DebenuPDFLibraryGetLatestPrinterNames;

		public DLL.DelegateII DebenuPDFLibraryGetMaxObjectNumber;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictBoundsCount;

		public DLL.DelegateDIII DebenuPDFLibraryGetMeasureDictBoundsItem;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictCoordinateSystem;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictDCSDict;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictGCSDict;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictGPTSCount;

		public DLL.DelegateDIII DebenuPDFLibraryGetMeasureDictGPTSItem;

		public DLL.DelegateIII DebenuPDFLibraryGetMeasureDictLPTSCount;

		public DLL.DelegateDIII DebenuPDFLibraryGetMeasureDictLPTSItem;

		public DLL.DelegateIIII DebenuPDFLibraryGetMeasureDictPDU;

		public DLL.DelegateII DebenuPDFLibraryGetMeasurementUnits;

		public DLL.DelegateIIW DebenuPDFLibraryGetNamedDestination;

		public DLL.DelegateII DebenuPDFLibraryGetNeedAppearances;

		public DLL.DelegateIII DebenuPDFLibraryGetNextOutline;

		public DLL.DelegateII DebenuPDFLibraryGetObjectCount;

		public DLL.DelegateIII DebenuPDFLibraryGetObjectDecodeError;

		public DLL.DelegateBII DebenuPDFLibraryGetObjectToString;

		public DLL.DelegateII DebenuPDFLibraryGetOpenActionDestination;

		public DLL.DelegateWI DebenuPDFLibraryGetOpenActionJavaScript;

		public DLL.DelegateII DebenuPDFLibraryGetOptionalContentConfigCount;

		public DLL.DelegateIIII DebenuPDFLibraryGetOptionalContentConfigLocked;

		public DLL.DelegateIII DebenuPDFLibraryGetOptionalContentConfigOrderCount;

		public DLL.DelegateIIII DebenuPDFLibraryGetOptionalContentConfigOrderItemID;

		public DLL.DelegateWIII DebenuPDFLibraryGetOptionalContentConfigOrderItemLabel;

		public DLL.DelegateIIII DebenuPDFLibraryGetOptionalContentConfigOrderItemLevel;

		public DLL.DelegateIIII DebenuPDFLibraryGetOptionalContentConfigOrderItemType;

		public DLL.DelegateIIII DebenuPDFLibraryGetOptionalContentConfigState;

		public DLL.DelegateIII DebenuPDFLibraryGetOptionalContentGroupID;

		public DLL.DelegateWII DebenuPDFLibraryGetOptionalContentGroupName;

		public DLL.DelegateIII DebenuPDFLibraryGetOptionalContentGroupPrintable;

		public DLL.DelegateIII DebenuPDFLibraryGetOptionalContentGroupVisible;

		public DLL.DelegateII DebenuPDFLibraryGetOrigin;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlineActionID;

		public DLL.DelegateDIII DebenuPDFLibraryGetOutlineColor;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlineDest;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlineID;

		public DLL.DelegateWII DebenuPDFLibraryGetOutlineJavaScript;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlineObjectNumber;

		public DLL.DelegateWII DebenuPDFLibraryGetOutlineOpenFile;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlinePage;

		public DLL.DelegateIII DebenuPDFLibraryGetOutlineStyle;

		public DLL.DelegateWII DebenuPDFLibraryGetOutlineWebLink;

		/// <summary>
		/// GetPDF417SymbolHeight and GetPDF417SymbolWidth share a type. Only the name keeps the
		/// height and width lookups apart.
		/// </summary>
		public DLL.DelegateDIWIIIIDD DebenuPDFLibraryGetPDF417SymbolHeight;

		public DLL.DelegateDIWIIIIDD DebenuPDFLibraryGetPDF417SymbolWidth;

		public DLL.DelegateDIII DebenuPDFLibraryGetPageBox;

		public DLL.DelegateWII DebenuPDFLibraryGetPageColorSpaces;

		public DLL.DelegateBI DebenuPDFLibraryGetPageContentToString;

		public DLL.DelegateIII DebenuPDFLibraryGetPageImageList;

		public DLL.DelegateWIW DebenuPDFLibraryGetPageJavaScript;

		public DLL.DelegateWII DebenuPDFLibraryGetPageLGIDictContent;

		public DLL.DelegateII DebenuPDFLibraryGetPageLGIDictCount;

		public DLL.DelegateWII DebenuPDFLibraryGetPageLabel;

		public DLL.DelegateII DebenuPDFLibraryGetPageLayout;

		public DLL.DelegateBIIII DebenuPDFLibraryGetPageMetricsToString;

		public DLL.DelegateII DebenuPDFLibraryGetPageMode;

		public DLL.DelegateWII DebenuPDFLibraryGetPageText;

		public DLL.DelegateDI DebenuPDFLibraryGetPageUserUnit;

		public DLL.DelegateII DebenuPDFLibraryGetPageViewPortCount;

		public DLL.DelegateIII DebenuPDFLibraryGetPageViewPortID;

		public DLL.DelegateIII DebenuPDFLibraryGetParentOutline;

		public DLL.DelegateIII DebenuPDFLibraryGetPrevOutline;

		public DLL.DelegateBIWIIII DebenuPDFLibraryGetPrintPreviewBitmapToString;

		public DLL.DelegateWIW DebenuPDFLibraryGetPrinterBins;

		public DLL.DelegateBIW DebenuPDFLibraryGetPrinterDevModeToString;

		public DLL.DelegateWIW DebenuPDFLibraryGetPrinterMediaTypes;

		public DLL.DelegateWI DebenuPDFLibraryGetPrinterNames;

		public DLL.DelegateDI DebenuPDFLibraryGetRenderScale;

		public DLL.DelegateDI DebenuPDFLibraryGetScale;

		public DLL.DelegateIIII DebenuPDFLibraryGetSignProcessByteRange;

		public DLL.DelegateIII DebenuPDFLibraryGetSignProcessResult;

		/// <summary>
		/// GetStringListCount, GetStringListItem and ReleaseStringList are independent fields. This
		/// class does not track any list between them or call the release.
		/// </summary>
		public DLL.DelegateIII DebenuPDFLibraryGetStringListCount;

		public DLL.DelegateWIII DebenuPDFLibraryGetStringListItem;

		public DLL.DelegateWI DebenuPDFLibraryGetTabOrderMode;

		public DLL.DelegateDIIIII DebenuPDFLibraryGetTableCellDblProperty;

		public DLL.DelegateIIIIII DebenuPDFLibraryGetTableCellIntProperty;

		public DLL.DelegateWIIIII DebenuPDFLibraryGetTableCellStrProperty;

		public DLL.DelegateIII DebenuPDFLibraryGetTableColumnCount;

		public DLL.DelegateIII DebenuPDFLibraryGetTableLastDrawnRow;

		public DLL.DelegateIII DebenuPDFLibraryGetTableRowCount;

		public DLL.DelegateWI DebenuPDFLibraryGetTempPath;

		public DLL.DelegateDI DebenuPDFLibraryGetTextAscent;

		public DLL.DelegateWIII DebenuPDFLibraryGetTextBlockAsString;

		public DLL.DelegateDIIII DebenuPDFLibraryGetTextBlockBound;

		public DLL.DelegateDIIII DebenuPDFLibraryGetTextBlockCharWidth;

		public DLL.DelegateDIIII DebenuPDFLibraryGetTextBlockColor;

		public DLL.DelegateIIII DebenuPDFLibraryGetTextBlockColorType;

		public DLL.DelegateIII DebenuPDFLibraryGetTextBlockCount;

		public DLL.DelegateWIII DebenuPDFLibraryGetTextBlockFontName;

		public DLL.DelegateDIII DebenuPDFLibraryGetTextBlockFontSize;

		public DLL.DelegateWIII DebenuPDFLibraryGetTextBlockText;

		public DLL.DelegateDII DebenuPDFLibraryGetTextBound;

		public DLL.DelegateDI DebenuPDFLibraryGetTextDescent;

		public DLL.DelegateDI DebenuPDFLibraryGetTextHeight;

		public DLL.DelegateDI DebenuPDFLibraryGetTextSize;

		public DLL.DelegateDIW DebenuPDFLibraryGetTextWidth;

		public DLL.DelegateWII DebenuPDFLibraryGetUnicodeCharactersFromEncoding;

		public DLL.DelegateDIII DebenuPDFLibraryGetViewPortBBox;

		public DLL.DelegateIII DebenuPDFLibraryGetViewPortMeasureDict;

		public DLL.DelegateWII DebenuPDFLibraryGetViewPortName;

		public DLL.DelegateIII DebenuPDFLibraryGetViewPortPtDataDict;

		public DLL.DelegateIII DebenuPDFLibraryGetViewerPreferences;

		/// <summary>
		/// GetWrappedText and GetWrappedTextBreakString share a type. Likewise GetHTMLTextHeight,
		/// GetHTMLTextWidth and GetWrappedTextHeight share one, and GetHTMLTextLineCount and
		/// GetWrappedTextLineCount share another.
		/// </summary>
		public DLL.DelegateWIDWW DebenuPDFLibraryGetWrappedText;

		public DLL.DelegateWIDWW DebenuPDFLibraryGetWrappedTextBreakString;

		public DLL.DelegateDIDW DebenuPDFLibraryGetWrappedTextHeight;

		public DLL.DelegateIIDW DebenuPDFLibraryGetWrappedTextLineCount;

		public DLL.DelegateII DebenuPDFLibraryGetXFAFormFieldCount;

		public DLL.DelegateWII DebenuPDFLibraryGetXFAFormFieldName;

		public DLL.DelegateWIW DebenuPDFLibraryGetXFAFormFieldNames;

		public DLL.DelegateWIW DebenuPDFLibraryGetXFAFormFieldValue;

		public DLL.DelegateBII DebenuPDFLibraryGetXFAToString;

		public DLL.DelegateII DebenuPDFLibraryGlobalJavaScriptCount;

		public DLL.DelegateWII DebenuPDFLibraryGlobalJavaScriptPackageName;

		public DLL.DelegateII DebenuPDFLibraryHasFontResources;

		public DLL.DelegateIII DebenuPDFLibraryHasPageBox;

		public DLL.DelegateII DebenuPDFLibraryHidePage;

		public DLL.DelegateII DebenuPDFLibraryImageCount;

		public DLL.DelegateII DebenuPDFLibraryImageFillColor;

		public DLL.DelegateII DebenuPDFLibraryImageHeight;

		public DLL.DelegateII DebenuPDFLibraryImageHorizontalResolution;

		public DLL.DelegateII DebenuPDFLibraryImageResolutionUnits;

		public DLL.DelegateII DebenuPDFLibraryImageType;

		public DLL.DelegateII DebenuPDFLibraryImageVerticalResolution;

		public DLL.DelegateII DebenuPDFLibraryImageWidth;

		public DLL.DelegateIIWII DebenuPDFLibraryImportEMFFromFile;

		public DLL.DelegateIIII DebenuPDFLibraryInsertPages;

		public DLL.DelegateIIIII DebenuPDFLibraryInsertTableColumns;

		public DLL.DelegateIIIII DebenuPDFLibraryInsertTableRows;

		public DLL.DelegateIII DebenuPDFLibraryIsAnnotFormField;

		public DLL.DelegateII DebenuPDFLibraryIsLinearized;

		public DLL.DelegateII DebenuPDFLibraryIsTaggedPDF;

		/// <summary>
		/// LastErrorCode is an ordinary field like the rest. Nothing in this class reads it after
		/// any other field is called, so whether and when to check it is left to the caller.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryLastErrorCode;

		public DLL.DelegateWI DebenuPDFLibraryLastRenderError;

		public DLL.DelegateWI DebenuPDFLibraryLibraryVersion;

		public DLL.DelegateWI DebenuPDFLibraryLibraryVersionEx;

		public DLL.DelegateWI DebenuPDFLibraryLicenseInfo;

		public DLL.DelegateIIWWWI DebenuPDFLibraryLinearizeFile;

		/// <summary>
		/// LoadFromCanvasDC and NewPageFromCanvasDC share a type. LoadFromFile and LoadFromString,
		/// just below, have different types from each other.
		/// </summary>
		public DLL.DelegateIIDI DebenuPDFLibraryLoadFromCanvasDC;

		public DLL.DelegateIIWW DebenuPDFLibraryLoadFromFile;

		public DLL.DelegateIIBW DebenuPDFLibraryLoadFromString;

		public DLL.DelegateII DebenuPDFLibraryLoadState;

		public DLL.DelegateIII DebenuPDFLibraryMergeDocument;

		/// <summary>
		/// MergeFileList and MergeFileListFast share a type, so a value for the fast variant can be
		/// stored under the plain name without a compile error.
		/// </summary>
		public DLL.DelegateIIWW DebenuPDFLibraryMergeFileList;

		public DLL.DelegateIIWW DebenuPDFLibraryMergeFileListFast;

		public DLL.DelegateIIWWW DebenuPDFLibraryMergeFiles;

		public DLL.DelegateIIIIIII DebenuPDFLibraryMergeTableCells;

		public DLL.DelegateIIII DebenuPDFLibraryMoveContentStream;

		public DLL.DelegateIIII DebenuPDFLibraryMoveOutlineAfter;

		public DLL.DelegateIIII DebenuPDFLibraryMoveOutlineBefore;

		public DLL.DelegateIII DebenuPDFLibraryMovePage;

		public DLL.DelegateIIDD DebenuPDFLibraryMovePath;

		public DLL.DelegateIID DebenuPDFLibraryMultiplyScale;

		/// <summary>
		/// NewCMYKAxialShader and NewRGBAxialShader have different types, so neither can be
		/// assigned from the other.
		/// </summary>
		public DLL.DelegateIIWDDDDDDDDDDDDI DebenuPDFLibraryNewCMYKAxialShader;

		public DLL.DelegateIIIWI DebenuPDFLibraryNewChildFormField;

		public DLL.DelegateII DebenuPDFLibraryNewContentStream;

		public DLL.DelegateWIW DebenuPDFLibraryNewCustomPrinter;

		public DLL.DelegateIIIIIDDDD DebenuPDFLibraryNewDestination;

		public DLL.DelegateII DebenuPDFLibraryNewDocument;

		public DLL.DelegateIIWI DebenuPDFLibraryNewFormField;

		public DLL.DelegateIII DebenuPDFLibraryNewInternalPrinterObject;

		public DLL.DelegateIIWI DebenuPDFLibraryNewNamedDestination;

		public DLL.DelegateIIW DebenuPDFLibraryNewOptionalContentGroup;

		public DLL.DelegateIIIWID DebenuPDFLibraryNewOutline;

		public DLL.DelegateII DebenuPDFLibraryNewPage;

		public DLL.DelegateIIDI DebenuPDFLibraryNewPageFromCanvasDC;

		public DLL.DelegateIII DebenuPDFLibraryNewPages;

		public DLL.DelegateIIW DebenuPDFLibraryNewPostScriptXObject;

		public DLL.DelegateIIWDDDDDDDDDDI DebenuPDFLibraryNewRGBAxialShader;

		public DLL.DelegateIIWW DebenuPDFLibraryNewSignProcessFromFile;

		public DLL.DelegateIIBW DebenuPDFLibraryNewSignProcessFromString;

		public DLL.DelegateIIIW DebenuPDFLibraryNewStaticOutline;

		public DLL.DelegateIIWI DebenuPDFLibraryNewTilingPatternFromCapturedPage;

		/// <summary>
		/// The NoEmbedFontList fields are independent. NoEmbedFontListAdd shares its type with
		/// NoEmbedFontListRemoveName, while NoEmbedFontListRemoveIndex has a different type.
		/// </summary>
		public DLL.DelegateIIW DebenuPDFLibraryNoEmbedFontListAdd;

		public DLL.DelegateII DebenuPDFLibraryNoEmbedFontListCount;

		public DLL.DelegateWII DebenuPDFLibraryNoEmbedFontListGet;

		public DLL.DelegateII DebenuPDFLibraryNoEmbedFontListRemoveAll;

		public DLL.DelegateIII DebenuPDFLibraryNoEmbedFontListRemoveIndex;

		public DLL.DelegateIIW DebenuPDFLibraryNoEmbedFontListRemoveName;

		public DLL.DelegateIII DebenuPDFLibraryNormalizePage;

		public DLL.DelegateIII DebenuPDFLibraryOpenOutline;

		public DLL.DelegateII DebenuPDFLibraryOptionalContentGroupCount;

		public DLL.DelegateII DebenuPDFLibraryOutlineCount;

		public DLL.DelegateWII DebenuPDFLibraryOutlineTitle;

		/// <summary>
		/// PDFiumPrintDocument and PrintDocument share a type. PrintPages and PrintPagesToFile,
		/// below, do not.
		/// </summary>
		public DLL.DelegateIIWIII DebenuPDFLibraryPDFiumPrintDocument;

		public DLL.DelegateII DebenuPDFLibraryPageCount;

		public DLL.DelegateIII DebenuPDFLibraryPageHasFontResources;

		public DLL.DelegateDI DebenuPDFLibraryPageHeight;

		public DLL.DelegateIIWW DebenuPDFLibraryPageJavaScriptAction;

		public DLL.DelegateII DebenuPDFLibraryPageRotation;

		public DLL.DelegateDI DebenuPDFLibraryPageWidth;

		public DLL.DelegateIIWIII DebenuPDFLibraryPrintDocument;

		public DLL.DelegateIIWIIIW DebenuPDFLibraryPrintDocumentToFile;

		public DLL.DelegateIII DebenuPDFLibraryPrintMode;

		public DLL.DelegateIIIIW DebenuPDFLibraryPrintOptions;

		public DLL.DelegateIIWWI DebenuPDFLibraryPrintPages;

		public DLL.DelegateIIWWIW DebenuPDFLibraryPrintPagesToFile;

		public DLL.DelegateIII DebenuPDFLibraryReduceSize;

		public DLL.DelegateIIB DebenuPDFLibraryReleaseBuffer;

		public DLL.DelegateIII DebenuPDFLibraryReleaseImage;

		public DLL.DelegateIII DebenuPDFLibraryReleaseImageList;

		/// <summary>
		/// ReleaseLibrary shares its type with many single-argument fields, such as PageCount and
		/// ClosePath. Nothing here ties it to CreateLibrary.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibraryReleaseLibrary;

		public DLL.DelegateIII DebenuPDFLibraryReleaseSignProcess;

		public DLL.DelegateIII DebenuPDFLibraryReleaseStringList;

		public DLL.DelegateIII DebenuPDFLibraryReleaseTextBlocks;

		public DLL.DelegateIII DebenuPDFLibraryRemoveAppearanceStream;

		public DLL.DelegateIIW DebenuPDFLibraryRemoveCustomInformation;

		public DLL.DelegateIII DebenuPDFLibraryRemoveDocument;

		public DLL.DelegateIII DebenuPDFLibraryRemoveEmbeddedFile;

		public DLL.DelegateIII DebenuPDFLibraryRemoveFormFieldBackgroundColor;

		public DLL.DelegateIII DebenuPDFLibraryRemoveFormFieldBorderColor;

		public DLL.DelegateIIIW DebenuPDFLibraryRemoveFormFieldChoiceSub;

		public DLL.DelegateIIW DebenuPDFLibraryRemoveGlobalJavaScript;

		public DLL.DelegateII DebenuPDFLibraryRemoveOpenAction;

		public DLL.DelegateIII DebenuPDFLibraryRemoveOutline;

		public DLL.DelegateIII DebenuPDFLibraryRemovePageBox;

		public DLL.DelegateII DebenuPDFLibraryRemoveSharedContentStreams;

		public DLL.DelegateIIW DebenuPDFLibraryRemoveStyle;

		public DLL.DelegateII DebenuPDFLibraryRemoveUsageRights;

		public DLL.DelegateIII DebenuPDFLibraryRemoveXFAEntries;

		/// <summary>
		/// The Render fields (RenderAsMultipageTIFFToFile, RenderDocumentToFile, RenderPageToDC,
		/// RenderPageToFile and RenderPageToString) have five different types, so none can be
		/// assigned from another.
		/// </summary>
		public DLL.DelegateIIDWIIW DebenuPDFLibraryRenderAsMultipageTIFFToFile;

		public DLL.DelegateIIDIIIW DebenuPDFLibraryRenderDocumentToFile;

		public DLL.DelegateIIDIC DebenuPDFLibraryRenderPageToDC;

		public DLL.DelegateIIDIIW DebenuPDFLibraryRenderPageToFile;

		public DLL.DelegateBIDII DebenuPDFLibraryRenderPageToString;

		public DLL.DelegateIII DebenuPDFLibraryReplaceFonts;

		public DLL.DelegateIIII DebenuPDFLibraryReplaceImage;

		public DLL.DelegateIIWW DebenuPDFLibraryReplaceTag;

		public DLL.DelegateIII DebenuPDFLibraryRequestPrinterStatus;

		public DLL.DelegateIIWWI DebenuPDFLibraryRetrieveCustomDataToFile;

		public DLL.DelegateBIWI DebenuPDFLibraryRetrieveCustomDataToString;

		public DLL.DelegateIII DebenuPDFLibraryReverseImage;

		public DLL.DelegateIII DebenuPDFLibraryRotatePage;

		public DLL.DelegateIIW DebenuPDFLibrarySaveFontToFile;

		public DLL.DelegateIIIIIW DebenuPDFLibrarySaveImageListItemDataToFile;

		public DLL.DelegateIIW DebenuPDFLibrarySaveImageToFile;

		public DLL.DelegateBI DebenuPDFLibrarySaveImageToString;

		/// <summary>
		/// SaveState and LoadState share a type and are not paired by this class. Whether they must
		/// be balanced is up to the caller.
		/// </summary>
		public DLL.DelegateII DebenuPDFLibrarySaveState;

		public DLL.DelegateIIW DebenuPDFLibrarySaveStyle;

		public DLL.DelegateIIW DebenuPDFLibrarySaveToFile;

		/// <summary>
		/// SaveToString shares its type with SaveImageToString, GetContentStreamToString and
		/// GetPageContentToString. SaveToFile has another type, one shared with many other
		/// single-path fields.
		/// </summary>
		public DLL.DelegateBI DebenuPDFLibrarySaveToString;

		public DLL.DelegateIII DebenuPDFLibrarySecurityInfo;

		public DLL.DelegateIII DebenuPDFLibrarySelectContentStream;

		/// <summary>
		/// Each Select field shares its type with many others. SelectDocument, SelectFont,
		/// SelectImage, SelectPage and SelectRenderer all share one type. The Selected getters that
		/// follow all share a different type.
		/// </summary>
		public DLL.DelegateIII DebenuPDFLibrarySelectDocument;

		public DLL.DelegateIII DebenuPDFLibrarySelectFont;

		public DLL.DelegateIII DebenuPDFLibrarySelectImage;

		public DLL.DelegateIII DebenuPDFLibrarySelectPage;

		public DLL.DelegateIII DebenuPDFLibrarySelectRenderer;

		public DLL.DelegateII DebenuPDFLibrarySelectedDocument;

		public DLL.DelegateII DebenuPDFLibrarySelectedFont;

		public DLL.DelegateII DebenuPDFLibrarySelectedImage;

		public DLL.DelegateII DebenuPDFLibrarySelectedPage;

		public DLL.DelegateII DebenuPDFLibrarySelectedRenderer;

		public DLL.DelegateIIIW DebenuPDFLibrarySetActionURL;

		public DLL.DelegateIIIDDD DebenuPDFLibrarySetAnnotBorderColor;

		public DLL.DelegateIIIDIDD DebenuPDFLibrarySetAnnotBorderStyle;

		public DLL.DelegateIIIW DebenuPDFLibrarySetAnnotContents;

		public DLL.DelegateIIIID DebenuPDFLibrarySetAnnotDblProperty;

		public DLL.DelegateIIII DebenuPDFLibrarySetAnnotDest;

		public DLL.DelegateIIIII DebenuPDFLibrarySetAnnotIntProperty;

		public DLL.DelegateIIII DebenuPDFLibrarySetAnnotOptional;

		public DLL.DelegateIIIIDDDDDDDD DebenuPDFLibrarySetAnnotQuadPoints;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetAnnotRect;

		public DLL.DelegateIIIIW DebenuPDFLibrarySetAnnotStrProperty;

		public DLL.DelegateIII DebenuPDFLibrarySetAnsiMode;

		public DLL.DelegateIIB DebenuPDFLibrarySetAppendInputFromString;

		public DLL.DelegateIIW DebenuPDFLibrarySetBaseURL;

		public DLL.DelegateIII DebenuPDFLibrarySetBlendMode;

		public DLL.DelegateIIW DebenuPDFLibrarySetBreakString;

		public DLL.DelegateIIII DebenuPDFLibrarySetCSDictEPSG;

		public DLL.DelegateIIII DebenuPDFLibrarySetCSDictType;

		public DLL.DelegateIIIW DebenuPDFLibrarySetCSDictWKT;

		/// <summary>
		/// SetCairoFileName, SetDPLRFileName, SetGDIPlusFileName, SetPDFiumFileName, SetTempFile,
		/// SetTempPath and UnlockKey all share one type.
		/// </summary>
		public DLL.DelegateIIW DebenuPDFLibrarySetCairoFileName;

		public DLL.DelegateIIII DebenuPDFLibrarySetCapturedPageOptional;

		public DLL.DelegateIIIIII DebenuPDFLibrarySetCapturedPageTransparencyGroup;

		public DLL.DelegateIIWW DebenuPDFLibrarySetCatalogInformation;

		public DLL.DelegateIIII DebenuPDFLibrarySetCharWidth;

		public DLL.DelegateII DebenuPDFLibrarySetClippingPath;

		public DLL.DelegateII DebenuPDFLibrarySetClippingPathEvenOdd;

		public DLL.DelegateIIII DebenuPDFLibrarySetCompatibility;

		public DLL.DelegateIIB DebenuPDFLibrarySetContentStreamFromString;

		public DLL.DelegateIII DebenuPDFLibrarySetContentStreamOptional;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetCropBox;

		public DLL.DelegateIIWW DebenuPDFLibrarySetCustomInformation;

		public DLL.DelegateIIWD DebenuPDFLibrarySetCustomLineDash;

		public DLL.DelegateIIW DebenuPDFLibrarySetDPLRFileName;

		public DLL.DelegateIII DebenuPDFLibrarySetDecodeMode;

		public DLL.DelegateIIIIIDDDD DebenuPDFLibrarySetDestProperties;

		public DLL.DelegateIIIID DebenuPDFLibrarySetDestValue;

		public DLL.DelegateIIW DebenuPDFLibrarySetDocumentMetadata;

		public DLL.DelegateIIIIW DebenuPDFLibrarySetEmbeddedFileStrProperty;

		/// <summary>
		/// SetFillColor shares its type with SetLineColor, SetTextColor, SetTextHighlightColor and
		/// SetTextUnderlineColor. The CMYK variants of these share a second type, and the Sep
		/// variants a third.
		/// </summary>
		public DLL.DelegateIIDDD DebenuPDFLibrarySetFillColor;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetFillColorCMYK;

		/// <summary>
		/// The Sep color setters share their type with SetCustomLineDash and
		/// SetTextUnderlineCustomDash.
		/// </summary>
		public DLL.DelegateIIWD DebenuPDFLibrarySetFillColorSep;

		public DLL.DelegateIIW DebenuPDFLibrarySetFillShader;

		public DLL.DelegateIIW DebenuPDFLibrarySetFillTilingPattern;

		public DLL.DelegateIII DebenuPDFLibrarySetFindImagesMode;

		public DLL.DelegateIII DebenuPDFLibrarySetFontEncoding;

		public DLL.DelegateIIIIIIIIII DebenuPDFLibrarySetFontFlags;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldAlignment;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldAnnotFlags;

		public DLL.DelegateIIIBIW DebenuPDFLibrarySetFormFieldAppearanceFromString;

		/// <summary>
		/// SetFormFieldBackgroundColor shares its type with SetFormFieldBorderColor,
		/// SetFormFieldColor, SetAnnotBorderColor and SetOutlineColor.
		/// </summary>
		public DLL.DelegateIIIDDD DebenuPDFLibrarySetFormFieldBackgroundColor;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetFormFieldBackgroundColorCMYK;

		public DLL.DelegateIIID DebenuPDFLibrarySetFormFieldBackgroundColorGray;

		public DLL.DelegateIIIWD DebenuPDFLibrarySetFormFieldBackgroundColorSep;

		public DLL.DelegateIIIDDD DebenuPDFLibrarySetFormFieldBorderColor;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetFormFieldBorderColorCMYK;

		public DLL.DelegateIIID DebenuPDFLibrarySetFormFieldBorderColorGray;

		public DLL.DelegateIIIWD DebenuPDFLibrarySetFormFieldBorderColorSep;

		public DLL.DelegateIIIDIDD DebenuPDFLibrarySetFormFieldBorderStyle;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetFormFieldBounds;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldCalcOrder;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldCaption;

		public DLL.DelegateIIIII DebenuPDFLibrarySetFormFieldCheckStyle;

		public DLL.DelegateIIIIDDD DebenuPDFLibrarySetFormFieldCheckboxColor;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldChildTitle;

		public DLL.DelegateIIIIWW DebenuPDFLibrarySetFormFieldChoiceSub;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldChoiceType;

		public DLL.DelegateIIIDDD DebenuPDFLibrarySetFormFieldColor;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetFormFieldColorCMYK;

		public DLL.DelegateIIIWD DebenuPDFLibrarySetFormFieldColorSep;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldComb;

		public DLL.DelegateIIIWWII DebenuPDFLibrarySetFormFieldCustomDict;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldDefaultValue;

		public DLL.DelegateIIIWI DebenuPDFLibrarySetFormFieldDefaultValueEx;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldDescription;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldFlags;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldFont;

		public DLL.DelegateIII DebenuPDFLibrarySetFormFieldFormatMode;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldHighlightMode;

		public DLL.DelegateIIIII DebenuPDFLibrarySetFormFieldIcon;

		public DLL.DelegateIIIIIIII DebenuPDFLibrarySetFormFieldIconStyle;

		public DLL.DelegateIIIIWW DebenuPDFLibrarySetFormFieldLockAction;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldMaxLen;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldMetadata;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldNoExport;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldOptional;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldPage;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldPrintable;

		/// <summary>
		/// SetFormFieldReadOnly shares its type with many other form-field setters, including
		/// Required, Printable, NoExport, Visible and MaxLen.
		/// </summary>
		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldReadOnly;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldRequired;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldResetAction;

		public DLL.DelegateIIIWW DebenuPDFLibrarySetFormFieldRichTextString;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldRotation;

		public DLL.DelegateIIIII DebenuPDFLibrarySetFormFieldSignatureImage;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldStandardFont;

		public DLL.DelegateIIIWW DebenuPDFLibrarySetFormFieldSubmitAction;

		public DLL.DelegateIIIWWI DebenuPDFLibrarySetFormFieldSubmitActionEx;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldTabOrder;

		public DLL.DelegateIIIIIIII DebenuPDFLibrarySetFormFieldTextFlags;

		public DLL.DelegateIIID DebenuPDFLibrarySetFormFieldTextSize;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldTitle;

		public DLL.DelegateIIIW DebenuPDFLibrarySetFormFieldValue;

		public DLL.DelegateIIWW DebenuPDFLibrarySetFormFieldValueByTitle;

		public DLL.DelegateIIIWI DebenuPDFLibrarySetFormFieldValueEx;

		public DLL.DelegateIIII DebenuPDFLibrarySetFormFieldVisible;

		public DLL.DelegateIIW DebenuPDFLibrarySetGDIPlusFileName;

		public DLL.DelegateIIII DebenuPDFLibrarySetGDIPlusOptions;

		public DLL.DelegateIII DebenuPDFLibrarySetGlobalMeasurementUnits;

		public DLL.DelegateIII DebenuPDFLibrarySetGlobalOrigin;

		public DLL.DelegateIID DebenuPDFLibrarySetGlobalScale;

		public DLL.DelegateIIWI DebenuPDFLibrarySetHTMLBoldFont;

		public DLL.DelegateIIWI DebenuPDFLibrarySetHTMLBoldItalicFont;

		public DLL.DelegateIIWI DebenuPDFLibrarySetHTMLItalicFont;

		public DLL.DelegateIIWI DebenuPDFLibrarySetHTMLNormalFont;

		public DLL.DelegateIIB DebenuPDFLibrarySetHeaderCommentsFromString;

		public DLL.DelegateIII DebenuPDFLibrarySetImageAsMask;

		/// <summary>
		/// SetImageMask shares its type with AddCurveToPath and DrawImageMatrix. SetImageMaskCMYK
		/// has a different type.
		/// </summary>
		public DLL.DelegateIIDDDDDD DebenuPDFLibrarySetImageMask;

		public DLL.DelegateIIDDDDDDDD DebenuPDFLibrarySetImageMaskCMYK;

		public DLL.DelegateIII DebenuPDFLibrarySetImageMaskFromImage;

		public DLL.DelegateIII DebenuPDFLibrarySetImageOptional;

		public DLL.DelegateIIIII DebenuPDFLibrarySetImageResolution;

		public DLL.DelegateIIIW DebenuPDFLibrarySetInformation;

		public DLL.DelegateIII DebenuPDFLibrarySetJPEGQuality;

		public DLL.DelegateIII DebenuPDFLibrarySetJavaScriptMode;

		public DLL.DelegateIIWI DebenuPDFLibrarySetKerning;

		public DLL.DelegateIII DebenuPDFLibrarySetLineCap;

		public DLL.DelegateIIDDD DebenuPDFLibrarySetLineColor;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetLineColorCMYK;

		public DLL.DelegateIIWD DebenuPDFLibrarySetLineColorSep;

		public DLL.DelegateIIDD DebenuPDFLibrarySetLineDash;

		public DLL.DelegateIIW DebenuPDFLibrarySetLineDashEx;

		public DLL.DelegateIII DebenuPDFLibrarySetLineJoin;

		public DLL.DelegateIIW DebenuPDFLibrarySetLineShader;

		public DLL.DelegateIID DebenuPDFLibrarySetLineWidth;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetMarkupAnnotStyle;

		public DLL.DelegateIIII DebenuPDFLibrarySetMeasureDictBoundsCount;

		public DLL.DelegateIIIID DebenuPDFLibrarySetMeasureDictBoundsItem;

		public DLL.DelegateIIII DebenuPDFLibrarySetMeasureDictCoordinateSystem;

		public DLL.DelegateIIII DebenuPDFLibrarySetMeasureDictGPTSCount;

		public DLL.DelegateIIIID DebenuPDFLibrarySetMeasureDictGPTSItem;

		public DLL.DelegateIIII DebenuPDFLibrarySetMeasureDictLPTSCount;

		public DLL.DelegateIIIID DebenuPDFLibrarySetMeasureDictLPTSItem;

		public DLL.DelegateIIIIII DebenuPDFLibrarySetMeasureDictPDU;

		public DLL.DelegateIII DebenuPDFLibrarySetMeasurementUnits;

		public DLL.DelegateIII DebenuPDFLibrarySetMetafileMode;

		public DLL.DelegateIII DebenuPDFLibrarySetNeedAppearances;

		public DLL.DelegateIIIBI DebenuPDFLibrarySetObjectAsStreamFromString;

		public DLL.DelegateIIIB DebenuPDFLibrarySetObjectFromString;

		public DLL.DelegateIIII DebenuPDFLibrarySetOpenActionDestination;

		public DLL.DelegateIIIIIDDDD DebenuPDFLibrarySetOpenActionDestinationFull;

		public DLL.DelegateIIW DebenuPDFLibrarySetOpenActionJavaScript;

		public DLL.DelegateIIW DebenuPDFLibrarySetOpenActionMenu;

		public DLL.DelegateIIIII DebenuPDFLibrarySetOptionalContentConfigLocked;

		public DLL.DelegateIIIII DebenuPDFLibrarySetOptionalContentConfigState;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOptionalContentGroupName;

		public DLL.DelegateIIII DebenuPDFLibrarySetOptionalContentGroupPrintable;

		public DLL.DelegateIIII DebenuPDFLibrarySetOptionalContentGroupVisible;

		public DLL.DelegateIII DebenuPDFLibrarySetOrigin;

		public DLL.DelegateIIIDDD DebenuPDFLibrarySetOutlineColor;

		public DLL.DelegateIIIID DebenuPDFLibrarySetOutlineDestination;

		public DLL.DelegateIIIIIIDDDD DebenuPDFLibrarySetOutlineDestinationFull;

		public DLL.DelegateIIIIDI DebenuPDFLibrarySetOutlineDestinationZoom;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOutlineJavaScript;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOutlineNamedDestination;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOutlineOpenFile;

		public DLL.DelegateIIIWIIIDDDDI DebenuPDFLibrarySetOutlineRemoteDestination;

		public DLL.DelegateIIIII DebenuPDFLibrarySetOutlineStyle;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOutlineTitle;

		public DLL.DelegateIIIW DebenuPDFLibrarySetOutlineWebLink;

		public DLL.DelegateIIIII DebenuPDFLibrarySetOverprint;

		public DLL.DelegateIII DebenuPDFLibrarySetPDFAMode;

		public DLL.DelegateIIW DebenuPDFLibrarySetPDFiumFileName;

		public DLL.DelegateIII DebenuPDFLibrarySetPDFiumRenderFlags;

		public DLL.DelegateIIIII DebenuPDFLibrarySetPNGTransparencyColor;

		public DLL.DelegateIIW DebenuPDFLibrarySetPageActionMenu;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetPageBox;

		public DLL.DelegateIIB DebenuPDFLibrarySetPageContentFromString;

		public DLL.DelegateIIWI DebenuPDFLibrarySetPageDefaultColorSpace;

		public DLL.DelegateIIDD DebenuPDFLibrarySetPageDimensions;

		public DLL.DelegateIII DebenuPDFLibrarySetPageLayout;

		public DLL.DelegateIIW DebenuPDFLibrarySetPageMetadata;

		public DLL.DelegateIII DebenuPDFLibrarySetPageMode;

		public DLL.DelegateIIW DebenuPDFLibrarySetPageSize;

		public DLL.DelegateII DebenuPDFLibrarySetPageThumbnail;

		public DLL.DelegateIIIII DebenuPDFLibrarySetPageTransparencyGroup;

		public DLL.DelegateIID DebenuPDFLibrarySetPageUserUnit;

		public DLL.DelegateIII DebenuPDFLibrarySetPrecision;

		public DLL.DelegateIIB DebenuPDFLibrarySetPrinterDevModeFromString;

		/// <summary>
		/// SetRenderArea has the same type as DASetRenderArea and SetTextExtractionArea, and also
		/// as SetCropBox, DrawLine and DrawImage.
		/// </summary>
		public DLL.DelegateIIDDDD DebenuPDFLibrarySetRenderArea;

		public DLL.DelegateIII DebenuPDFLibrarySetRenderCropType;

		public DLL.DelegateIII DebenuPDFLibrarySetRenderDCErasePage;

		public DLL.DelegateIIII DebenuPDFLibrarySetRenderDCOffset;

		public DLL.DelegateIIII DebenuPDFLibrarySetRenderOptions;

		public DLL.DelegateIID DebenuPDFLibrarySetRenderScale;

		/// <summary>
		/// SetScale and SetRenderScale share a type, and so do GetScale and GetRenderScale. Each
		/// getter and its setter are still separate fields with nothing linking them.
		/// </summary>
		public DLL.DelegateIID DebenuPDFLibrarySetScale;

		public DLL.DelegateIII DebenuPDFLibrarySetSigFlags;

		public DLL.DelegateIIIWB DebenuPDFLibrarySetSignProcessAppearanceFromString;

		public DLL.DelegateIIIWI DebenuPDFLibrarySetSignProcessCertFromStore;

		public DLL.DelegateIIIWWI DebenuPDFLibrarySetSignProcessCustomDict;

		public DLL.DelegateIIIW DebenuPDFLibrarySetSignProcessCustomSubFilter;

		public DLL.DelegateIIIW DebenuPDFLibrarySetSignProcessField;

		public DLL.DelegateIIIDDDD DebenuPDFLibrarySetSignProcessFieldBounds;

		public DLL.DelegateIIIWI DebenuPDFLibrarySetSignProcessFieldImageFromFile;

		public DLL.DelegateIIIBI DebenuPDFLibrarySetSignProcessFieldImageFromString;

		public DLL.DelegateIIII DebenuPDFLibrarySetSignProcessFieldLocked;

		public DLL.DelegateIIIW DebenuPDFLibrarySetSignProcessFieldMetadata;

		public DLL.DelegateIIII DebenuPDFLibrarySetSignProcessFieldPage;

		public DLL.DelegateIIIW DebenuPDFLibrarySetSignProcessImageLayer;

		public DLL.DelegateIIIWWW DebenuPDFLibrarySetSignProcessInfo;

		public DLL.DelegateIIII DebenuPDFLibrarySetSignProcessKeyset;

		public DLL.DelegateIIIW DebenuPDFLibrarySetSignProcessOpenSSLFileName;

		public DLL.DelegateIIIII DebenuPDFLibrarySetSignProcessOptions;

		/// <summary>
		/// SetSignProcessPFXFromFile and SetSignProcessPFXFromString have different types, so the
		/// file and string forms cannot be assigned from one another.
		/// </summary>
		public DLL.DelegateIIIWW DebenuPDFLibrarySetSignProcessPFXFromFile;

		public DLL.DelegateIIIBW DebenuPDFLibrarySetSignProcessPFXFromString;

		public DLL.DelegateIIII DebenuPDFLibrarySetSignProcessPassthrough;

		public DLL.DelegateIIII DebenuPDFLibrarySetSignProcessSubFilter;

		public DLL.DelegateIIIWI DebenuPDFLibrarySetSignProcessTimestampURL;

		public DLL.DelegateIIW DebenuPDFLibrarySetTabOrderMode;

		public DLL.DelegateIIIIDDD DebenuPDFLibrarySetTableBorderColor;

		public DLL.DelegateIIIIDDDD DebenuPDFLibrarySetTableBorderColorCMYK;

		public DLL.DelegateIIIID DebenuPDFLibrarySetTableBorderWidth;

		public DLL.DelegateIIIIIIII DebenuPDFLibrarySetTableCellAlignment;

		/// <summary>
		/// SetTableCellBackgroundColor shares its type with SetTableCellTextColor, and their CMYK
		/// variants share one type as well. SetTableCellBorderColor has its own type, distinct from
		/// both.
		/// </summary>
		public DLL.DelegateIIIIIIIDDD DebenuPDFLibrarySetTableCellBackgroundColor;

		public DLL.DelegateIIIIIIIDDDD DebenuPDFLibrarySetTableCellBackgroundColorCMYK;

		public DLL.DelegateIIIIIIIIDDD DebenuPDFLibrarySetTableCellBorderColor;

		public DLL.DelegateIIIIIIIIDDDD DebenuPDFLibrarySetTableCellBorderColorCMYK;

		/// <summary>
		/// SetTableCellBorderWidth shares its type with SetTableCellPadding.
		/// </summary>
		public DLL.DelegateIIIIIIIID DebenuPDFLibrarySetTableCellBorderWidth;

		public DLL.DelegateIIIIIW DebenuPDFLibrarySetTableCellContent;

		public DLL.DelegateIIIIIIIID DebenuPDFLibrarySetTableCellPadding;

		public DLL.DelegateIIIIIIIDDD DebenuPDFLibrarySetTableCellTextColor;

		public DLL.DelegateIIIIIIIDDDD DebenuPDFLibrarySetTableCellTextColorCMYK;

		public DLL.DelegateIIIIIIID DebenuPDFLibrarySetTableCellTextSize;

		/// <summary>
		/// SetTableColumnWidth and SetTableRowHeight share a type, so the column and row setters
		/// can be swapped in an assignment without a compile error.
		/// </summary>
		public DLL.DelegateIIIIID DebenuPDFLibrarySetTableColumnWidth;

		public DLL.DelegateIIIIID DebenuPDFLibrarySetTableRowHeight;

		/// <summary>
		/// SetTableThinBorders shares its type with SetTableBorderColor, and its CMYK form with
		/// SetTableBorderColorCMYK.
		/// </summary>
		public DLL.DelegateIIIIDDD DebenuPDFLibrarySetTableThinBorders;

		public DLL.DelegateIIIIDDDD DebenuPDFLibrarySetTableThinBordersCMYK;

		public DLL.DelegateIIW DebenuPDFLibrarySetTempFile;

		public DLL.DelegateIIW DebenuPDFLibrarySetTempPath;

		public DLL.DelegateIII DebenuPDFLibrarySetTextAlign;

		public DLL.DelegateIID DebenuPDFLibrarySetTextCharSpacing;

		public DLL.DelegateIIDDD DebenuPDFLibrarySetTextColor;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetTextColorCMYK;

		public DLL.DelegateIIWD DebenuPDFLibrarySetTextColorSep;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetTextExtractionArea;

		public DLL.DelegateIIII DebenuPDFLibrarySetTextExtractionOptions;

		public DLL.DelegateIIIDD DebenuPDFLibrarySetTextExtractionScaling;

		public DLL.DelegateIID DebenuPDFLibrarySetTextExtractionWordGap;

		public DLL.DelegateIII DebenuPDFLibrarySetTextHighlight;

		public DLL.DelegateIIDDD DebenuPDFLibrarySetTextHighlightColor;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetTextHighlightColorCMYK;

		public DLL.DelegateIIWD DebenuPDFLibrarySetTextHighlightColorSep;

		public DLL.DelegateIII DebenuPDFLibrarySetTextMode;

		public DLL.DelegateIID DebenuPDFLibrarySetTextRise;

		public DLL.DelegateIID DebenuPDFLibrarySetTextScaling;

		public DLL.DelegateIIW DebenuPDFLibrarySetTextShader;

		public DLL.DelegateIID DebenuPDFLibrarySetTextSize;

		public DLL.DelegateIID DebenuPDFLibrarySetTextSpacing;

		public DLL.DelegateIII DebenuPDFLibrarySetTextUnderline;

		public DLL.DelegateIIDDD DebenuPDFLibrarySetTextUnderlineColor;

		public DLL.DelegateIIDDDD DebenuPDFLibrarySetTextUnderlineColorCMYK;

		public DLL.DelegateIIWD DebenuPDFLibrarySetTextUnderlineColorSep;

		public DLL.DelegateIIWD DebenuPDFLibrarySetTextUnderlineCustomDash;

		public DLL.DelegateIIDD DebenuPDFLibrarySetTextUnderlineDash;

		public DLL.DelegateIID DebenuPDFLibrarySetTextUnderlineDistance;

		public DLL.DelegateIID DebenuPDFLibrarySetTextUnderlineWidth;

		public DLL.DelegateIID DebenuPDFLibrarySetTextWordSpacing;

		public DLL.DelegateIII DebenuPDFLibrarySetTransparency;

		public DLL.DelegateIII DebenuPDFLibrarySetUpdateMode;

		public DLL.DelegateIIII DebenuPDFLibrarySetViewerPreferences;

		public DLL.DelegateIIWI DebenuPDFLibrarySetXFAFormFieldAccess;

		public DLL.DelegateIIWDDD DebenuPDFLibrarySetXFAFormFieldBorderColor;

		public DLL.DelegateIIWI DebenuPDFLibrarySetXFAFormFieldBorderPresence;

		public DLL.DelegateIIWD DebenuPDFLibrarySetXFAFormFieldBorderWidth;

		public DLL.DelegateIIWW DebenuPDFLibrarySetXFAFormFieldValue;

		public DLL.DelegateIIBI DebenuPDFLibrarySetXFAFromString;

		public DLL.DelegateIIWII DebenuPDFLibrarySetupCustomPrinter;

		/// <summary>
		/// SignFile has its own type. The SignProcess setters above are separate fields, and this
		/// class sets no order between them and this one.
		/// </summary>
		public DLL.DelegateIIWWWWWWWWW DebenuPDFLibrarySignFile;

		public DLL.DelegateIII DebenuPDFLibrarySplitPageText;

		/// <summary>
		/// StartPath shares its type with AddLineToPath, MovePath, SetPageDimensions, SetLineDash
		/// and SetTextUnderlineDash.
		/// </summary>
		public DLL.DelegateIIDD DebenuPDFLibraryStartPath;

		public DLL.DelegateIIWWII DebenuPDFLibraryStoreCustomDataFromFile;

		public DLL.DelegateIIWBII DebenuPDFLibraryStoreCustomDataFromString;

		public DLL.DelegateII DebenuPDFLibraryStringResultLength;

		public DLL.DelegateII DebenuPDFLibraryTestTempPath;

		public DLL.DelegateIIWWWII DebenuPDFLibraryTransformFile;

		/// <summary>
		/// UnlockKey and Unlocked have different types, and the class does not call either one
		/// before any other field.
		/// </summary>
		public DLL.DelegateIIW DebenuPDFLibraryUnlockKey;

		public DLL.DelegateII DebenuPDFLibraryUnlocked;

		public DLL.DelegateIII DebenuPDFLibraryUpdateAndFlattenFormField;

		public DLL.DelegateIII DebenuPDFLibraryUpdateAppearanceStream;

		public DLL.DelegateIIW DebenuPDFLibraryUpdateTrueTypeSubsettedFont;

		public DLL.DelegateIII DebenuPDFLibraryUseKerning;

		/// <summary>
		/// UseUnsafeContentStreams shares its type with UseKerning and many other two-argument
		/// setters. Like every field above, it is null until assigned and is never called by this
		/// class itself.
		/// </summary>
		public DLL.DelegateIII DebenuPDFLibraryUseUnsafeContentStreams;
	}
}
