/*
 * Models filter entries as ordered lists of coloured text segments and builds them from a learning
 * file's status. FilterItemBase holds the segments and an Active flag, joins the segment texts
 * into FullText and compares two entries segment by segment. FilterTextItem is one segment, with
 * text, a colour and an optional linked object. The three derived entries compare themselves to a
 * LearningFile by building the entry that file would produce through FilterExtensions and
 * comparing the two. FilterExtensions turns fingerprint, document-type, status and supplier data
 * into entries. They are coloured with the completion layout's OK and NOK colours or with green
 * and black, and their labels come from the translation service where a key exists.
 */
using System;
using System.Drawing;
using System.Linq;

using valreza.AF.Common;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.LearningTool.UI.FingerprintControls
{
    public class StatisticFilterItem : FilterItemBase, IEquatable<LearningFile>
    {
        public new bool Equals(LearningFile other)
        {
            // Builds the entry the file would produce and compares segment by segment.
            StatisticFilterItem compareObject = other.GetFileStatusFromStatistic(null);
            // Resolves to the FilterItemBase overload because this is not a LearningFile, so the
            // file's three status segments must match this entry's segments in order, text, colour
            // and linked object.
            return compareObject.Equals(this);

        }
    }

    public class FingerprintFilterItem : FilterItemBase, IEquatable<LearningFile>
    {
        public new bool Equals(LearningFile other)
        {
            string fingerprintName = (string) this.Texts[0].LinkedObject;
            // The file-side entry has a single black segment holding the variant fingerprint name,
            // or "VXX" when the name is empty. An entry that also carries a doctype segment has
            // two segments and so never matches it.
            FingerprintFilterItem compareObject = other.GetFingerprintFilterItemForFingerprintForm(null);
            return compareObject.Equals(this);
        }
    }

    public class DmsFingerprintFilterItem : FilterItemBase, IEquatable<LearningFile>
    {
        public new bool Equals(LearningFile other)
        {
            string fingerprintName = (string) this.Texts[0].LinkedObject;
            // The file-side entry is built from the file's completed and fingerprint-form DMS
            // fingerprints, so both the name and its OK or NOK colour must match.
            DmsFingerprintFilterItem compareObject = other.GetDMsFingerprintFilterItemForFingerprintForm(null);
            return compareObject.Equals(this);
        }
    }

    public class FilterItemBase : IFilterItem, IEquatable<FilterItemBase>
    {
        /// <summary>
        /// New entries start active, so they pass a filter until a caller or the filter popup
        /// clears the flag.
        /// </summary>
        private bool active = true;

        private System.Collections.Generic.List<FilterTextItem> texts = new System.Collections.Generic.List<FilterTextItem>();

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        /// <summary>
        /// Joins the segment texts with single spaces, adding a space only once some text has been
        /// collected. ["V01", "AB"] gives "V01 AB", ["", "AB"] gives "AB", and ["AB", ""] gives "AB
        /// " with a trailing space. The popup sorts by this text and the list box draws it when
        /// disabled.
        /// </summary>
        public string FullText
        {
            get {
                string ret = "";
                foreach (var item in texts)
                {
                    if (!string.IsNullOrEmpty(ret))
                        ret += " ";
                    ret += item.Text;
                }

                return ret;
            }
        }
        public System.Collections.Generic.List<FilterTextItem> Texts
        {
            get { return this.texts; }
            set { this.texts = value; }
        }

        /// <summary>
        /// Two entries are equal when both segment lists are null, or when both lists have the same
        /// count and each pair at the same index is equal. Active is ignored, so an inactive entry
        /// equals an active one with the same segments.
        /// </summary>
        public bool Equals(FilterItemBase other)
        {
            if (this.texts == null && other.texts == null)
            {
                return true;
            }

            if (this.texts == null)
                return false;
            if (other.texts == null)
                return false;


            if (this.texts.Count != other.texts.Count)
                return false;

            for (int i = 0; i < other.texts.Count; i++)
            {
                if (!this.texts[i].Equals(other.texts[i]))
                    return false;
            }
            return true;
        }
    }



    public class FilterTextItem : IEquatable<FilterTextItem>
    {
        private string text;
        private Color color;
        private object linkedObject;

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
        public object LinkedObject
        {
            get
            {
                return linkedObject;
            }
            set
            {
                linkedObject = value;
            }
        }


        /// <summary>
        /// Colour uses System.Drawing.Color equality, which also compares how a colour was created,
        /// so a named colour and the same ARGB value built with FromArgb differ.
        /// </summary>
        public bool Equals(FilterTextItem other)
        {
            if (this.color != other.color)
                return false;
            if (this.text != other.text)
                return false;
            if (this.linkedObject == null && other.linkedObject != null)
                return false;
            if (this.linkedObject != null && other.linkedObject == null)
                return false;
            if (this.linkedObject == null && other.linkedObject == null)
                return true;
            // Non-null linked objects are compared with their own Equals, so strings compare by
            // content and other types by whatever equality they define.
            if (!this.linkedObject.Equals(other.linkedObject))
                return false;

            return true;
        }

        public override string ToString()
        {
            // Produces text such as "Text: V01, Color: Color [Black], LinkedObject: V01".
            return $"{nameof(Text)}: {Text}, {nameof(Color)}: {Color}, {nameof(LinkedObject)}: {LinkedObject}";
        }
    }
}

