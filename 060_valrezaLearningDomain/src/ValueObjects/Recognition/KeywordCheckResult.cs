/*
 * Builds the localized dialog text for the result of a keyword check. The constructor starts with
 * no action, an unspecified matching case and an empty list of matched learning fields, and it
 * resolves the translation service from the shared IoC kernel. Callers set MatchingCase,
 * MatchedLearningFields and LearningFieldToTrain, then call GetMessageForUI. That method picks the
 * message by MatchingCase and fills in the display name and keywords. MatchingCase must be set
 * before that call, because the unspecified case throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Liefert das Ergebnis der Prüfung, ob einem Schlüsselwort-Feld eine Lernfeld-Regel zugrunde liegt.
    /// </summary>
    public class KeywordCheckResult
    {
        /// <summary>
        /// Selects the message branch in GetMessageForUI and starts as NotSpecified, so a result
        /// whose case was never set cannot produce text.
        /// </summary>
        private KeywordMatchingCase matchingCase;
        /// <summary>
        /// The constructor creates this list empty. The keywords in it feed the
        /// KeywordExistsWithDifferentValue and SimilarKeywordFound messages.
        /// </summary>
        private List<LearningField> matchedLearningFields;
        private int matchedReferenceDataId;
        private LearningField learningFieldToTrain;
        private KeywordCheckAction resultAction;
        /// <summary>
        /// Resolved once per instance in the constructor and used for every text piece in
        /// GetMessageForUI.
        /// </summary>
        private readonly ITranslationService translationService;

        public KeywordCheckAction ResultAction
        {
            get { return resultAction; }
            set { resultAction = value; }
        }
        public KeywordMatchingCase MatchingCase
        {
            get { return matchingCase; }
            set { matchingCase = value; }
        }
        public List<LearningField> MatchedLearningFields
        {
            get { return matchedLearningFields; }
            set { matchedLearningFields = value; }
        }
        public LearningField LearningFieldToTrain
        {
            get { return learningFieldToTrain; }
            set { learningFieldToTrain = value; }
        }

        public int FieldId = 0;

        /// <summary>
        /// Initialisiert das Prüfergebnis für das angegebene Feld.
        /// </summary>
        /// <param name="displayName">Name der Lernfeld-Rubrik</param>
        public KeywordCheckResult(string displayName)
        {
            _displayName = displayName;
            matchedLearningFields = new List<LearningField>();
            resultAction = KeywordCheckAction.None;
            matchingCase = KeywordMatchingCase.NotSpecified;
            // The kernel must be able to supply an ITranslationService whenever a result is
            // created, not only when a message is requested.
            translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
        }

        private string _displayName;

        /// <summary>
        /// Liefert den Text für display im WPF-Dialog
        /// </summary>
        public string GetMessageForUI(Field field)
        {
            // Only the null check is applied to field. The text itself comes from this instance's
            // state.
            if (field == null) throw new ArgumentNullException(nameof(field));
            string result;

            // Falls back to an empty string when there is no field to train or its keyword is
            // null. Only the NotMatchingLearningField message uses it.
            string keywordToDisplay = learningFieldToTrain?.Keyword ?? string.Empty;
            
            switch (matchingCase)
            {
                case KeywordMatchingCase.NotSpecified:
                    // Includes the display name so the failing field can be identified from the
                    // exception text.
                    throw new Exception("KeywordMatchingCase nicht gesetzt für Feld '" + _displayName + "'");
                case KeywordMatchingCase.MatchingLearningField:
                    // A matching learning field needs no dialog text, so callers get null here
                    // rather than a string.
                    result = null;
                    break;
                case KeywordMatchingCase.KeywordExistsWithDifferentValue:
                    string translated1 = translationService.Translate(TranslationKeys.KeywordMatchingCase_DifferentKeyword);
                    string translated2 = translationService.Translate(TranslationKeys.Schluesselwort_der_bestehenden_Regel);
                    string translated3 = translationService.Translate(TranslationKeys.Schluesselwort_trainieren_frage);

                    // First() throws if the list is empty, so this case requires at least one
                    // matched learning field. A null keyword becomes an empty line.
                    string firstKeywordFromAlreadyExistingRules = matchedLearningFields.First().Keyword ?? string.Empty;

                    // The translated template takes the display name as argument 0 and a line
                    // break as argument 1. The existing keyword follows on its own line before the
                    // training question.
                    result = string.Format(translated1, _displayName, Environment.NewLine)
                        + Environment.NewLine
                        + translated2 + Environment.NewLine
                        + firstKeywordFromAlreadyExistingRules + Environment.NewLine 
                        + translated3;
                    break;
                case KeywordMatchingCase.NotMatchingLearningField:
                    string translated = translationService.Translate(TranslationKeys.KeywordMatchingCase_KeywordCanNotBeSelected);
                    result = string.Format(translated, _displayName, keywordToDisplay);
                    break;
                case KeywordMatchingCase.SimilarKeywordFound:
                    string keyword1 = translationService.Translate(TranslationKeys.KeywordMatchingCase_DifferentKeywords);
                    string spaltenname = string.Format(keyword1, _displayName, Environment.NewLine);
                    string keyword2 = translationService.Translate(TranslationKeys.Keywords_similar) + Environment.NewLine + translationService.Translate(TranslationKeys.Folgende_Schluesselwoerter_trainiert) + ":";

                    string resultBase = spaltenname + keyword2 + Environment.NewLine;
                    
                    result = resultBase;
                    // The braceless if governs the whole foreach, and the else pairs with that if.
                    // For matched keywords "A" and "B", the lines "- 'A'" and "- 'B'" are
                    // appended. For an empty list, one quoted line saying no similar keywords were
                    // found is appended instead.
                    if (matchedLearningFields.Any())
                    foreach (LearningField addToResult in matchedLearningFields)
                    {
                        result += "- '" + addToResult.Keyword + "'" + Environment.NewLine;
                    }
                    else
                    {
                        var noKeywordsFound = @"'" + translationService.Translate(TranslationKeys.Keine_aehnlichen_Schluesselwoerter) + @"'";
                        result += noKeywordsFound + Environment.NewLine;
                    }

                    string keywordChoices = translationService.Translate(TranslationKeys.Keywords_Possibilities) + ": ";
                    string choiceTrainRule = translationService.Translate(TranslationKeys.Possibility_Regel_trainieren);
                    // A blank line, the possibilities heading and a single "- " option line for
                    // training the rule end the message.
                    result += Environment.NewLine + keywordChoices + Environment.NewLine + "- " + choiceTrainRule;
                    break;
                case KeywordMatchingCase.KeywordExistsWithDifferentCoordinates:
                    string kw1 = translationService.Translate(TranslationKeys.KeywordMatchingCase_DifferentKeyword);
                    // Reuses the same template as the different-value case, so it also expects
                    // display name and line break as arguments 0 and 1.
                    string spaltenname2 = string.Format(kw1, _displayName, Environment.NewLine);
                    string kw2 = translationService.Translate(TranslationKeys.KeywordMatchingCase_ValueShifted);
                    // This template receives only a line break as argument 0.
                    string wertverschoben = string.Format(kw2, Environment.NewLine);
                    string kw3 = translationService.Translate(TranslationKeys.KeywordRule_Warning);
                    
                    result = spaltenname2 + wertverschoben + Environment.NewLine + kw3;

                    break;
                case KeywordMatchingCase.KeywordLearnedForOtherField:
                    string kw231 = translationService.Translate(TranslationKeys.KeywordMatchingCase_DifferentKeywordSameDoctypeOtherRegion);
                    string kw232 = translationService.Translate(TranslationKeys.Regel_trainieren_frage);


                    // Neither this case nor KeywordExistsOtherDoctype formats in the display name.
                    // These texts are used as translated.
                    result = kw231 + Environment.NewLine + kw232;

                    break;
                case KeywordMatchingCase.KeywordExistsOtherDoctype:
                    string kwother1 = translationService.Translate(TranslationKeys.KeywordMatchingCase_SameKeywordOnOtherDoctype);
                    result = kwother1;
                    break;
                case KeywordMatchingCase.KeywordExistsOtherDoctypeOrSimilarKeyword:
                    string kwother21 = translationService.Translate(TranslationKeys.KeywordMatchingCase_SimlilarKeywordOnOtherDoctype);
                    string kwother22 = translationService.Translate(TranslationKeys.Regel_trainieren_frage);


                    result = kwother21 + Environment.NewLine + kwother22;
                    break;
                // Any other enum value yields the translated unknown-error text instead of
                // throwing, unlike NotSpecified.
                default:
                    string kw4 = translationService.Translate(TranslationKeys.Unbekannter_Fehler);
                    result = kw4;
                    break;
            }

            return result;
        }
    }
}
