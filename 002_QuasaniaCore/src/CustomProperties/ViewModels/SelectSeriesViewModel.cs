/*
 * Backs a series picker. Init fills SeriesCollection with a DoubleSeries, then adds one entry for
 * each IndicatorBase subclass in the custom build assembly. It also registers property-grid
 * definitions for every property marked with QuasaniaPropertyAttribute, next to the SelectedSeries
 * definition added by the constructor. Indicator types start as TempObjectType placeholders. They
 * are created through the DataCalcContext only when selected, and each one replaces its
 * placeholder in place. Select then picks the entry whose type matches the current value, so Init
 * must run first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;
using Quasania.Core.Attributes;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace Quasania.Core.CustomProperties.ViewModels
{
    public class SelectSeriesViewModel : INotifyPropertyChanged
    {
        private PropertyDefinitionCollection _propertyDefinitionCollection;
        private ObservableCollection<object> _seriesCollection;
        private readonly DataCalcContext _dataCalcContext;

        #region Properties

        public PropertyDefinitionCollection PropertyDefinitionCollection
        {
            get => _propertyDefinitionCollection;
            set => _propertyDefinitionCollection= value;
        }

        public ObservableCollection<object> SeriesCollection
        {
            get => _seriesCollection;
            set => _seriesCollection = value;
        }

        private object _selectedSeries;

        public object SelectedSeries
        {
            get => _selectedSeries;
            set
            {
                if (value != _selectedSeries)
                {
                    // A placeholder is swapped for a real indicator here, so SelectedSeries never
                    // holds a TempObjectType.
                    if (value is TempObjectType to)
                    {
                        _selectedSeries = GetIndicator(to);
                    }
                    else
                    {
                        _selectedSeries = value;
                    }
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        public SelectSeriesViewModel(DataCalcContext dataCalcContext)
        {
            _dataCalcContext = dataCalcContext;
            SeriesCollection = new ObservableCollection<object>();
            PropertyDefinitionCollection = new PropertyDefinitionCollection();
            PropertyDefinitionCollection.Add(
                new PropertyDefinition
                {
                    TargetProperties = { "SelectedSeries" },
                });
        }

        public void Init(object value)
        {
            // Only the series are cleared, so PropertyDefinitionCollection keeps entries from
            // earlier calls.
            SeriesCollection.Clear();
            var flag = false;
            var valueType = value.GetType();
            // A DoubleSeries value takes the first slot as a clone, not as the value itself. Any
            // other value gets a new empty DoubleSeries there, and flag marks that the value may
            // match one of the indicator types below.
            if (value is DoubleSeries ds)
            {
                SeriesCollection.Add(ds.Clone());
            }
            else
            {
                flag = true;
                SeriesCollection.Add(new DoubleSeries(_dataCalcContext));
            }

            var assembly = BuildController.Instance.CustomAssembly;
            var baseType = typeof(IndicatorBase);
            // IsSubclassOf excludes IndexBase itself but matches indirect subclasses.
            var types = assembly.GetTypes().Where(a => a.IsSubclassOf(baseType));
            var properties = Enumerable.Empty<string>();

            foreach (var type in types)
            {
                var p = type.GetProperties().Where(a =>
                    Attribute.IsDefined(a, typeof(QuasaniaPropertyAttribute))).Select(a => a.Name);
                // Union keeps each property name once. For example, if two indicator types both
                // declare "Period", only one definition is added.
                properties = properties.Union(p);
                // есл выбранная серия совпадает с данным типом — то прописываем 
                if (flag && type == valueType)
                {
                    // The matching value is cloned into its type's slot, so its current settings
                    // are shown instead of a blank placeholder.
                    var indicator = (IndicatorBase)(value as ICloneable).Clone();
                    SeriesCollection.Add(indicator);
                }
                else
                {
                    SeriesCollection.Add(new TempObjectType(type));
                }
            }

            foreach (var property in properties)
            {
                PropertyDefinitionCollection.Add(
                    new PropertyDefinition
                    {
                        TargetProperties = { property },
                    });

            }
        }

        private object GetIndicator(TempObjectType temp)
        {
            // The placeholder's position is reused, so the new indicator stays at the same place
            // in the list.
            var index = SeriesCollection.IndexOf(temp);
            var indicator = _dataCalcContext.CreateIndicator(temp.Type);
            SeriesCollection[index] = indicator;
            return indicator;
        }

        public void Select(object value)
        {
            if (value is IndicatorBase indicator)
            {
                // Matches on exact runtime type, and the result is null when no entry has that
                // type.
                SelectedSeries = SeriesCollection.FirstOrDefault(a => a.GetType() == value.GetType());
            }
            else
            {
                // For a DoubleSeries or any non-indicator value, the first entry is selected,
                // which after Init is the DoubleSeries slot.
                SelectedSeries = SeriesCollection.FirstOrDefault();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
