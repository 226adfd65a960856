/*
 * Validates an account number against one of many check-digit rules chosen by a two-character
 * code. verifyAccount removes "-" and "/" and then passes the cleaned string to one private check
 * method per code, returning false for "09", "XX" and any code it does not list. Most check
 * methods weight the digits before the check digit from right to left, reduce the sum modulo 10 or
 * 11 to an expected digit, and compare that digit with a fixed position. Many first pad the number
 * with leading zeros to 10 characters, and the A-codes combine two other checks. Digits become
 * numbers through the dictionary filled in the constructor or through Convert.ToInt16, so a
 * non-digit character throws, and the methods that read digits catch that and return false.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace valreza.BankAccount.Verification
{
  /// <summary>
  /// Instances keep no per-call state: the digit table below is filled once by the constructor and
  /// is only read afterwards.
  /// </summary>
  public class BankAccountVerification_de : valreza.BankAccount.Verification.IBankAccountVerification
  {
    /// <summary>
    /// Maps each of the strings "0" to "9" to its value. Looking up any other string, such as a
    /// letter or a space, throws KeyNotFoundException, which is how most check methods reject
    /// non-digit input.
    /// </summary>
    private Dictionary<string, int> convertStringToInt = new Dictionary<string, int>();

    /// <summary>
    /// Each digit is added once here; Add would throw if the same key were added twice.
    /// </summary>
    public BankAccountVerification_de()
    {
      convertStringToInt.Add("0", 0);
      convertStringToInt.Add("1", 1);
      convertStringToInt.Add("2", 2);
      convertStringToInt.Add("3", 3);
      convertStringToInt.Add("4", 4);
      convertStringToInt.Add("5", 5);
      convertStringToInt.Add("6", 6);
      convertStringToInt.Add("7", 7);
      convertStringToInt.Add("8", 8);
      convertStringToInt.Add("9", 9);
    }

    /// <summary>
    /// Returns true only when the code names a listed rule and the cleaned number passes it. The
    /// code is matched case-sensitively, so "a1" matches nothing and yields false, and a null
    /// checkCode matches no case. A null accountNr throws from Replace before any check runs,
    /// because nothing in this method catches exceptions.
    /// </summary>
    public bool verifyAccount(string accountNr, string checkCode)
    {
      // Stays false for any code not listed below, for example "12" or "A4".
      bool retval = false;

      // Only "-" and "/" are removed. Other separators such as spaces remain, make the later digit
      // lookups fail, and give false.
      accountNr = accountNr.Replace("-", "");
      accountNr = accountNr.Replace("/", "");

      switch (checkCode)
      {
        case "00":
          retval = checkModulus10_00(accountNr);
          break;
        case "01":
          retval = checkModulus10_01(accountNr);
          break;
        case "02":
          retval = checkModulus11_02(accountNr);
          break;
        case "03":
          retval = checkModulus10_03(accountNr);
          break;
        case "04":
          retval = checkModulus11_04(accountNr);
          break;
        case "05":
          retval = checkModulus10_05(accountNr);
          break;
        case "06":
          retval = checkModulus11_06(accountNr);
          break;
        case "07":
          retval = checkModulus11_07(accountNr);
          break;
        case "08":
          retval = checkModulus10_08(accountNr);
          break;
        // Code "09" is answered false without the number being read.
        case "09":
          retval = false;
          break;
        case "10":
          retval = checkModulus11_10(accountNr);
          break;
        case "11":
          retval = checkModulus11_11(accountNr);
          break;
        case "13":
          retval = checkModulus10_13(accountNr);
          break;
        case "18":
          retval = checkModulus10_18(accountNr);
          break;
        case "19":
          retval = checkModulus11_19(accountNr);
          break;
        case "20":
          retval = checkModulus11_20(accountNr);
          break;
        case "28":
          retval = checkModulus11_28(accountNr);
          break;
        case "32":
          retval = checkModulus11_32(accountNr);
          break;
        case "33":
          retval = checkModulus11_33(accountNr);
          break;
        case "34":
          retval = checkModulus11_34(accountNr);
          break;
        case "37":
          retval = checkModulus11_37(accountNr);
          break;
        case "38":
          retval = checkModulus11_38(accountNr);
          break;
        case "39":
          retval = checkModulus11_39(accountNr);
          break;
        case "40":
          retval = checkModulus11_40(accountNr);
          break;
        case "45":
          retval = checkModulus10_45(accountNr);
          break;
        case "63":
          retval = checkModulus10_63(accountNr);
          break;
        case "76":
          retval = checkModulus11_76(accountNr);
          break;
        case "88":
          retval = checkModulus11_88(accountNr);
          break;
        case "95":
          retval = checkModulus11_95(accountNr);
          break;
        case "99":
          retval = checkModulus11_99(accountNr);
          break;
        case "A1":
          retval = checkModulus_A1(accountNr);
          break;
        case "A2":
          retval = checkModulus_A2(accountNr);
          break;
        case "A3":
          retval = checkModulus_A3(accountNr);
          break;
        case "A5":
          retval = checkModulus_A5(accountNr);
          break;
        case "A6":
          retval = checkModulus_A6(accountNr);
          break;
        case "A7":
          retval = checkModulus_A7(accountNr);
          break;
        case "A8":
          retval = checkModulus_A8(accountNr);
          break;
        case "A9":
          retval = checkModulus_A9(accountNr);
          break;
        // "XX" ends the same way as an unknown code: false.
        case "XX":
          retval = false;
          break;
      }
      return retval;
    }

    #region check-methods
    /// <summary>
    /// Weights alternate 2, 1, 2, ... leftwards from the second-to-last digit, any product of 10 or
    /// more is replaced by its digit sum, and the last digit must equal (10 − total mod 10) mod 10.
    /// Example "12345674": 7·2=14→5, 6, 5·2=10→1, 4, 3·2=6, 2, 1·2=2 give 26, so the check digit
    /// must be 10−6=4, and the number passes. Leading zeros add nothing to the total, so callers
    /// that pad first get the same result.
    /// </summary>
    private bool checkModulus10_00(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          if (hilfsvar >= 10)
          {
            // A single digit times 2 is at most 18, so Quersummem only ever sees two-digit values
            // here; for example, 14 becomes 1+4=5.
            hilfsvar = Quersummem(hilfsvar);
          }
          total = total + hilfsvar;
          // The weight starts at 2 next to the check digit, so each digit's weight depends on its
          // distance from the right end and not on the string length.
          if (weightFactor == 2)
          {
            weightFactor = 1;
          }
          else
          {
            weightFactor = 2;
          }
        }

        string strHilfsvar = total.ToString();
        // Taking the last character of the decimal string gives the same value as total % 10.
        checkdigit = System.Convert.ToInt16(strHilfsvar.Substring(strHilfsvar.Length - 1, 1));
        // A last digit of 0 keeps the check digit at 0 instead of 10, so the expected digit stays
        // in 0–9.
        if (checkdigit == 0)
        {
          checkdigit = 0;
        }
        else
        {
          checkdigit = 10 - checkdigit;
        }

        // The comparison is between strings, so the last character must be exactly that single
        // digit.
        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        // Empty input ends here because Substring(-1, 1) throws; a non-digit character also ends
        // here because its dictionary lookup fails.
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 3, 7, 1 leftwards from the digit before the check digit, with no digit-sum
    /// step. The check digit is 10 minus the last digit of the total, with 10 mapped to 0. Example
    /// "1236": 3·3=9, 2·7=14 and 1·1=1 sum to 24, so the expected digit is 6.
    /// </summary>
    private bool checkModulus10_01(string accountNr)
    {
      int total = 0;
      int weightFactor = 3;
      int hilfsvar = 0;

      try
      {
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          // Convert.ToInt16 throws FormatException for a non-digit character, and the catch below
          // turns that into false.
          hilfsvar = System.Convert.ToInt16(accountNr.Substring(i, 1)) * weightFactor;
          total = total + hilfsvar;
          if (weightFactor == 3)
          {
            weightFactor = 7;
          }
          else if (weightFactor == 7)
          {
            weightFactor = 1;
          }
          else if (weightFactor == 1)
          {
            weightFactor = 3;
          }
        }

        string strHilfsvar = total.ToString();
        checkdigit = System.Convert.ToInt16(strHilfsvar.Substring(strHilfsvar.Length - 1, 1));
        checkdigit = 10 - checkdigit;
        if (checkdigit == 10)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 2 to 9 leftwards and then restart at 2; the expected digit is (11 − total mod
    /// 11) mod 11. Example "4561": 6·2=12, 5·3=15 and 4·4=16 total 43, and 43 mod 11 = 10, so the
    /// expected digit is 1.
    /// </summary>
    private bool checkModulus11_02(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 9)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        // A remainder of 1 would call for the digit 10, which does not fit in one place, so such
        // numbers are rejected outright.
        if (rest == 1)
        {
          return false;
        }
        // The outer % 11 maps remainder 0 to 0 instead of 11.
        checkdigit = (11 - rest) % 11;

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Same as code 00 but with weights 2, 1 and no digit sum, so a product such as 9·2=18 adds the
    /// full 18. Example "1230": 3·2=6, 2·1=2 and 1·2=2 total 10, the last digit is 0, and 10−0=10
    /// maps to 0.
    /// </summary>
    private bool checkModulus10_03(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = System.Convert.ToInt16(accountNr.Substring(i, 1)) * weightFactor;
          total = total + hilfsvar;
          if (weightFactor == 2)
          {
            weightFactor = 1;
          }
          else
          {
            weightFactor = 2;
          }
        }

        string strHilfsvar = total.ToString();
        checkdigit = System.Convert.ToInt16(strHilfsvar.Substring(strHilfsvar.Length - 1, 1));
        checkdigit = 10 - checkdigit;
        if (checkdigit == 10)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Same scheme as code 02, except that the weights cycle 2 to 7 before restarting at 2;
    /// remainder 1 is again rejected.
    /// </summary>
    private bool checkModulus11_04(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 7)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        if (rest == 1)
        {
          return false;
        }
        checkdigit = (11 - rest) % 11;

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 7, 3, 1 leftwards; everything else is computed as in code 01.
    /// </summary>
    private bool checkModulus10_05(string accountNr)
    {
      int total = 0;
      int weightFactor = 7;
      int hilfsvar = 0;

      try
      {
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = System.Convert.ToInt16(accountNr.Substring(i, 1)) * weightFactor;
          total = total + hilfsvar;
          if (weightFactor == 7)
          {
            weightFactor = 3;
          }
          else if (weightFactor == 3)
          {
            weightFactor = 1;
          }
          else if (weightFactor == 1)
          {
            weightFactor = 7;
          }
        }

        string strHilfsvar = total.ToString();
        checkdigit = System.Convert.ToInt16(strHilfsvar.Substring(strHilfsvar.Length - 1, 1));
        checkdigit = 10 - checkdigit;
        if (checkdigit == 10)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 2 to 7 as in code 04, but remainders 0 and 1 are not rejected: 11 − rest gives
    /// 11 or 10, and both become 0. Example: a total of 12 gives rest 1, and 11−1=10, so the number
    /// passes only if its last digit is 0.
    /// </summary>
    private bool checkModulus11_06(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 7)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        // The single | evaluates both comparisons; with bool operands it gives the same result as
        // ||.
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 2 to 10 and restart at 2. Remainder 1 is rejected and remainder 0 maps to 0,
    /// as in code 02.
    /// </summary>
    private bool checkModulus11_07(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 10)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        if (rest == 1)
        {
          return false;
        }
        checkdigit = (11 - rest) % 11;

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Numbers whose value is below 600000 fail without a digit check, and larger ones go through
    /// code 00. Convert.ToInt64 throws for non-digit text or for a value beyond Int64, and either
    /// case returns false.
    /// </summary>
    private bool checkModulus10_08(string accountNr)
    {
      Int64 zahl;

      try
      {
        zahl = Convert.ToInt64(accountNr);
        // The test uses the numeric value, so leading zeros do not count: "0000600000" passes this
        // test and "599999" does not.
        if (zahl >= 600000)
        {
          return checkModulus10_00(accountNr);
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights 2 to 10 as in code 07, but remainders 0 and 1 map to 0 instead of being rejected.
    /// </summary>
    private bool checkModulus11_10(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 10)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 || checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights 2 to 10. A result of 11 becomes 0 and a result of 10 becomes 9, so remainder 1
    /// expects the digit 9 rather than 0.
    /// </summary>
    private bool checkModulus11_11(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 10)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 11)
        {
          checkdigit = 0;
        }
        if (checkdigit == 10)
        {
          checkdigit = 9;
        }

        // The last character is looked up as a number here, so a non-digit final character throws
        // and returns false instead of simply failing to match.
        if (convertStringToInt[accountNr.Substring(accountNr.Length - 1, 1)] == checkdigit)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Only 8- or 10-character numbers are checked. Positions 1 to 6 (zero-based) are weighted
    /// 1,2,1,2,1,2 from left to right with digit sums, position 0 is not read, and position 7 holds
    /// the check digit; for 10 characters the last two are not read. Example "01234566": 6·2=12→3,
    /// 5, 4·2=8, 3, 2·2=4 and 1 give 24, so position 7 must be 10−4=6.
    /// </summary>
    private bool checkModulus10_13(string accountNr)
    {
      int total = 0;
      int hilfsvar = 0;
      int quersumme = 0;

      try
      {
        // Both sides of | are evaluated; for bools the result equals ||.
        if (accountNr.Length == 8 | accountNr.Length == 10)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(6, 1)];
          quersumme = hilfsvar * 2;

          if (quersumme >= 10)
          {
            quersumme = Quersummem(quersumme);
          }

          total = total + quersumme;
          hilfsvar = convertStringToInt[accountNr.Substring(5, 1)];
          total = total + hilfsvar;
          hilfsvar = convertStringToInt[accountNr.Substring(4, 1)];
          quersumme = hilfsvar * 2;

          if (quersumme >= 10)
          {
            quersumme = Quersummem(quersumme);
          }

          total = total + quersumme;
          hilfsvar = convertStringToInt[accountNr.Substring(3, 1)];
          total = total + hilfsvar;
          hilfsvar = convertStringToInt[accountNr.Substring(2, 1)];
          quersumme = hilfsvar * 2;

          if (quersumme >= 10)
          {
            quersumme = Quersummem(quersumme);
          }

          total = total + quersumme;
          hilfsvar = convertStringToInt[accountNr.Substring(1, 1)];
          total = total + hilfsvar;

          string strHilfsvar = total.ToString();

          // The last character of the total is looked up through the dictionary, which gives total
          // % 10 as in code 00.
          int checkdigit = convertStringToInt[strHilfsvar.Substring(strHilfsvar.Length - 1, 1)];
          if (checkdigit == 0)
          {
            checkdigit = 0;
          }
          else
          {
            checkdigit = 10 - checkdigit;
          }

          if (accountNr.Substring(7, 1) == checkdigit.ToString())
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights cycle 3, 9, 7, 1 leftwards; everything else is computed as in code 01.
    /// </summary>
    private bool checkModulus10_18(string accountNr)
    {
      int total = 0;
      int weightFactor = 3;
      int hilfsvar = 0;

      try
      {
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = System.Convert.ToInt16(accountNr.Substring(i, 1)) * weightFactor;
          total = total + hilfsvar;
          if (weightFactor == 3)
          {
            weightFactor = 9;
          }
          else if (weightFactor == 9)
          {
            weightFactor = 7;
          }
          else if (weightFactor == 7)
          {
            weightFactor = 1;
          }
          else if (weightFactor == 1)
          {
            weightFactor = 3;
          }
        }

        string strHilfsvar = total.ToString();

        checkdigit = System.Convert.ToInt16(strHilfsvar.Substring(strHilfsvar.Length - 1, 1));
        checkdigit = 10 - checkdigit;
        if (checkdigit == 10)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights run 2 to 9 and then 1 before returning to 2, so the cycle has nine steps. Results of
    /// 10 and 11 both map to 0.
    /// </summary>
    private bool checkModulus11_19(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 9)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 1;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// The first pass uses weights 2 to 9. After 9 the weight restarts at 3, so later passes use 3
    /// to 9.
    /// </summary>
    private bool checkModulus11_20(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // loop bei zweitletztem Zeichen der Kontonummer und überspringt das letzte
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 9)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 3;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// After left padding to 10, the digits from the fourth-to-last character leftwards get weights
    /// 2 to 8 (positions 6 down to 0 for 10 characters). The check digit is the third-to-last
    /// character, and the last two characters are not read. Example: a total of 33 gives rest 0,
    /// and 11 − 0 = 11 maps to 0, so that position must be 0.
    /// </summary>
    private bool checkModulus11_28(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      // Leading zeros keep the digit positions counted from the right unchanged; a number of 10 or
      // more characters is used as is.
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // loop bei viertletztem Zeichen der Kontonummer und überspringt die letzten 3
        for (int i = accountNr.Length - 4; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 8)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        //**drittletzte stelle!!
        if (accountNr.Substring(accountNr.Length - 3, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// For a 10-character number, only positions 3 to 8 are summed, with weights 2 to 7 from the
    /// right. Positions 0 to 2 are not read at all.
    /// </summary>
    private bool checkModulus11_32(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die ersten 3 und die letzte Stelle der Kontonummer
        for (int i = accountNr.Length - 2; i > 2; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 7)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// For a 10-character number, positions 4 to 8 are weighted 2 to 6 from the right, and
    /// positions 0 to 3 are not read.
    /// </summary>
    private bool checkModulus11_33(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die ersten 4 und die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > 3; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
          total = total + hilfsvar;
          if (weightFactor < 6)
          {
            weightFactor = weightFactor + 1;
          }
          else
          {
            weightFactor = 2;
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Weights are taken from the table by absolute position rather than by distance from the check
    /// digit, so the number is padded to 10 first. Positions 0 to 6 get 7,9,10,5,8,4,2, and
    /// position 7 is the check digit.
    /// </summary>
    private bool checkModulus11_34(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 7, 9, 10, 5, 8, 4, 2, 0, 0, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die letzten 3 von der Kontonummer
        for (int i = accountNr.Length - 4; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 3, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// The table is indexed by absolute position: only positions 4 to 8 of the padded number are
    /// summed, with weights 10,5,8,4,2, and the last character is the check digit.
    /// </summary>
    private bool checkModulus11_37(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 0, 0, 0, 0, 10, 5, 8, 4, 2, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die ersten 4 und die letze Kontonummer
        for (int i = accountNr.Length - 2; i > 3; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Like code 37, but positions 3 to 8 are summed with weights 9,10,5,8,4,2.
    /// </summary>
    private bool checkModulus11_38(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 0, 0, 0, 9, 10, 5, 8, 4, 2, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die ersten 3 und die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > 2; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Like code 37, but positions 2 to 8 are summed with weights 7,9,10,5,8,4,2.
    /// </summary>
    private bool checkModulus11_39(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 0, 0, 7, 9, 10, 5, 8, 4, 2, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die ersten 2 und die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > 1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Positions 0 to 8 are all summed with weights 6,3,7,9,10,5,8,4,2, and the last character is
    /// the check digit.
    /// </summary>
    private bool checkModulus11_40(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 6, 3, 7, 9, 10, 5, 8, 4, 2, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        // überspringt die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Rejects numbers whose first character is "0" or whose fifth character is "1", testing before
    /// any padding, and then applies code 00. Example: "1234156789" fails on its fifth character
    /// without a digit check.
    /// </summary>
    private bool checkModulus10_45(string accountNr)
    {
      try
      {
        // The Length test keeps Substring(4, 1) from throwing on short numbers. An empty number
        // still throws on Substring(0, 1) and ends in the catch as false.
        if (((accountNr.Substring(0, 1) == "0") || ((accountNr.Length >= 5) && (accountNr.Substring(4, 1) == "1"))))
        {
          return false;
        }

        // Leading zeros add nothing in code 00, so this padding does not change its result.
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
        return checkModulus10_00(accountNr);
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Works on a 10-character number that begins with "0" and applies the same position 1–6 scheme
    /// as code 13, with position 7 as the check digit. Shorter inputs are reshaped first: fewer
    /// than 8 characters get two zeros appended, and then anything under 10 is left-padded, so
    /// "123456" becomes "12345600" and then "0012345600".
    /// </summary>
    private bool checkModulus10_63(string accountNr)
    {
      int total = 0;
      int hilfsvar = 0;
      int quersumme = 0;

      // bei 10-stelliger Kontonr., deren erste Stelle nicht "0" ist,
      // liefert FALSE
      if (accountNr.Length == 10 && accountNr.Substring(0, 1) != "0")
      {
        return false;
      }

      if (accountNr.Length < 8)
      {
        // The zeros go on the right, so the given digits move two places further from the end than
        // they would with left padding alone.
        accountNr = AppendNullen(accountNr, 2);
      }

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      try
      {
      // After the reshaping above, every input of up to 10 characters arrives here with length 10
      // and a leading "0"; only input longer than 10 characters fails this test.
      if (accountNr.Length == 10 & accountNr.Substring(0, 1) == "0")
      {
        hilfsvar = convertStringToInt[accountNr.Substring(6, 1)];
        quersumme = hilfsvar * 2;

        if (quersumme >= 10)
        {
          quersumme = Quersummem(quersumme);
        }

        total = total + quersumme;
        hilfsvar = convertStringToInt[accountNr.Substring(5, 1)];
        total = total + hilfsvar;
        hilfsvar = convertStringToInt[accountNr.Substring(4, 1)];
        quersumme = hilfsvar * 2;

        if (quersumme >= 10)
        {
          quersumme = Quersummem(quersumme);
        }

        total = total + quersumme;
        hilfsvar = convertStringToInt[accountNr.Substring(3, 1)];
        total = total + hilfsvar;
        hilfsvar = convertStringToInt[accountNr.Substring(2, 1)];
        quersumme = hilfsvar * 2;

        if (quersumme >= 10)
        {
          quersumme = Quersummem(quersumme);
        }

        total = total + quersumme;
        hilfsvar = convertStringToInt[accountNr.Substring(1, 1)];
        total = total + hilfsvar;

        string strHilfsvar = total.ToString();
        int checkdigit = convertStringToInt[strHilfsvar.Substring(strHilfsvar.Length - 1, 1)];

        if (checkdigit == 0)
        {
          checkdigit = 0;
        }
        else
        {
          checkdigit = 10 - checkdigit;
        }

        if (accountNr.Substring(7, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      }
      catch (System.Exception e)
      {
        return false;
      }

      // Reached only when the number is longer than 10 characters.
      return false;
    }

    /// <summary>
    /// Two layouts. Under 8 characters, weights rise 2,3,4,... without wrapping from the digit
    /// before the last, and the expected check digit is the remainder itself, not 11 minus it;
    /// remainder 10 is rejected. Example "1235": 3·2=6, 2·3=6 and 1·4=4 total 16, and 16 mod 11 =
    /// 5, so the last digit must be 5. Otherwise the number is padded to 10 and must start with 0,
    /// 4, 6, 7, 8 or 9; for 10 characters, positions 6 down to 1 get weights 2 to 7, and position 7
    /// is checked.
    /// </summary>
    private bool checkModulus11_76(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      try
      {
        int rest;
        int checkdigit;
        // weniger als 8 Stellen: Prüfziffer ist die letzte Stelle
        if (accountNr.Length < 8)
        {
          for (int i = accountNr.Length - 2; i > -1; i--)
          {
            hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
            total = total + hilfsvar;
            weightFactor = weightFactor + 1;
          }
          rest = total % 11;

          if (rest == 10)
          {
            return false;
          }

          checkdigit = rest;

          if (checkdigit == 11)
          {
            checkdigit = 0;
          }

          if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
          {
            return true;
          }
          else
          {
            return false;
          }
        }
        else
        {
          accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
          String firstnumber = accountNr.Substring(0, 1);

          // The first character is tested after padding, so an 8- or 9-character number always
          // starts with "0" here and passes this test.
          if ((firstnumber != "0") && (firstnumber != "4") && (firstnumber != "6") && (firstnumber != "7") && (firstnumber != "8") && (firstnumber != "9"))
          {
            return false;
          }

          // Position 0 is left out of the sum; it only takes part in the test above.
          for (int i = accountNr.Length - 4; i > 0; i--)
          {
            hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
            total = total + hilfsvar;
            weightFactor = weightFactor + 1;
          }
          rest = total % 11;

          if (rest == 10)
          {
            return false;
          }

          checkdigit = rest;

          if (checkdigit == 11)
          {
            checkdigit = 0;
          }

          if (accountNr.Substring(accountNr.Length - 3, 1) == checkdigit.ToString())
          {
            return true;
          }
          else
          {
            return false;
          }
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Pads to 10 and chooses the layout from position 2. Unless that character is "9", positions 3
    /// to 8 get weights 2 to 7; if it is "9", positions 2 to 8 get weights 2 to 8, so the 9 itself
    /// adds 9·8=72. The last character is the check digit in both layouts.
    /// </summary>
    private bool checkModulus11_88(string accountNr)
    {
      int total = 0;
      int weightFactor = 2;
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }
      try
      {
        int rest;
        int checkdigit;
        if (accountNr.Substring(2, 1) != "9")
        {
          // überspringt die ersten 3 und die letzte Stelle der Kontonummer
          for (int i = accountNr.Length - 2; i > 2; i--)
          {
            hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
            total = total + hilfsvar;
            if (weightFactor < 7)
            {
              weightFactor = weightFactor + 1;
            }
            else
            {
              weightFactor = 2;
            }
          }
        }
        else
        {
          // überspringt die ersten 2 und die letzte Kontonummer
          for (int i = accountNr.Length - 2; i > 1; i--)
          {
            hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactor;
            total = total + hilfsvar;
            if (weightFactor < 8)
            {
              weightFactor = weightFactor + 1;
            }
            else
            {
              weightFactor = 2;
            }
          }
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Pads to 10. A number whose value lies in one of the ranges below is accepted regardless of
    /// its last digit. Every other number uses the fixed weights 4,3,2,7,6,5,4,3,2 on positions 0
    /// to 8, with the last character as the check digit. A value of 0 lies outside every range and
    /// is checked normally.
    /// </summary>
    private bool checkModulus11_95(string accountNr)
    {
      int total = 0;
      int[] weightFactorArray = new int[] { 4, 3, 2, 7, 6, 5, 4, 3, 2, 0 };
      int hilfsvar = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      // keine Prüfziffernberechnung wenn die Kontonummer im Bereich
      // 1-1999999
      // 9000000-25999999
      // 396000000-499999999
      // 700000000-799999999
      // liegt
      try
      {
        Int64 zahl = Convert.ToInt64(accountNr);
        // Each & and | here works on bools, so every comparison is evaluated, with the same
        // outcome as the short-circuit forms. Example: "0012345678" has the value 12345678, which
        // lies in 9000000–25999999, so the method returns true at once.
        if ((zahl >= 1 & zahl <= 1999999) | (zahl >= 9000000 & zahl <= 25999999) | (zahl >= 396000000 & zahl <= 499999999) | (zahl >= 700000000 & zahl <= 799999999))
        {
          return true;
        }
      }
      catch (System.Exception e)
      {
        // Convert.ToInt64 fails on a non-digit character or on a value beyond Int64, and either
        // case makes the whole check false.
        return false;
      }

      try
      {
        int rest;
        int checkdigit;
        // überspringt die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)] * weightFactorArray[i];
          total = total + hilfsvar;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        if (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Same weights and check-digit rule as code 95, but only the range 396000000–499999999 is
    /// accepted without a digit check.
    /// </summary>
    private bool checkModulus11_99(string accountNr)
    {
      int total = 0;
      int hilfsvar = 0;
      int[] weightFactorArray = new int[] { 4, 3, 2, 7, 6, 5, 4, 3, 2, 0 };
      int multiplizieren = 0;

      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      // keine Prüfziffernberechnung wenn die Kontonummer im Bereich
      // 396000000-499999999
      // liegt
      try
      {
        Int64 zahl = Convert.ToInt64(accountNr);
        if (zahl >= 396000000 & zahl <= 499999999)
        {
          return true;
        }
      }
      catch (System.Exception e)
      {
        return false;
      }

      try
      {
        int rest;
        int checkdigit;
        // überspringt die letzte Kontonummer
        for (int i = accountNr.Length - 2; i > -1; i--)
        {
          hilfsvar = convertStringToInt[accountNr.Substring(i, 1)];

          // The weight table has 10 entries, so a number longer than 11 characters starts the loop
          // at index 10 or more and returns false here before the table is read past its end.
          if (i >= weightFactorArray.Length)
          {
            return false;
          }

          multiplizieren = hilfsvar * weightFactorArray[i];
          total = total + multiplizieren;
        }
        rest = total % 11;
        checkdigit = 11 - rest;
        if (checkdigit == 10 | checkdigit == 11)
        {
          checkdigit = 0;
        }

        // A mismatch between the last character and the computed digit gives false.
        return (accountNr.Substring(accountNr.Length - 1, 1) == checkdigit.ToString());
      }
      catch (System.Exception e)
      {
        return false;
      }
    }

    /// <summary>
    /// Only lengths of 8 and of 10 or more go on; shorter and 9-character numbers fail at once. An
    /// 8-character number is padded to 10, and then code 00 decides. The padding does not change
    /// the code 00 sum, because leading zeros contribute nothing.
    /// </summary>
    private bool checkModulus_A1(string accountNr)
    {
      if (accountNr.Length < 8 || accountNr.Length == 9)
      {
        return false;
      }

      if (accountNr.Length == 8)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      return checkModulus10_00(accountNr);
    }

    /// <summary>
    /// Tries code 00 and falls back to code 04, so a number passes if either rule accepts it.
    /// </summary>
    private bool checkModulus_A2(string accountNr)
    {
      if (checkModulus10_00(accountNr))
      {
        return true;
      }
      return checkModulus11_04(accountNr);
    }

    /// <summary>
    /// Tries code 00 and then code 10. The padding leaves both right-anchored sums unchanged.
    /// </summary>
    private bool checkModulus_A3(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (checkModulus10_00(accountNr))
      {
        return true;
      }

      return checkModulus11_10(accountNr);
    }

    /// <summary>
    /// Like A3, except that a padded number starting with "9" that fails code 00 is rejected
    /// without trying code 10.
    /// </summary>
    private bool checkModulus_A5(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (checkModulus10_00(accountNr))
      {
        return true;
      }

      if (accountNr.Substring(0, 1) == "9")
      {
        return false;
      }

      return checkModulus11_10(accountNr);
    }

    /// <summary>
    /// Position 1 of the padded number chooses the rule: "8" selects code 00 and any other
    /// character selects code 01. Padding matters here because it decides which character sits at
    /// position 1. For example, "812345" becomes "0000812345", whose position 1 is "0", so code 01
    /// applies.
    /// </summary>
    private bool checkModulus_A6(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (accountNr.Substring(1, 1) == "8")
      {
        return checkModulus10_00(accountNr);
      }
      else
      {
        return checkModulus10_01(accountNr);
      }
    }

    /// <summary>
    /// Tries code 00 first and falls back to code 03 if it fails.
    /// </summary>
    private bool checkModulus_A7(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (checkModulus10_00(accountNr))
      {
        return true;
      }
      return checkModulus10_03(accountNr);
    }

    /// <summary>
    /// Tries code 06 first and falls back to code 00.
    /// </summary>
    private bool checkModulus_A8(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (checkModulus11_06(accountNr))
      {
        return true;
      }
      return checkModulus10_00(accountNr);
    }

    /// <summary>
    /// Tries code 01 first and falls back to code 06.
    /// </summary>
    private bool checkModulus_A9(string accountNr)
    {
      if (accountNr.Length < 10)
      {
        accountNr = FillAccountNrLeftWithNullen(accountNr, 10);
      }

      if (checkModulus10_01(accountNr))
      {
        return true;
      }

      return checkModulus11_06(accountNr);
    }
    #endregion

    #region helper-methods
    // Diese Methode überprüft ob die Kontonummer kürzer als angegeben ist und füllt 
    // sie mit Nullen von links auf.
    private static string FillAccountNrLeftWithNullen(string accountNr, int AccountNrLength)
    {
      // When the number is already at least the target length, the count is zero or negative, the
      // loop adds nothing, and the string comes back unchanged. For example, "12345678" with a
      // target of 10 gets "00" prepended.
      int AnzahlNullen = AccountNrLength - accountNr.Length;

      StringBuilder b = new StringBuilder();
      StringBuilder c = new StringBuilder();

      for (int i = 0; i < AnzahlNullen; i++)
      {
        b.Append("0");
      }

      c.Append(b.ToString());
      c.Append(accountNr);
      accountNr = c.ToString();

      return accountNr;
    }

    private static string FillAccountNrRightWithNullen(string accountNr, int AccountNrLength)
    {
      // Mirror of the left padding: the zeros go after the number, and a number that is already
      // long enough comes back unchanged.
      int AnzahlNullen = AccountNrLength - accountNr.Length;

      StringBuilder b = new StringBuilder();
      StringBuilder c = new StringBuilder();

      for (int i = 0; i < AnzahlNullen; i++)
      {
        b.Append("0");
      }

      c.Append(accountNr);
      c.Append(b.ToString());

      accountNr = c.ToString();

      return accountNr;
    }

    // hängt Nullen an das Ende an
    private static string AppendNullen(string accountNr, int Anzahl)
    {
      // Appends exactly Anzahl zeros whatever the current length, unlike the two padding helpers.
      StringBuilder str = new StringBuilder();

      str.Append(accountNr);

      for (int i = 0; i < Anzahl; i++)
      {
        str.Append("0");
      }

      return str.ToString();
    }

    // berechnet die Quersumme
    private static int Quersumme(int Zahl)
    {
      // Adds only the first two decimal characters, so it fits values from 10 to 99. A one-digit
      // value throws IndexOutOfRangeException, and a three-digit value leaves out its last digit.
      string tmp = Zahl.ToString();

      return System.Convert.ToInt16(tmp[0].ToString()) + System.Convert.ToInt16(tmp[1].ToString());
    }

    // berechnet die Quersumme
    private int Quersummem(int Zahl)
    {
      // Computes the same two-character digit sum through the instance dictionary. Callers pass
      // only doubled digits from 10 to 18; for example, 18 gives 1+8=9.
      string tmp = Zahl.ToString();

      return convertStringToInt[tmp[0].ToString()] + convertStringToInt[tmp[1].ToString()];
    }
    #endregion
  }
}
