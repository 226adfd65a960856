using System;
using Ninject;
using valreza.CaptureThis.Common;
using valreza.AF.Presentation;

using Ninject.Parameters;
namespace valreza.Learning.Domain.Entities.Statistic
{
    /// <summary>
    /// Parameter der erkannten Positionen
    /// </summary>
    public sealed class RecognizedLineItemStatistic : EntityBase
    {
        // Fields...
        private string _archiveId;
        private int _tableId;
        private int? _referenceSumFieldId;
        private decimal? _fieldSum;
        private int? _referenceSumColumnId;
        private decimal? _columnSum;
        private bool _recognized;

        #region Constructors

        /// <summary>
        /// Only the id is set here; every other property keeps its default until assigned.
        /// </summary>
        public RecognizedLineItemStatistic(int id)
        {
            this.Id = id;
        }

        #endregion Constructors

        #region Properties

        public string ArchiveId
        {
            get { return _archiveId; }
            set { _archiveId = value; }
        }
        public int TableId
        {
            get { return _tableId; }
            set { _tableId = value; }
        }
        public int? ReferenceSumFieldId
        {
            get { return _referenceSumFieldId; }
            set { _referenceSumFieldId = value; }
        }
        public decimal? FieldSum
        {
            get { return _fieldSum; }
            set { _fieldSum = value; }
        }
        public int? ReferenceSumColumnId
        {
            get { return _referenceSumColumnId; }
            set { _referenceSumColumnId = value; }
        }
        public decimal? ColumnSum
        {
            get { return _columnSum; }
            set { _columnSum = value; }
        }
        public bool Recognized
        {
            get { return _recognized; }
            set { _recognized = value; }
        }

        #endregion Properties
    }

    /// <summary>
    /// One queued statistics action for a station, client and profile; ParentId picks which working
    /// GUID of an archive is aggregated with the success or failure data.
    /// </summary>
    [Serializable]
    public class StatisticServiceQueue : EntityBase, ICloneable
    {
        /// <summary>
        /// Gets or sets the type of the action.
        /// </summary>
        /// <value>
        /// The type of the action.
        /// </value>
        public ActionType ActionType { get; set; }

        /// <summary>
        /// Gets or sets the name of the action.
        /// </summary>
        /// <value>
        /// The name of the action.
        /// </value>
        public String ActionName { get; set; }
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the working GUID.
        /// </summary>
        /// <value>
        /// The working GUID.
        /// </value>
        public Guid WorkingGuid { get; set; }

        /// <summary>
        /// Gets or sets the station id.
        /// </summary>
        /// <value>
        /// The station id.
        /// </value>
        public Guid StationId { get; set; }

        /// <summary>
        /// Gets or sets the client configuration id.
        /// </summary>
        /// <value>
        /// The client id.
        /// </value>
        public int ClientId { get; set; }

        /// <summary>
        /// Gets or sets the profile id.
        /// </summary>
        /// <value>
        /// The profile id.
        /// </value>
        public int ProfileId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public Status Status { get; set; }


        ///<summary>
        /// In case there are several working GUIDs for an archiveId in the queue, 
        /// which one will be used to aggregate with the success/failure information
        /// </summary>
        public int ParentId { get; set; }

        #region Methods

        /// <summary>
        /// Als Referenz auf dieselbe Instanz wird immer ein Value Object zurückgeliefert.
        /// Deshalb kannen die Methoden der Implementierer von ICloneable immer public sein.
        /// </summary>
        /// <returns>StatisticServiceQueue</returns>
        public object Clone()
        {
            // Copies every property except ParentId, so a clone always carries the default 0
            // there; set it on the copy if the aggregation choice must survive cloning.
            var entry = new StatisticServiceQueue();
            entry.Id = Id;
            entry.ActionType = ActionType;
            entry.ActionName = ActionName;
            entry.Date = Date;
            entry.WorkingGuid = WorkingGuid;
            entry.StationId = StationId;
            entry.ClientId = ClientId;
            entry.ProfileId = ProfileId;
            entry.Status = Status;
            return entry;
        }

        public override string ToString()
        {
            return String.Format("ActionName: {0}, ActionType: {1}, Status: {2}",
                          ActionName, ActionType, Status);
        }

        #endregion Methods
    }
    /// <summary>
    /// One archive document attached to a queue entry through StatisticQueueId, with its own status
    /// and progress.
    /// </summary>
    [Serializable]
    public class StatisticServiceQueueDocument : EntityBase, ICloneable
    {
        public string ArchiveId { get; set; }
        public int StatisticQueueId { get; set; }
        public Status Status { get; set; }

        /// <returns>StatisticServiceQueueDocument</returns>
        public object Clone()
        {
            // Progress is not copied, so a clone starts at 0 regardless of the source.
            var entry = new StatisticServiceQueueDocument();
            entry.Id = Id;
            entry.ArchiveId = ArchiveId;
            entry.StatisticQueueId = StatisticQueueId;
            entry.Status = Status;
            return entry;
        }

        public int Progress { get; set; }

        public override string ToString()
        {
            // Progress is an int, so the format prints it with two zero decimals, e.g. 42 shows as
            // "42.00%".
            return String.Format("StatisticQueueId: {0}, ArchiveId: {1}, Progress: {2:0.00}%, Status: {3}", StatisticQueueId, ArchiveId, Progress, Status);
        }
    }
    /// <summary>
    /// Per-table statistics settings, optionally narrowed to a supplier and a document type; a null
    /// SupplierId or DoctypeId leaves that narrowing unset.
    /// </summary>
    [Serializable]
    public sealed class TablesStatisticConfiguration : EntityBase
    {
        public TablesStatisticConfiguration(int id)
        {
            Id = id;
        }


        public int TableId { get; set; }
        public int? SupplierId { get; set; }
        public int ReferenceSumFieldId { get; set; }
        public int ReferenceSumColumnId { get; set; }
        public bool IgnoreForStatistic { get; set; }

        /// <summary>
        /// Inverse view of IgnoreForStatistic backed by the same flag; setting either one changes
        /// both, so persist only one of them.
        /// </summary>
        public bool IsRelevantForDecision
        {
            get
            {
                return !IgnoreForStatistic;
            }
            set
            {
                IgnoreForStatistic = !value;
            }
        }


        public int? DoctypeId { get; set; }

        public override string ToString()
        {
            // Names are passed as arguments so the text reads "TableId: 5, SupplierId: , ..." with
            // nulls printed as empty.
            return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}, {10}: {11}", "TableId", TableId, "SupplierId", SupplierId, "DoctypeId", DoctypeId, "ReferenceSumFieldId", ReferenceSumFieldId, "ReferenceSumColumnId", ReferenceSumColumnId, "IgnoreForStatistic", IgnoreForStatistic);
        }

    }
}
