using System;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.ImportExport.Tests;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Validation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core;
using valreza.Validation.IRepositories;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.Maintenance.Completion.Tests
{
    public class MaintenanceCompletionTests
    {
        [Fact]
        public void LeavingTheReleaseNumberCopiesPlateVinMileageAndAmountFromTheChosenRow()
        {
            var fields = new[]
            {
                new Field { Id = 1, Name = "Freigabenummer", InternalName = "ReleaseNumber" },
                new Field { Id = 2, Name = "KFZ Kennzeichen", InternalName = "LicensePlateNo" },
                new Field { Id = 3, Name = "Fahrgestellnummer", InternalName = "VIN" },
                new Field { Id = 4, Name = "Laufleistung", InternalName = "Mileage" },
                new Field { Id = 5, Name = "Freigabebetrag", InternalName = "ReleaseAmount" }
            };
            ServiceFake<IFieldService>.Bind((m, a) =>
                m == "GetField" && a[0] is string name ? Array.Find(fields, f => f.Name == name)
                : m == "GetField" && a[0] is int id ? Array.Find(fields, f => f.Id == id) : null);
            var row = new ValueRow("Freigaben", "F-100", 1);
            row.RowData["Kennzeichen"] = "HH-AB 123";
            row.RowData["Fahrgestellnummer"] = "WDB1234567";
            row.RowData["Kilometerstand"] = "45000";

            var document = new DocumentContainer();
            document.Header.DocumentId = Guid.NewGuid();
            var events = new AssemblyService().GetInterfaceObject<ICompletionEvents>("valreza.Maintenance.Completion.CompletionEvents, valreza.Maintenance.Completion");
            ((CompletionProgrammabilityBase)events).Initialize(document, (CompletionControlContainer)null, null);
            events.OnFieldLeaving(this, new FieldLeavingEventArgs(fields[0], row, "F-100", true, false, "user"));

            Assert.Equal("HH-AB 123", document.GetResultByInternalName("LicensePlateNo").Text);
            Assert.Equal("WDB1234567", document.GetResultByInternalName("VIN").Text);
            Assert.Equal("45000", document.GetResultByInternalName("Mileage").Text);
            // a key the row lacks leaves its field unset
            Assert.Null(document.GetResultByInternalName("ReleaseAmount"));
        }

        [Fact]
        public void VehicleDataValidationMarksTheMileageSafeWhenTheConfiguredRepositoryKnowsIt()
        {
            // VehicleDataControl validates through ValidateVehicleData; the plug-in's factory puts its repository into the config.
            ServiceFake<IValidationRepository>.Bind((m, a) => m == "get_Initialized" ? (object)true : null);
            var repository = new ServiceFake<IValidationRepository>((m, a) =>
                m == "get_Initialized" || m == "LicensePlateExists" ? true
                : m == "IsMileageOfVehicle" ? (object)((string)a[0] == "HH-AB 123" && (int)a[1] == 45000) : null).Service;
            var executer = new ValidationExecuter();
            executer.Initialize(new ValidationConfigContainer { ValidationRepository = repository });
            var input = new ValidationInputContainer();
            input.LicensePlateNo = new ValidationInputField<string>("LicensePlateNo", "HH;AB;123");
            input.Mileage = new ValidationInputField<decimal?>("Mileage", 45000m);

            var output = executer.ValidateVehicleData(input);

            Assert.Equal(ValidityContainer.SafeByDatabase, output.Mileage.Validity);
        }
    }
}
