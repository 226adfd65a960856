/*
 * Converts between fieldtable kinds and the learning-based recognition sources, through two
 * extension methods on the two enums. Cloud pairs with CloudLearning and Supplier pairs with
 * SupplierLearning. Any other value throws NotSupportedException, with the value's name as the
 * message.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
  public static class FieldtableTypeExtension
  {
    public static RecognitionSource ConvertToRecognitionSource(this FieldtableType fieldtableType)
    {
      RecognitionSource retVal;
      switch (fieldtableType)
      {
        case FieldtableType.Cloud: retVal = RecognitionSource.CloudLearning; break;
        case FieldtableType.Supplier: retVal = RecognitionSource.SupplierLearning; break;
        default: throw new NotSupportedException(fieldtableType.ToString());
      }
      return retVal;
    }

    public static FieldtableType ConvertFromRecognitionSource(this RecognitionSource recognitionSource)
    {
      FieldtableType result;
      switch (recognitionSource)
      {
        case RecognitionSource.CloudLearning: result = FieldtableType.Cloud; break;
        case RecognitionSource.SupplierLearning: result = FieldtableType.Supplier; break;
        // Script has no fieldtable, so it maps to Unknown. Converting that Unknown back with
        // ConvertToRecognitionSource throws, so Script does not survive a round trip.
        case RecognitionSource.Script: result = FieldtableType.Unknown; break;
        default:
          result = FieldtableType.Unknown;
          throw new NotSupportedException(recognitionSource.ToString());
      }
      return result;
    }
  }
}
