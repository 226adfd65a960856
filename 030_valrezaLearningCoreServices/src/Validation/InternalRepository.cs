/*
 * Looks up order, delivery note, job and transport-equipment reference data for validation. It
 * reads the value lists attached to configured fields and limits every query to one client.
 * Initialize must run first to store the profile and client id, and the value-list lookup methods
 * throw OperationCanceledException until it has. Each lookup follows the same path: resolve
 * IFieldService from the Ninject kernel, find a field by internal name, open a database search
 * cache for one of that field's value lists, query rows by key or by a named column, then turn the
 * rows into domain objects with a row factory. The Can... properties report whether a field has
 * any value lists, and they turn every exception into a logged false.
 */
namespace valreza.Learning.Core.Services.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using valreza.Learning.Domain.Validation.FactualCheck;
    using valreza.Validation.IRepositories;

    using Ninject;

    /// <summary>
    /// An instance holds one profile and client pair at a time; using it for another client means
    /// calling Initialize again, which replaces both values.
    /// </summary>
    public class InternalRepository : ValidationRepositoryBase, IValidationRepository
    {
        /// <summary>
        /// Shared by all instances; it receives exceptions swallowed by the Can... properties and
        /// the warning for a job without positions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InternalRepository));

        /// <summary>
        /// Set by Initialize and passed to every query, either wrapped in a one-element client list
        /// or given directly to GetEntryByKey, so each lookup is restricted to this one client.
        /// </summary>
        private int _clientId;

        /// <summary>
        /// Read only by IsPostDistributorProduct; no lookup method uses it.
        /// </summary>
        private Profile _profile;

        public InternalRepository()
        {
        }

        /// <summary>
        /// The flag is cleared before the assignments and set after them, so it reads true only
        /// once both values are stored. Neither argument is validated, so a null profile is
        /// accepted here and fails later in IsPostDistributorProduct.
        /// </summary>
        public void Initialize(Profile profile, int clientId)
        {
            _intialized = false;
            _profile = profile;
            _clientId = clientId;
            _intialized = true;
        }

        /// <summary>
        /// Has no initialization check; before Initialize, _profile is null and this throws
        /// NullReferenceException.
        /// </summary>
        public bool IsPostDistributorProduct => _profile.IsPostDistributorProduct();

        /// <summary>
        /// True only when the "OrderNo" field exists and has at least one value list. Any exception
        /// from resolving the service or finding the field is logged and yields false, so callers
        /// can probe without their own try/catch.
        /// </summary>
        public override bool CanCheckOrderNo
        {
            get
            {
                try
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var @field = fieldService.GetFieldByInternalName("OrderNo");
                    if (@field == null)
                    {
                        return false;
                    }
                    return @field.ValueLists.Count > 0;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses a key lookup rather than a column search and tries the value lists in order,
        /// returning the first hit converted by OrderDataFromValueRowFactory. It returns null when
        /// there is no field, no list or no hit. An empty string throws ArgumentNullException just
        /// as null does.
        /// </summary>
        public override OrderData GetByOrderNo(string orderNo)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(orderNo))
            {
                throw new ArgumentNullException("orderNo");
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("OrderNo");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    // A new search cache is created for every value list on every call; nothing is
                    // kept between calls.
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var valueRow = cache.GetEntryByKey(orderNo, _clientId, null, false);
                    if (valueRow != null)
                    {
                        var factory = new OrderDataFromValueRowFactory();
                        var orderData = factory.CreateOrderDataFromValueRow(valueRow);
                        return orderData;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the "OrderPositionData" field's lists by column "Bestellnummer", but the return
        /// inside the loop means only the first value list is consulted. For example, with lists L1
        /// and L2 and no matching rows in L1, the result is an empty list and L2 is never searched.
        /// </summary>
        public override List<OrderPositionData> GetOrderPositionDataByOrderNo(string orderNo)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(orderNo))
            {
                throw new ArgumentNullException("orderNo");
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("OrderPositionData");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    // A one-element list, because GetByColumnValue takes a collection of client
                    // ids.
                    var clients = new List<int>() { _clientId };
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var entriesByValue = cache.GetByColumnValue("Bestellnummer", orderNo, clients, null);
                    return CreateOrderPositionData(entriesByValue);
                }
            }

            return new List<OrderPositionData>();
        }

        /// <summary>
        /// Maps each row one-to-one in input order; empty input gives an empty list. It is public,
        /// so callers can convert rows they fetched themselves.
        /// </summary>
        public List<OrderPositionData> CreateOrderPositionData(List<ValueRow> entriesByValue)
        {
            var data = new List<OrderPositionData>();
            var factory = new OrderDataFromValueRowFactory();
            foreach (var row in entriesByValue)
            {
                var orderPositionData = factory.CreateOrderPositionDataFromValueRow(row);
                data.Add(orderPositionData);
            }

            return data;
        }

        /// <summary>
        /// Same probe as CanCheckOrderNo, applied to the "DeliveryNoteNumber" field.
        /// </summary>
        public override bool CanCheckDeliveryNoteNumber
        {
            get
            {
                try
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var @field = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
                    if (@field == null)
                    {
                        return false;
                    }
                    return @field.ValueLists.Count > 0;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike its siblings, a null or empty orderNo returns null instead of throwing, so
        /// callers must handle both null and an empty list. It searches the "DeliveryNoteNumber"
        /// field's lists by column "Bestellnummer", and the first list with any rows wins.
        /// </summary>
        public override List<DeliveryNoteData> GetDeliveryDataByOrderNo(string orderNo)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(orderNo))
            {
                return null;
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    var valueRows = cache.GetByColumnValue("Bestellnummer", orderNo, clients, null);

                    // A null or empty result moves on to the next value list; the empty list below
                    // is returned only after all lists have come up empty.
                    if (valueRows != null && valueRows.Any())
                    {
                        var deliveryNoteDataList = new List<DeliveryNoteData>();
                        var factory = new DeliveryDataFromValueRowFactory();
                        foreach (var valueRow in valueRows)
                        {
                            var deliveryNoteData = factory.CreateDeliveryDataFromValueRow(valueRow);
                            deliveryNoteDataList.Add(deliveryNoteData);
                        }

                        return deliveryNoteDataList;
                    }
                }
            }

            return new List<DeliveryNoteData>();
        }

        /// <summary>
        /// Mirrors GetDeliveryDataByOrderNo but matches column "Lieferscheinnummer", and it throws
        /// on a null or empty number instead of returning null.
        /// </summary>
        public override List<DeliveryNoteData> GetByDeliveryNoteNumber(string deliveryNoteNumber)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(deliveryNoteNumber))
            {
                throw new ArgumentNullException("deliveryNoteNumber");
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("DeliveryNoteNumber");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    var valueRows = cache.GetByColumnValue("Lieferscheinnummer", deliveryNoteNumber, clients, null);
                    if (valueRows != null && valueRows.Any())
                    {
                        var deliveryNoteDataList = new List<DeliveryNoteData>();
                        var factory = new DeliveryDataFromValueRowFactory();
                        foreach (var valueRow in valueRows)
                        {
                            var deliveryNoteData = factory.CreateDeliveryDataFromValueRow(valueRow);
                            deliveryNoteDataList.Add(deliveryNoteData);
                        }

                        return deliveryNoteDataList;
                    }
                }
            }

            return new List<DeliveryNoteData>();
        }

        /// <summary>
        /// At least one of orderNo and deliveryNoteNumber must be non-empty. The guard uses
        /// IsNullOrEmpty while the per-criterion checks use IsNullOrWhiteSpace, so two
        /// whitespace-only values pass the guard, run no query and produce an empty list. Only the
        /// first value list of "DeliveryPositionData" is consulted.
        /// </summary>
        public List<DeliveryPositionData> GetDeliveryPositionData(string deliveryNoteNumber, string orderNo, string senderFromDocument)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            List<DeliveryPositionData> returnValue = new List<DeliveryPositionData>();
            if (string.IsNullOrEmpty(orderNo) && string.IsNullOrEmpty(deliveryNoteNumber))
            {
                // Wenn DeliveryNumber nicht gelsen wurde dann gibt es keine Liste
                return returnValue;
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("DeliveryPositionData");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    // Collects the rows matched by either criterion into one list before
                    // conversion.
                    var valueRows = new List<ValueRow>();
                    if (!string.IsNullOrWhiteSpace(orderNo))
                    {
                        // Anhand der Bestllnummer lesen
                        var byOrderNo = cache.GetByColumnValue("Bestellnummer", orderNo, clients, null);
                        valueRows.AddRange(byOrderNo);
                    }

                    if (!string.IsNullOrWhiteSpace(deliveryNoteNumber))
                    {
                        // Anhand Lieferscheinnummer lesen
                        var byDB = cache.GetByColumnValue("Lieferscheinnummer", deliveryNoteNumber, clients, null);
                        foreach (var valueRow in byDB)
                        {
                            // Order-number rows come first, and a delivery-note row is appended
                            // only if its Key is not already present. For example, order rows with
                            // keys 1,2 and delivery rows with keys 2,3 merge to 1,2,3.
                            if (valueRows.All(x => x.Key != valueRow.Key))
                                valueRows.Add(valueRow);
                        }
                    }

                    // das Ergebniss in eine Liste umwandeln
                    var positionen = CreateDeliveryPositionData(valueRows);
                    
                    // Keeps only positions whose SenderNumber equals senderFromDocument by string
                    // equality, so a null sender keeps only positions with a null SenderNumber.
                    var _localPosition = positionen
                        .Where(x => x.SenderNumber == senderFromDocument)
                        .ToList();
                    // Prefers positions that match both criteria exactly. For orderNo "A",
                    // deliveryNoteNumber "D" and sender positions (A,D), (A,E), (B,D), only (A,D)
                    // is returned; if none matched both, all three would be returned. If one
                    // criterion was null, only positions with that value null can match, so the
                    // result usually falls back to the sender-filtered list.
                    var _joinedPosition = _localPosition
                        .Where(x => x.OrderNumber == orderNo && x.DeliveryNoteNumber == deliveryNoteNumber)
                        .ToList();
                    if (_joinedPosition.Any())
                        return _joinedPosition;
                    return _localPosition;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same one-to-one mapping as CreateOrderPositionData, using the delivery row factory.
        /// </summary>
        public List<DeliveryPositionData> CreateDeliveryPositionData(List<ValueRow> entriesByValue)
        {
            var data = new List<DeliveryPositionData>();
            var factory = new DeliveryDataFromValueRowFactory();
            foreach (var row in entriesByValue)
            {
                var deliveryNoteData = factory.CreateDeliveryPositionDataFromValueRow(row);
                data.Add(deliveryNoteData);
            }

            return data;
        }

        /// <summary>
        /// Probes the "JobNumber" field; any exception is logged and reported as false.
        /// </summary>
        public override bool CanCheckJobData
        {
            get
            {
                try
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var @field = fieldService.GetFieldByInternalName("JobNumber");
                    return @field.ValueLists.Count > 0;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Matches column "Auftragsnummer" in the "JobNumber" field. Only the first value list is
        /// used, whether or not it yields rows, and a null or empty jobNo throws.
        /// </summary>
        public override List<JobData> GetListByJobNoFromValueColumn(string jobNo)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(jobNo))
            {
                throw new ArgumentNullException("jobNo");
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("JobNumber");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    var valueRows = cache.GetByColumnValue("Auftragsnummer", jobNo, clients, null);
                    return CreateJobData(valueRows);
                }
            }

            return new List<JobData>();
        }

        /// <summary>
        /// Converts each row with JobDataFromValueRowFactory, keeping the input order.
        /// </summary>
        private List<JobData> CreateJobData(List<ValueRow> entriesByValue)
        {
            var jobDataList = new List<JobData>();
            var factory = new JobDataFromValueRowFactory();
            foreach (var row in entriesByValue)
            {
                var jobData = factory.CreateJobDataFromValueRow(row);
                jobDataList.Add(jobData);
            }

            return jobDataList;
        }

        /// <summary>
        /// A blank or whitespace-only job number returns an empty list rather than throwing. Only
        /// the first value list of "JobPositionData" is searched, by column "Auftragsnummer".
        /// </summary>
        public List<JobPositionData> GetJobPositionDataByJobNumber(string jobNumber)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrWhiteSpace(jobNumber)) return new List<JobPositionData>();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("JobPositionData");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    var entries = cache.GetByColumnValue("Auftragsnummer", jobNumber, clients, null);
                    // Only logs a warning; the empty result still flows through
                    // CreateJobPositionData and is returned as an empty list.
                    if (!entries.Any())
                    {
                        _log.WarnFormat("Fehler zu {0} wurden keine Positionen gefunden!", jobNumber);
                    }

                    var result = CreateJobPositionData(entries);
                    return result;
                }
            }

            return new List<JobPositionData>();
        }

        /// <summary>
        /// Same factory as CreateJobData but builds position objects, one per row in input order.
        /// </summary>
        private List<JobPositionData> CreateJobPositionData(List<ValueRow> entriesByValue)
        {
            var jobDataList = new List<JobPositionData>();
            var factory = new JobDataFromValueRowFactory();
            foreach (var row in entriesByValue)
            {
                var jobData = factory.CreateJobPositionDataFromValueRow(row);
                jobDataList.Add(jobData);
            }

            return jobDataList;
        }

        /// <summary>
        /// Searches the "TransportEquipment" field's first value list by column
        /// "Transporthilfsmittelnummer"; a null or empty argument throws ArgumentNullException.
        /// </summary>
        public override List<JobReferenceData> GetJobReferenceData(string transporthilfsmittelnummer)
        {
            if (!_intialized) throw new OperationCanceledException("Initialize first!");
            if (string.IsNullOrEmpty(transporthilfsmittelnummer))
            {
                throw new ArgumentNullException("transporthilfsmittelnummer");
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var @field = fieldService.GetFieldByInternalName("TransportEquipment");
            if (field != null)
            {
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                foreach (var valueList in field.ValueLists)
                {
                    var cache = valueListService.CreateDatabaseSearchCache(valueList.Id, false);
                    var clients = new List<int>() { _clientId };
                    var valueRows = cache.GetByColumnValue("Transporthilfsmittelnummer", transporthilfsmittelnummer, clients, null);
                    return CreateTransportHelperData(valueRows);
                }
            }

            return new List<JobReferenceData>();
        }

        /// <summary>
        /// Builds one JobReferenceData per row with JobDataFromValueRowFactory, preserving row
        /// order.
        /// </summary>
        private List<JobReferenceData> CreateTransportHelperData(List<ValueRow> entriesByValue)
        {
            var transportHelperData = new List<JobReferenceData>();
            var factory = new JobDataFromValueRowFactory();
            foreach (var row in entriesByValue)
            {
                var helperData = factory.CreateJobReferenceData(row);
                transportHelperData.Add(helperData);
            }

            return transportHelperData;
        }

        public override List<DeliveryPositionData> GetDeliveryPositionDataByDeliveryNo(string deliveryNoteNumber)
        {
            return new List<DeliveryPositionData>();
        }
    }
}
