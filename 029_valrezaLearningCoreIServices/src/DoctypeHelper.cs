using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// This class provices helper-functions to check documents doctype
    /// </summary>
    public class DoctypeHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeHelper));

        /// <summary>
        /// Check if recognitionDocument is of specified doctype.
        /// <para>
        /// This function checks the assigned doctype as well as the possible doctypes.
        /// So this function also validates if the possibleDoctypes contains at least
        /// one of the specified doctypes.
        /// </para>
        /// <para>
        /// Note:   This method compares the doctype internal name as well as the doctype name.
        ///         The comparison is case in sensitive.
        /// </para>
        /// </summary>
        /// <param name="recognitionDocument">document to be checked</param>
        /// <param name="doctypes">doctype to be checked against</param>
        /// <returns>true if ti matches at least one of the doctypes</returns>
        public static bool IsOfDoctype(RecognitionDocument recognitionDocument
            , params string[] doctypes
        )
        {
            // Null and empty arrays are both rejected, so callers always get a definite match or
            // an exception, never a silent false.
            if (doctypes == null || doctypes.Length < 1) throw new ArgumentNullException("doctypes");

            // A positive id means a doctype is assigned; zero or negative means none, and only
            // then are the candidates consulted.
            int docId = recognitionDocument.GetDoctypeId();
            if (docId > 0)
            {
                IDoctypeService doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                if (IsExpectedDoctype(doctypes, doctypeService, docId))
                    return true;
            }
            else
            {
                // Candidates are used only when no doctype is assigned, so an assigned but
                // non-matching doctype returns false even if a candidate would match.
                IList<int> possibleDocs = recognitionDocument.GetPossibleDoctypeIds();
                if (possibleDocs.Any())
                {
                    IDoctypeService doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                    // The first candidate that matches wins; the order of the list does not
                    // otherwise matter.
                    foreach (int possibleDocId in possibleDocs)
                    {
                        if (IsExpectedDoctype(doctypes, doctypeService, possibleDocId))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check if recognitionDocument is of specified doctype.
        /// <para>
        /// This function checks the assigned doctype as well as the possible doctypes.
        /// So this function also validates if the possibleDoctypes contains at least
        /// one of the specified doctypes.
        /// </para>
        /// <para>
        /// Note:   This method compares the doctype internal name as well as the doctype name.
        ///         The comparison is case in sensitive.
        /// </para>
        /// <para>
        /// NOTE: this is the workflow version! For other compare use extension-methods found in 
        /// SearchAndSave: valreza.Learning.Core.IServices.WorkflowDocumentDoctypeExtension
        /// </para>
        /// </summary>
        /// <param name="documentContainer">document to be checked</param>
        /// <param name="doctypes">doctype to be checked against</param>
        /// <returns>true if ti matches at least one of the doctypes</returns>
        public static bool IsOfDoctype(DocumentContainer documentContainer
            , params string[] doctypes
        )
        {
            if (doctypes == null || doctypes.Length < 1) throw new ArgumentNullException("doctypes");

            // Unlike the recognition overload, a non-matching assigned doctype does not end the
            // check: candidates and result fields are tried next.
            int docId = documentContainer.GetDoctypeId();
            if (docId > 0)
            {
                IDoctypeService doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                if (IsExpectedDoctype(doctypes, doctypeService, docId))
                    return true;
            }
            else
            {
                _log.WarnFormatOrConsole("DoctypeId not set for " + documentContainer.Barcode);
            }

            // Candidates are checked whether or not a doctype id is set.
            IList<int> possibleDocs = documentContainer.GetPossibleDoctypeIds();
            if (possibleDocs.Any())
            {
                IDoctypeService doctypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                foreach (int possibleDocId in possibleDocs)
                {
                    if (IsExpectedDoctype(doctypes, doctypeService, possibleDocId))
                        return true;
                }
            }
            else
            {
                _log.WarnFormatOrConsole("No PossibleDoctypeId for " + documentContainer.Barcode);
            }

            // Invariant culture with ignore-case gives the same case-insensitive match as the
            // id-based checks, independent of the machine's culture.
            StringComparison sc = StringComparison.InvariantCultureIgnoreCase;

            // A missing "Doctype" result yields null, which string.Equals matches only against a
            // null entry in doctypes.
            string docTypeByInternalname = documentContainer.GetResult("Doctype")?.Text;
            
            if (doctypes.Any(x => string.Equals(x, docTypeByInternalname, sc)))
                return true;

            // Second fallback: the text of the "Dokumenttyp" result field, compared the same way.
            string docTypeByFieldName = documentContainer.GetResult("Dokumenttyp")?.Text;

            if (doctypes.Any(x => string.Equals(x, docTypeByFieldName, sc)))
                return true;
            
            return false;
        }
        
        /// <summary>
        /// Check if doctypeId is of specified doctype.
        /// <para>
        /// This function doesn't take the possible doctypes into account. Only the current doctype
        /// is checked for validity
        /// </para>
        /// <para>
        /// Note:   This method compares the doctype internal name as well as the doctype name.
        ///         The comparison is case in sensitive.
        /// </para>
        /// </summary>
        /// <param name="expectedDoctype">expected doctype</param>
        /// <param name="doctypeId">current doctypeId</param>
        /// <returns>true if ti matches the expected doctype</returns>
        public static bool IsExpectedDoctype(string[] expectedDoctype, IDoctypeService doctypeService, int doctypeId)
        {
            // Ids of zero or below never name a doctype, so the service is not queried.
            if (doctypeId <= 0) return false;

            Doctype docType = doctypeService.GetDoctype(doctypeId);
            if (docType != null)
            {
                StringComparison sc = StringComparison.InvariantCultureIgnoreCase;
                // Either the display name or the internal name may match, so callers can pass
                // whichever they know.
                if (expectedDoctype.Any(x => string.Equals(x, docType.Name, sc)) ||
                    expectedDoctype.Any(x => string.Equals(x, docType.InternalName, sc))
                )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary> Adds "Fields" to existing doctype, which will then be assigned automatically if the specified field was
        /// extracted 1:1
        /// <para>NOTE: This function is called in the doctype-trigger in SearchAndSave</para>
        /// </summary>
        /// <param name="internalNameOfDoctype">the name of the doctype to which the field(s) should be assigned</param>
        /// <param name="fields">you might want to create new ones with the helper-function <see cref="DocUtils.CreateNewField"/> or use existing ones from <see cref="DoctypesLut"/>.</param>
        public static void AddFieldToDoctype(IDoctypeService doctypeService, string internalNameOfDoctype, params
            Field[] fields
        )
        {
            List<Doctype> docTypes = doctypeService.GetDoctypes();

            try
            {
                // Lookup here is exact and case-sensitive, unlike the IsOfDoctype checks; the
                // doctype name is accepted as well as the internal name.
                Doctype docType = docTypes.FirstOrDefault(x => x.InternalName == internalNameOfDoctype || x.Name == internalNameOfDoctype);
                if (docType != null)
                {
                    bool saveRequired = false;

                    foreach (Field field in fields)
                    {
                        // Fields are de-duplicated by internal name, so calling again with the
                        // same fields neither adds nor saves anything.
                        if (docType.ActiveFields.All(x => x.InternalName != field.InternalName))
                        {
                            docType.ActiveFields.Add(field);
                            saveRequired = true;
                        }
                    }

                    // Nothing is written back unless at least one field was new.
                    if (saveRequired)
                    {
                        //Write back changes
                        foreach (Field field in docType.ActiveFields)
                        {
                            // Every active field is written back, not only the new ones, so
                            // existing assignments are sent again with the same arguments.
                            doctypeService.AddFieldToDoctype(field.Id, docType.Id, 0);
                        }
                    }

                }
                else
                {
                    //Doctype not available -> this might indicate that the wrong doctypes table is used:
                    string message = string.Format("Doctype: {0} not found!", internalNameOfDoctype);
                    // An unknown doctype only breaks into an attached debugger, once; without a
                    // debugger the call simply does nothing.
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                }
            }
            catch (Exception e)
            {
                // Failures during lookup or saving are logged and swallowed, so callers cannot
                // tell whether the fields were stored.
                _log.Error(e);
            }
        }
    }
}