namespace valreza.LearningTool.UI.FingerprintControls
{
    public static class FilterExtensions
    {
        public static DmsFingerprintFilterItem FillFingerprintFilterItem(DmsFingerprint dtFromCompletion, DmsFingerprint dtFromRecognition)
        {
            DmsFingerprintFilterItem filterItemForDoctypeForm = new DmsFingerprintFilterItem();

            var doctypeFromFingerprintForm = new FilterTextItem();

            doctypeFromFingerprintForm.Color = ColorsForCompletion.ThumbnailViewerNOK;

            if (dtFromRecognition != null)
            {
                doctypeFromFingerprintForm.Text = dtFromRecognition.DmsName;
                // Without a completed fingerprint the entry stays red.
                if (dtFromCompletion != null && dtFromRecognition.Id == dtFromCompletion.Id)
                {
                    // Ids are compared rather than references, so two separately loaded
                    // fingerprints with the same Id count as a match.
                    doctypeFromFingerprintForm.Color = ColorsForCompletion.ThumbnailViewerOK;
                }
            }
            else
            {
                // The translation service is resolved from the IoC kernel on each call, and
                // "Keiner" is passed with the key as its default text.
                var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                doctypeFromFingerprintForm.Text = ts.Translate(TranslationKeys.Keiner, "Keiner");
                doctypeFromFingerprintForm.Color = ColorsForCompletion.ThumbnailViewerNOK;
            }

            filterItemForDoctypeForm.Texts.Add(doctypeFromFingerprintForm);
            return filterItemForDoctypeForm;
        }

        public static FingerprintFilterItem FillFingerprintFilterItem(Doctype dtFromCompletion, Doctype dtFromRecognition, IFingerprint fp, string fpName)
        {
            FingerprintFilterItem filterItemForDoctypeForm = new FingerprintFilterItem();

            var doctypeFromFingerprintForm = new FilterTextItem();

            doctypeFromFingerprintForm.Color = Color.Black;

            // The name comes from fp when one is given, otherwise from fpName when it is
            // non-empty, otherwise the placeholder "VXX" with no linked object. Whenever it is
            // set, the linked object is the shown name string, which FingerprintFilterItem.Equals
            // casts to string.
            if (fp != null)
            {
                doctypeFromFingerprintForm.LinkedObject = fp.Name;
                doctypeFromFingerprintForm.Text = fp.Name;
            }
            else if(!string.IsNullOrEmpty(fpName))
            {
                doctypeFromFingerprintForm.LinkedObject = fpName;
                doctypeFromFingerprintForm.Text = fpName;
            }
            else
            {
                doctypeFromFingerprintForm.LinkedObject = null;
                doctypeFromFingerprintForm.Text = "VXX";

            }

            filterItemForDoctypeForm.Texts.Add(doctypeFromFingerprintForm);


            // The second segment exists only when a completed doctype is given, which changes the
            // segment count used by Equals.
            if (dtFromCompletion != null)
            {
                var dtFromCompletionFilterItemText = new FilterTextItem();

                dtFromCompletionFilterItemText.LinkedObject = dtFromCompletion;
                // Needs a doctype name of at least two characters, because Substring(0, 2) throws
                // ArgumentOutOfRangeException on a shorter name; only the first two characters are
                // shown.
                dtFromCompletionFilterItemText.Text = dtFromCompletion.Name.Substring(0,2);
                if (dtFromRecognition == null)
                {
                    dtFromCompletionFilterItemText.Color = Color.Black;
                }
                else if (dtFromRecognition == dtFromCompletion)
                {
                    dtFromCompletionFilterItemText.Color = Color.Green;
                }
                else
                {
                    dtFromCompletionFilterItemText.Color = ColorsForCompletion.ThumbnailViewerNOK;
                }

                filterItemForDoctypeForm.Texts.Add(dtFromCompletionFilterItemText);
            }

            return filterItemForDoctypeForm;
        }

