// Stand-in for the data layer of PropertyExpert, the customer's property-management software, which no registry
// serves here. Only the members that valreza.PropertyExpert (036) calls. Its database is not on this machine: every
// call refuses with NotSupportedException, so 036's archive, duplicate-check and export jobs end there.
using System;
using System.Collections.Generic;
using PropertyExpert.DataTransferObjects;
using PropertyExpert.DataTransferObjects.Tables;
using PropertyExpert.DataTransferObjects.Valreza.CompletionData;

namespace PropertyExpert.DataLayer
{
	internal static class PropertyExpertDatabase
	{
		internal static Exception Refuse(string call)
		{
			return new NotSupportedException("The PropertyExpert database is not on this machine: " + call + " is refused.");
		}
	}
}

namespace PropertyExpert.DataLayer.Load
{
	public class LoadValrezaDataFromDatabase
	{
		public ValrezaStapel LoadCurrent() => throw PropertyExpertDatabase.Refuse("LoadCurrent");
		public void MarkAsDelivered(List<ValrezaDokument> dokumente) => throw PropertyExpertDatabase.Refuse("MarkAsDelivered");
		public ValrezaCompletionData LoadValrezaCompletionData(int belegId) => throw PropertyExpertDatabase.Refuse("LoadValrezaCompletionData");
	}

	public class LoadSchadenFromDatabase
	{
		public SchadenDataTransferObject LoadSchadenBySchadennummer(string schadennummer) => throw PropertyExpertDatabase.Refuse("LoadSchadenBySchadennummer");
	}

	public class LoadBelegFromDatabase
	{
		public List<BelegDataTransferObject> CheckDoppler(string schadennummer, int kreditor, string rechnungsnummer, decimal betrag) => throw PropertyExpertDatabase.Refuse("CheckDoppler");
	}
}

namespace PropertyExpert.DataLayer.Save
{
	public class SaveValrezaDataIntoDatabase
	{
		public void SaveValrezaDokument(ValrezaDokument dokument) => throw PropertyExpertDatabase.Refuse("SaveValrezaDokument");
		public void ChangeVersichererByBelegId(string versicherer, int belegId) => throw PropertyExpertDatabase.Refuse("ChangeVersichererByBelegId");
		public void ChangeSchadenNrByBelegId(string schadennummer, int belegId) => throw PropertyExpertDatabase.Refuse("ChangeSchadenNrByBelegId");
		public void SaveValrezaImportDocument(ValrezaImportDocument dokument, int belegId) => throw PropertyExpertDatabase.Refuse("SaveValrezaImportDocument");
	}
}
