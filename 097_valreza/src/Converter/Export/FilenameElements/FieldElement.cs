/*
 * A name element that inserts the text of a recognised index field into the name. At run time it
 * resolves IFieldService from the shared Ninject kernel, loads the field by FieldId, and reads the
 * value stored under that field's name in the package's index information. Fieldname is kept for
 * display and comparison only; the lookup uses the name the service returns.
 */
#region

using System;
using valreza.Import.Export;
using valreza.Learning.Core.IServices;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Converter.Export.NameElements;
using Ninject;

#endregion

namespace valreza.Converter.Export.FilenameElements
{
    [Serializable]
    public class FieldElement : ElementBase
    {
        #region Properties

        public string Fieldname
        {
            get { return _fieldname; }
            set { _fieldname = value; }
        }
        /// <summary>
        /// ToString shows this text until a field is chosen, as long as no sample text is set.
        /// </summary>
        private string _fieldname = "Kein Feld ausgewählt";
        public int FieldId { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// FieldId 0 or below gives an empty string, and an id the service does not know throws an
        /// ArgumentException. A known field that is absent from the package's FieldCollection also
        /// gives an empty string.
        /// </summary>
        public override string GetElement(Import.FilePackage package, Import.PackageFile file, Import.PackageFilePage page)
        {
            if (FieldId > 0)
            {
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                Field field = fieldService.GetField(FieldId);
                if (field == null) throw new ArgumentException("Ein Feld mit der Id " + FieldId + " existiert nicht");

                if (package.IndexInformations.FieldCollection.ContainsKey(field.Name))
                {
                    return package.IndexInformations.FieldCollection[field.Name].Text;
                }
            }
            return string.Empty;
        }
        #endregion

        #region Overrides of ElementBase

        public override object Clone()
        {
            var ret = new FieldElement();
            WriteDataTo(ret);
            return ret;
        }

        public void WriteDataTo(FieldElement other)
        {
            other.UseCounter = UseCounter;
            other.Fieldname = Fieldname;
            other.FieldId = FieldId;
            if (Counter != null) other.Counter = (INameElement)Counter.Clone();
        }

        public override string ToString()
        {
            var tmp = base.ToString();
            if (tmp != "") return tmp;
            return Fieldname;
        }

        public override bool CompareTo(INameElement other)
        {
            if (!base.CompareTo(other)) return false;
            var tmp = other as FieldElement;
            return tmp.Fieldname == Fieldname && tmp.FieldId == FieldId;
        }
        #endregion
    }
}
