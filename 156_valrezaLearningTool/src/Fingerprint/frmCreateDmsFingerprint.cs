/*
 * Creates a DMS fingerprint from the fingerprint currently selected in the training session. The
 * create button's handler first checks the selection, the typed name and whether that name is
 * already taken. It then inserts an active clone of the source fingerprint, a DmsFingerprint
 * record pointing at the clone, and copies of the source's learning fields, trained line items and
 * format data, each re-pointed to the clone.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.LearningTool.Fingerprint
{
	public partial class frmCreateDmsFingerprint : Form
	{
        public frmCreateDmsFingerprint()
		{
            InitializeComponent();
        }

        public void Initialize(WorkingObject workingObject)
        {
            
        }

        /// <summary>
        /// Ereignisbehandler für die Erstellung des DmsFp.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
	    {
	        // An id of zero or below means no usable fingerprint is selected, so nothing is
	        // written.
	        int id = TrainingSession.Instance.GetFingerprintId();
            if (id <= 0)
            {
                MessageBoxAdapter.Show("Fehler. Keine Variante für ausgewählte Datei vorhanden");
            }
            else  if (string.IsNullOrEmpty(txtDmsName.Text))
            {
                MessageBoxAdapter.Show("Bitte Namen auswählen");


            }
            else
            {
                var dmsFps = WorkingObject.Instance.MainManager.DmsFingerprintService.GetDmsFingerprints();
                // All checks run before any insert, so a rejected click writes nothing. Names are
                // compared exactly as typed: "Name" and "Name " count as different, and a name of
                // only spaces passes the empty check.
                if (dmsFps.Any(c => c.DmsName == txtDmsName.Text))
                {
                    MessageBoxAdapter.Show("DMS Fp bereitsvorhanden");
                    return;
                }

                var fp = WorkingObject.Instance.MainManager.FingerprintService.GetFingerprint(id);
                var newFp = (valreza.Learning.Domain.Entities.Recognition.Fingerprint)fp.Clone();
                newFp.Active = true;
                
                // Everything below reads newFp.Id only after this Insert, so the new records are
                // linked to the clone and not to the source fp.
                WorkingObject.Instance.MainManager.FingerprintService.Insert(newFp);

                var newDmsFp = new DmsFingerprint();
                newDmsFp.DmsName = txtDmsName.Text;
                newDmsFp.FingerprintId = newFp.Id;
                newDmsFp.Data = newFp;

                WorkingObject.Instance.MainManager.DmsFingerprintService.Insert(newDmsFp);



                var fieldDefinitions = WorkingObject.Instance.MainManager.LearningFieldService.GetAllLearningFields(fp.Id);

                // The loop copies only fields whose FingerprintId equals the source id.
                fieldDefinitions = fieldDefinitions.Where(c => c.FingerprintId == fp.Id).ToList();

                foreach (var fd in fieldDefinitions)
                {
                    // Damit insert funktioniert (entscheidend ist die Id):
                    fd.Id = -1;

                    // Anlegen als von Benutzer erstellte Felder:
                    fd.TableType = FieldtableType.UserFieldsForAnnotation;
                    fd.FingerprintId = newFp.Id;
                    fd.Active = true;

                    WorkingObject.Instance.MainManager.LearningFieldService.Insert(fd);

                }

                var lineitems = WorkingObject.Instance.MainManager.LineItemService.GetTrainedLineItemsForFingerprint(fp.Id);

                var format = WorkingObject.Instance.MainManager.LineItemService.GetFormatData(fp.Id);

                // As with the fields, Id -1 makes Insert create a new record instead of updating
                // the source one. A layout without saved format data has none to copy.
                if (format != null)
                {
                    format.Id = -1;
                    format.FingerprintId = newFp.Id;
                }

                // Each trained line item is re-pointed to the clone, activated and inserted as a
                // new record. With no line items the loop does nothing, but the format data is
                // still copied below.
                foreach ( var li in lineitems )
                {
                    li.Id = -1;
                    li.FingerprintId = newFp.Id;
                    li.Active = true;

                    WorkingObject.Instance.MainManager.LineItemService.Insert(li);
                }
                if (format != null)
                    WorkingObject.Instance.MainManager.LineItemService.Insert(format);

            }
        }
    }
}
