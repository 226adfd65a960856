/*
 * Holds the recognized parts of one address: street, company, zip code, city, VAT ID and tax
 * number, each as a RecognitionResult, together with the page number it came from. Clone produces
 * an independent copy by cloning each part that is not null.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Serialization;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Static
{
    /// <summary>
    /// Serializable so an address can be written along with the recognition data that holds it.
    /// </summary>
    [Serializable]
    public class Address : ICloneable
    {
        int page;

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        RecognitionResult street;

        public RecognitionResult Street
        {
            get { return street; }
            set { street = value; }
        }

        RecognitionResult company;

        public RecognitionResult Company
        {
            get { return company; }
            set { company = value; }
        }

        RecognitionResult zipcode;

        public RecognitionResult ZipCode
        {
            get { return zipcode; }
            set { zipcode = value; }
        }

        RecognitionResult city;

        public RecognitionResult City
        {
            get { return city; }
            set { city = value; }
        }

         RecognitionResult vatId;

         public RecognitionResult VatId
         {
             get { return vatId; }
             set { vatId = value; }
         }
          RecognitionResult taxNo;

          public RecognitionResult TaxNo
          {
              get { return taxNo; }
              set { taxNo = value; }
          }
          #region ICloneable Members

          /// <summary>
          /// Deep copy: each non-null RecognitionResult is replaced by its own Clone, and null
          /// parts stay null in the copy, so changing the copy's results leaves the original's
          /// unchanged.
          /// </summary>
          public object Clone()
          {
              Address AdressNew = new Address();
              
              if (this.City != null)
                  AdressNew.city = (RecognitionResult)this.city.Clone();

              if (this.company != null)
                  AdressNew.company = (RecognitionResult)this.company.Clone();
              
              // Page is a plain int, so it is copied by value.
              AdressNew.page = this.page;

              if (this.street != null)
                  AdressNew.street = (RecognitionResult)this.street.Clone();

              if (this.taxNo != null)
                  AdressNew.taxNo = (RecognitionResult)this.taxNo.Clone();

              if (this.vatId != null)
                  AdressNew.vatId = (RecognitionResult)this.vatId.Clone();

              if (this.zipcode != null)
                  AdressNew.zipcode = (RecognitionResult)this.zipcode.Clone();

              return AdressNew;
          }


          #endregion
    }

}