        /// <summary>
        /// Builds three segments in a fixed order: document fields (DF), rule fields (RF) and dark
        /// processing (AE), and each part with no value shows "-". For a file with
        /// DocumentFieldStatus "OK", no rule-field status and CanProcessDark false, FullText is
        /// "DF=OK - AE=NOK" when the translations return their defaults.
        /// </summary>
        public static StatisticFilterItem GetFileStatusFromStatistic(this LearningFile learningFile, IMainManager manager)
        {
            // Checked explicitly because an extension method can be called on a null reference
            // without failing at the call site.
            if (learningFile == null)
                throw new ArgumentNullException("learningFile");

            StatisticFilterItem statisticFilterItem = new StatisticFilterItem();
            AddInformationStatistic(learningFile, statisticFilterItem);
            AddKnowledgeStatus(learningFile, statisticFilterItem);
            AddProcessDarkStatus(learningFile, statisticFilterItem);
            return statisticFilterItem;

        }

        private static void AddInformationStatistic(LearningFile learningFile, StatisticFilterItem statisticFilterItem)
        {
            var statusFilterItemText = new FilterTextItem();
            if (!learningFile.IsDocumentFieldStatusSet)
            {
                statusFilterItemText.Text = "-";
                statusFilterItemText.Color = ColorsForCompletion.Black;
            }
            else
            {
                var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string part1 = "DF=";
                // Status strings are matched exactly and case-sensitively. Any other value, such
                // as "ok", shows "DF=?" in black after the debug helper is called with that value.
                if (learningFile.DocumentFieldStatus == "NOK")
                {
                    statusFilterItemText.Text = part1 +  ts.Translate(TranslationKeys.NOK, "NOK");
                    statusFilterItemText.Color = ColorsForCompletion.ThumbnailViewerNOK;
                }
                else if (learningFile.DocumentFieldStatus == "OK")
                {
                    statusFilterItemText.Text = part1 + ts.Translate(TranslationKeys.OK, "OK");
                    statusFilterItemText.Color = ColorsForCompletion.ThumbnailViewerOK;
                }
                else
                {
                    valreza.CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Unbekannter Status für FileStatusFromStatistic: " + learningFile.DocumentFieldStatus);
                    statusFilterItemText.Text = part1 + "?";
                    statusFilterItemText.Color = ColorsForCompletion.Black;
                }
            }
            statisticFilterItem.Texts.Add(statusFilterItemText);
        }

        private static void AddKnowledgeStatus(LearningFile learningFile, StatisticFilterItem statisticFilterItem)
        {
            var statusFilterItemText = new FilterTextItem();
            if (!learningFile.IsRuleFieldStatusSet)
            {
                statusFilterItemText.Text = "-";
                statusFilterItemText.Color = ColorsForCompletion.Black;
            }
            else
            {
                var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string part1 = "RF=";
                // Same rule as the document-field segment, with the "RF=" prefix.
                if (learningFile.RuleFieldStatus == "NOK")
                {
                    statusFilterItemText.Text = part1 + ts.Translate(TranslationKeys.NOK, "NOK");
                    statusFilterItemText.Color = ColorsForCompletion.ThumbnailViewerNOK;
                }
                else if (learningFile.RuleFieldStatus == "OK")
                {
                    statusFilterItemText.Text = part1 + ts.Translate(TranslationKeys.OK, "OK");
                    statusFilterItemText.Color = ColorsForCompletion.ThumbnailViewerOK;
                }
                else
                {
                    valreza.CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Unbekannter Status für FileStatusFromStatistic: " + learningFile.RuleFieldStatus);
                    statusFilterItemText.Text = part1 + "?";
                    statusFilterItemText.Color = ColorsForCompletion.Black;
                }
            }
            statisticFilterItem.Texts.Add(statusFilterItemText);
        }

