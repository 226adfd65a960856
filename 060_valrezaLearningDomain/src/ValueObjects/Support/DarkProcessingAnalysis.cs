/*
 * Flat record for one ArchiveId: two setting flags, two found flags and the found values as
 * strings; nothing here keeps the flags and the strings consistent.
 */
namespace valreza.Learning.Domain.ValueObjects.Support
{
    public class DarkProcessingAnalysis
    {
        public string ArchiveId { get; set; }
        public bool SachkontoEinstellungAktiv { get; set; }
        public bool KostenstelleEinstellungAktiv { get; set; }
        public bool SachkontenGefunden { get; set; }
        public bool Kostenstellengefunden { get; set; }
        public string GefundeneSachkonten { get; set; }
        public string GefundeneKostenstellen { get; set; }
    }
}
