using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Quasania.Core.Controllers;
using Quasania.Core.ViewModels;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// The column layout of one list view, saved as JSON in the ViewOptions row of its code.
    /// </summary>
    public class GridColumnCustomization : ViewModelBase
    {
        private ObservableCollection<GridColumnInfo> _columns;

        public GridColumnCustomization(string code, string data)
        {
            Code = code;
            var columns = string.IsNullOrEmpty(data) ? null : JsonConvert.DeserializeObject<List<GridColumnInfo>>(data);
            _columns = new ObservableCollection<GridColumnInfo>(columns ?? new List<GridColumnInfo>());
        }

        public string Code { get; }

        /// <summary>
        /// Replacing the columns tells the attached views to rebuild their columns.
        /// </summary>
        public ObservableCollection<GridColumnInfo> Columns
        {
            get => _columns;
            set
            {
                _columns = value ?? new ObservableCollection<GridColumnInfo>();
                OnPropertyChanged();
                ColumnsCollectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ColumnsCollectionChanged;

        public void UpdateProperty(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void SaveLayout()
        {
            SystemOptions.Instance.SaveViewOption(Code, JsonConvert.SerializeObject(Columns));
        }
    }
}