        private static void AddProcessDarkStatus(LearningFile learningFile, StatisticFilterItem statisticFilterItem)
        {
            var statusFilterItemText = new FilterTextItem();
            if (!learningFile.CanProcessDark.HasValue)
            {
                statusFilterItemText.Text = "-";
                statusFilterItemText.Color = ColorsForCompletion.Black;
            }
            else
            {
                var canProcessDark = learningFile.CanProcessDark.Value;
                // Unlike DF and RF, the OK or NOK text here is not passed through the translation
                // service.
                string value = canProcessDark ?
                       "OK" : "NOK";
                statusFilterItemText.Text = "AE=" + value;
                if (canProcessDark)
                {
                    statusFilterItemText.Color = valreza.CompletionV2.WinForm.Layout.ColorsForCompletion.ThumbnailViewerOK;
                }
                else
                {
                    statusFilterItemText.Color = valreza.CompletionV2.WinForm.Layout.ColorsForCompletion.ThumbnailViewerNOK;
                }
            }
            statisticFilterItem.Texts.Add(statusFilterItemText);
        }


        public static FingerprintFilterItem GetFingerprintFilterItemForFingerprintForm(this LearningFile file, IMainManager manager)
        {
            // Only the variant fingerprint name is used, so the entry has one black segment,
            // showing "VXX" when there is no name.
            string variantfp = file.VariantFingerprintNameFromFIngerprintForm;

            return FillFingerprintFilterItem(null, null, null, variantfp);
        }

        public static DmsFingerprintFilterItem GetDMsFingerprintFilterItemForFingerprintForm(this LearningFile file, IMainManager manager)
        {
            string variantfp = file.VariantFingerprintNameFromFIngerprintForm;


            DmsFingerprint dtFromCompletion = file.CompletedDmsFingerprint;

            DmsFingerprint dtFromFingerprintForm = file.DmsFingerprintFromFingerprintForm;

            // The fingerprint-form fingerprint supplies the text and the completed one decides the
            // colour; the entry is OK-coloured only when both exist with the same Id.
            return FillFingerprintFilterItem(dtFromCompletion, dtFromFingerprintForm);
        }

        public static SupplierFingerprintFilterItem GetSupplierFreeFormFilterItem(this LearningFile file, Supplier supplier)
        {
            var filterItem = new SupplierFingerprintFilterItem();

            var filterTextItem = new FilterTextItem();
            filterTextItem.LinkedObject = null;

            var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // Gives one segment: green with the translated "OK (Freiform)" text when the file's
            // free-form supplier flag is set, otherwise the NOK colour and text.
            if (file.SupplierFreeFormCorrect)
            {
                filterTextItem.Color = Color.Green;
                filterTextItem.Text = ts.Translate(TranslationKeys.OK_Freiform, "OK (Freiform)");
            }
            else
            {
                filterTextItem.Color = ColorsForCompletion.ThumbnailViewerNOK;
                filterTextItem.Text = ts.Translate(TranslationKeys.NOK_Freiform, "NOK (Freiform)");
            }

            filterItem.Texts.Add(filterTextItem);
            return filterItem;
        }

        public static SupplierFingerprintFilterItem GetSupplierFingerprintFilterItem(this LearningFile file, Supplier supplier)
        {
            var filterItem = new SupplierFingerprintFilterItem();

            var filterTextItem = new FilterTextItem();
            filterTextItem.LinkedObject = null;

            var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            // Compares the supplier read from the fingerprint with the CustomerSupplierNumber of
            // the file's own Supplier, so file.Supplier must not be null.
            if (file.SupplierFromFingerprint == file.Supplier.CustomerSupplierNumber)
            {
                filterTextItem.Color = Color.Green;
                filterTextItem.Text =  ts.Translate(TranslationKeys.OK, "OK");
            }
            else
            {
                filterTextItem.Color = ColorsForCompletion.ThumbnailViewerNOK;
                filterTextItem.Text = ts.Translate(TranslationKeys.NOK, "NOK");
            }

            filterItem.Texts.Add(filterTextItem);
            return filterItem;
        }

    }
}
