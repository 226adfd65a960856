/*
 * Represents one datasource configuration for WinForms data binding: an id, a title, the
 * datasource Type and a BindingList of row display models. Id, Title and the row list raise
 * PropertyChanged only when their value changes. Add appends to whichever list DatasourceRows
 * holds at that moment.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Annotations;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public class DatasourceConfigDisplayModel : IDatasourceConfigModel, INotifyPropertyChanged
    {
        /// <summary>
        /// DatasourceType is hidden from property grids and generated grid columns, and it raises
        /// no change notification.
        /// </summary>
        [Browsable(false)]
        public Type DatasourceType { get; set; }

        private int _id;
        public int Id
        {
            get => _id;
            set
            {
                if (value == _id)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged();
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                if (value == _title)
                {
                    return;
                }
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The list starts empty, so Add works before any list is assigned.
        /// </summary>
        private BindingList<DatasourceRowConfigDisplayModel> _datasourceRows = new BindingList<DatasourceRowConfigDisplayModel>();

        public BindingList<DatasourceRowConfigDisplayModel> DatasourceRows
        {
            get => _datasourceRows;
            set
            {
                // BindingList does not override Equals, so this is a reference check. Assigning
                // the same list raises nothing, while a different list with equal contents is
                // still announced.
                if (Equals(_datasourceRows, value))
                {
                    return;
                }
                _datasourceRows = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Changes to the list contents are reported by the BindingList's own ListChanged event,
        /// not by PropertyChanged.
        /// </summary>
        public void Add(DatasourceRowConfigDisplayModel row)
        {
            DatasourceRows.Add(row);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
