// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (Quasania.Core: InstrumentWindow, OrderWindow, CustomDoubleEditor, DataSeriesEditor,
// IsExpandablePropertyConverter, the template selectors); not the library's code.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// One row of a property grid: a property of <see cref="Instance"/>, read and written through
    /// its descriptor. An expanded row lists the properties of its value as child rows.
    /// </summary>
    public class PropertyItem : INotifyPropertyChanged
    {
        #region Members

        private readonly object _instance;
        private readonly PropertyDescriptor _propertyDescriptor;
        private readonly ObservableCollection<PropertyItem> _properties = new ObservableCollection<PropertyItem>();
        private bool _isExpanded;
        private FrameworkElement _editor;
        private bool _editorResolved;

        #endregion

        #region Constructors

        public PropertyItem( object instance, PropertyDescriptor propertyDescriptor )
        {
            if( propertyDescriptor == null )
                throw new ArgumentNullException( nameof( propertyDescriptor ) );

            _instance = instance;
            _propertyDescriptor = propertyDescriptor;

            var notifier = instance as INotifyPropertyChanged;
            if( notifier != null )
            {
                notifier.PropertyChanged += OnInstancePropertyChanged;
            }
        }

        #endregion

        #region Properties

        public object Instance
        {
            get
            {
                return _instance;
            }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return _propertyDescriptor;
            }
        }

        public Type PropertyType
        {
            get
            {
                return _propertyDescriptor.PropertyType;
            }
        }

        public string DisplayName
        {
            get
            {
                return _propertyDescriptor.DisplayName;
            }
        }

        public string Description
        {
            get
            {
                return _propertyDescriptor.Description;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _propertyDescriptor.IsReadOnly;
            }
        }

        /// <summary>
        /// The property's current value. A value of another type (text typed into a box) is turned
        /// into the property's type by its converter; a text that does not convert throws, so a
        /// binding with ValidatesOnExceptions shows the error and keeps the old value.
        /// </summary>
        public object Value
        {
            get
            {
                return _propertyDescriptor.GetValue( _instance );
            }
            set
            {
                var type = this.PropertyType;
                if( value != null && type != null && !type.IsInstanceOfType( value ) )
                {
                    var converter = _propertyDescriptor.Converter;
                    if( value is string text && converter != null && converter.CanConvertFrom( typeof( string ) ) )
                    {
                        value = converter.ConvertFromInvariantString( text );
                    }
                    else
                    {
                        value = Convert.ChangeType( value, Nullable.GetUnderlyingType( type ) ?? type, System.Globalization.CultureInfo.InvariantCulture );
                    }
                }

                _propertyDescriptor.SetValue( _instance, value );
                this.OnValueChanged();
            }
        }

        /// <summary>
        /// True when the property carries ExpandableObjectAttribute or its converter is an
        /// ExpandableObjectConverter.
        /// </summary>
        public bool IsExpandable
        {
            get
            {
                return _propertyDescriptor.Attributes[ typeof( ExpandableObjectAttribute ) ] != null
                  || _propertyDescriptor.Converter is ExpandableObjectConverter;
            }
        }

        /// <summary>
        /// Expanding fills <see cref="Properties"/> with the rows of the value; collapsing clears
        /// them.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if( _isExpanded == value )
                    return;

                _isExpanded = value;
                this.RefreshProperties();
                this.OnPropertyChanged( nameof( IsExpanded ) );
            }
        }

        public ObservableCollection<PropertyItem> Properties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// The element an ITypeEditor named by the property's EditorAttribute returns; null when the
        /// property has no such editor.
        /// </summary>
        public FrameworkElement Editor
        {
            get
            {
                if( !_editorResolved )
                {
                    _editorResolved = true;
                    _editor = this.ResolveEditor();
                }
                return _editor;
            }
        }

        #endregion

        #region Private Methods

        private FrameworkElement ResolveEditor()
        {
            foreach( Attribute attribute in _propertyDescriptor.Attributes )
            {
                var editorAttribute = attribute as EditorAttribute;
                if( editorAttribute == null )
                    continue;

                var editorType = Type.GetType( editorAttribute.EditorTypeName );
                if( editorType != null && typeof( ITypeEditor ).IsAssignableFrom( editorType ) )
                {
                    var typeEditor = ( ITypeEditor )Activator.CreateInstance( editorType );
                    return typeEditor.ResolveEditor( this );
                }
            }
            return null;
        }

        private void RefreshProperties()
        {
            _properties.Clear();
            if( !_isExpanded )
                return;

            foreach( var item in PropertyGrid.CreatePropertyItems( this.Value ) )
            {
                _properties.Add( item );
            }
        }

        private void OnValueChanged()
        {
            this.OnPropertyChanged( nameof( Value ) );
            this.RefreshProperties();
        }

        private void OnInstancePropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( string.IsNullOrEmpty( e.PropertyName ) || e.PropertyName == _propertyDescriptor.Name )
            {
                this.OnValueChanged();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged( string propertyName )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        #endregion
    }
}
