/*
 * Holds the amounts read from an invoice. An InvoiceAmount pairs a total with a list of
 * NetAmountCombination entries. Each entry holds a net amount, its VAT amount and a tax rate, and
 * can refer to the OCR items they came from. Both constructors start the list with exactly one
 * entry.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.InvoiceAmounts
{
    [Serializable()]
    public class InvoiceAmount
    {
        List<NetAmountCombination> netAmounts;

	    public List<NetAmountCombination> NetAmounts
	    {
		    get { return netAmounts; }
		    set { netAmounts = value; }
	    }
        /// <summary>
        /// Stored as given and never checked against the totals of the net combinations.
        /// </summary>
        decimal totalAmount;

	    public decimal TotalAmount
	    {
		    get { return totalAmount; }
		    set { totalAmount = value; }
	    }

        public InvoiceAmount(decimal total, NetAmountCombination netAmount)
        {
            totalAmount = total;
            netAmounts = new List<NetAmountCombination>();
            netAmounts.Add(netAmount);
        }

        /// <summary>
        /// The arguments arrive as vat, net, but NetAmountCombination takes net first, so they are
        /// reordered when passed on.
        /// </summary>
        public InvoiceAmount(decimal vat, decimal net, decimal total, decimal taxrate)
        {
            totalAmount = total;
            netAmounts = new List<NetAmountCombination>();
            netAmounts.Add(new NetAmountCombination(net, vat, taxrate));
        }
    }

    [Serializable()]
    public class NetAmountCombination
    {
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned. The same holds for VatItem.
        /// </summary>
        OcrItem netItem;

        public OcrItem NetItem
        {
            get { return netItem; }
            set { netItem = value; }
        }
        OcrItem vatItem;

        public OcrItem VatItem
        {
            get { return vatItem; }
            set { vatItem = value; }
        }

        decimal amount;
        decimal vatAmount;
        decimal taxRate;

        /// <summary>
        /// Computed on each read from the current fields, so net 100 and VAT 19 give 119. The tax
        /// rate plays no part.
        /// </summary>
        public decimal TotalAmount
        {
            get { return vatAmount + amount; }
        }

        public NetAmountCombination(decimal amount, decimal taxamount, decimal taxrate)
        {
            this.amount = amount;
            this.taxRate = taxrate;
            this.vatAmount = taxamount;
        }

        /// <summary>
        /// Gets or sets the net amount
        /// </summary>
	    public decimal NetAmount
	    {
		    get { return amount; }
		    set { amount = value; }
	    }

        /// <summary>
        /// Gets or sets the VAT amount
        /// </summary>
        public decimal VatAmount
        {
            get { return vatAmount; }
            set { vatAmount = value; }
        }

        /// <summary>
        /// Gets or sets the taxrate
        /// </summary>
        public decimal TaxRate
        {
            get { return taxRate; }
            set { taxRate = value; }
        }
    }
}
