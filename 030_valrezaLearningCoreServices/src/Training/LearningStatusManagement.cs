/*
 * Decides how the training view reacts to a field's learning input and returns a
 * LearningStatusReaction built from the field data. The checks run in a fixed order, and the first
 * one that matches returns. A field with no fingerprint to train on gets a message. A learned
 * supplier or DMS fingerprint gives green. Otherwise, when training is requested on a value that
 * is neither trained on the document nor fixed, a failed or conflicting format match gives a
 * warning and switches training off. Every other case ends green.
 */
using System;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Training;

namespace valreza.Learning.Core.Services.Training
{
  public class LearningStatusManagement
  {
    public LearningStatusReaction GetReactionForLearningInput(FieldElementData fieldElementData)
    {
      if (fieldElementData == null)
        throw new ArgumentNullException("fieldElementData");

      var learningStatusReaction = new LearningStatusReaction(fieldElementData);

      //Bemerkung: Obwohl DoTraining = false ist 
      		//muss Suppliermatching und DMSMatching trotzdem weiter
      		//passieren - deswegen muessen die Fingerprintregeln
      		//vor DoTraining geprueft werden!

      ///Wenn zwar FingerprintID != 0 --> dann ist man im Änderungsmodus einer bestehenden Regel
      if (fieldElementData.FingerprintIdToTrainOn < 1)
      {
        // A FingerprintIdToTrainOn of zero or below returns here, before the fingerprint checks
        // and the format checks.
        learningStatusReaction.Reaction = StatusReaction.Message;
        learningStatusReaction.MessageId = LearningStatusMessageId.NoRuleExits;
        return learningStatusReaction;
      }

      ///Prüfen ob der Absender gelernt wurde
      if (fieldElementData.SupplierFingerprint != null && fieldElementData.SupplierFingerprint.Count > 0)
      {
        // A non-empty supplier fingerprint returns green at once, so the format checks below are
        // skipped even when DoTraining is set. A null list and an empty list both fall through.
        learningStatusReaction.Reaction = StatusReaction.Green;
        learningStatusReaction.MessageId = LearningStatusMessageId.None;
        return learningStatusReaction;
      }
      ///Prüfen ob der Empfänger (=DMS) gelernt wurde
      if (fieldElementData.DmsFingerprint != null && fieldElementData.DmsFingerprint.Count > 0)
      {
        learningStatusReaction.Reaction = StatusReaction.Green;
        learningStatusReaction.MessageId = LearningStatusMessageId.None;
        return learningStatusReaction;
      }

      // Format checks run only for a value that is neither trained on the document nor set as a
      // fixed value, and only when DoTraining is true. Otherwise control goes straight to the
      // green result at the end.
      if (!fieldElementData.TrainedOnDocument && !fieldElementData.SetFixedValue)
      {
        if (fieldElementData.DoTraining)
        {
          // und wenn: TrainFormat ausgewählt ist dann ist fieldElementData.FormatMatchResult ein StandardFormatMatchResult
          var smfmr = fieldElementData.FormatMatchResult as StandardFormatMatchResult;
          if (smfmr != null)
          {
            if (!fieldElementData.FormatMatched)
            {
              learningStatusReaction.Reaction = StatusReaction.Warning;
              // The warning switches training off only in the reaction's status information; the
              // fieldElementData flags are not changed here.
              learningStatusReaction.StatusInformation.DoTraining = false;
              learningStatusReaction.MessageId = LearningStatusMessageId.NoFormatMatching;
              return learningStatusReaction;
            }
            if (fieldElementData.FormatConflict)
            {
              // A manually chosen format accepts the conflict. The empty branch lets control go on
              // to the special-format check and then to green.
              if(smfmr.ManualChosenFormat)
              {
              }
              else
              {
                learningStatusReaction.Reaction = StatusReaction.Warning;
                learningStatusReaction.StatusInformation.DoTraining = false;
                learningStatusReaction.MessageId = LearningStatusMessageId.FormatConflict;
                return learningStatusReaction;
              }
            }


          }

          //und wenn: TrainFormatSpecial ausgewählt ist dann ist fieldElementData.FormatMatchResult ein SpecialFormatMatchResult
          var sfmrResult = fieldElementData.FormatMatchResult as SpecialFormatMatchResult;
          // A FormatMatchResult of neither type skips both checks and ends green.
          if (sfmrResult != null)
          {
            if (sfmrResult.IsOK() == false)
            {
              learningStatusReaction.Reaction = StatusReaction.Warning;
              learningStatusReaction.StatusInformation.DoTraining = false;
              learningStatusReaction.MessageId = LearningStatusMessageId.NoCorrectSpecialFormatMatched;
              return learningStatusReaction;
            }
          }

        }
      }
      
      learningStatusReaction.Reaction = StatusReaction.Green;
      learningStatusReaction.MessageId = LearningStatusMessageId.None;
      return learningStatusReaction;
    }
  }
}
