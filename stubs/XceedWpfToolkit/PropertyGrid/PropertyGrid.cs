// Stand-in for the Extended WPF Toolkit control of the same name, written from the callers of its
// rows and definitions in this tree (Quasania.Core: SelectSeriesViewModel, the property windows and
// template selectors); not the library's code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Shows the properties of <see cref="SelectedObject"/> as rows (<see cref="Properties"/>).
    /// With AutoGenerateProperties every browsable property is a row; without it only the
    /// properties named in <see cref="PropertyDefinitions"/>, in their order.
    /// </summary>
    public class PropertyGrid : Control
    {
        #region Members

        private readonly ObservableCollection<PropertyItem> _properties = new ObservableCollection<PropertyItem>();

        #endregion

        #region Constructors

        static PropertyGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( PropertyGrid ), new FrameworkPropertyMetadata( typeof( PropertyGrid ) ) );
        }

        #endregion

        #region Properties

        #region SelectedObject

        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register( "SelectedObject", typeof( object ), typeof( PropertyGrid ), new UIPropertyMetadata( null, OnRowsSourceChanged ) );

        public object SelectedObject
        {
            get
            {
                return GetValue( SelectedObjectProperty );
            }
            set
            {
                SetValue( SelectedObjectProperty, value );
            }
        }

        #endregion

        #region AutoGenerateProperties

        public static readonly DependencyProperty AutoGeneratePropertiesProperty =
            DependencyProperty.Register( "AutoGenerateProperties", typeof( bool ), typeof( PropertyGrid ), new UIPropertyMetadata( true, OnRowsSourceChanged ) );

        public bool AutoGenerateProperties
        {
            get
            {
                return ( bool )GetValue( AutoGeneratePropertiesProperty );
            }
            set
            {
                SetValue( AutoGeneratePropertiesProperty, value );
            }
        }

        #endregion

        #region PropertyDefinitions

        public static readonly DependencyProperty PropertyDefinitionsProperty =
            DependencyProperty.Register( "PropertyDefinitions", typeof( PropertyDefinitionCollection ), typeof( PropertyGrid ), new UIPropertyMetadata( null, OnPropertyDefinitionsChanged ) );

        public PropertyDefinitionCollection PropertyDefinitions
        {
            get
            {
                return ( PropertyDefinitionCollection )GetValue( PropertyDefinitionsProperty );
            }
            set
            {
                SetValue( PropertyDefinitionsProperty, value );
            }
        }

        private static void OnPropertyDefinitionsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var grid = ( PropertyGrid )d;
            var oldDefinitions = e.OldValue as PropertyDefinitionCollection;
            if( oldDefinitions != null )
            {
                oldDefinitions.CollectionChanged -= grid.OnDefinitionsCollectionChanged;
            }
            var newDefinitions = e.NewValue as PropertyDefinitionCollection;
            if( newDefinitions != null )
            {
                newDefinitions.CollectionChanged += grid.OnDefinitionsCollectionChanged;
            }
            grid.UpdateProperties();
        }

        private void OnDefinitionsCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            this.UpdateProperties();
        }

        #endregion

        #region ItemTemplateSelector

        /// <summary>
        /// Chooses the template of each row (for example a plain and an expandable one).
        /// </summary>
        public static readonly DependencyProperty ItemTemplateSelectorProperty =
            DependencyProperty.Register( "ItemTemplateSelector", typeof( DataTemplateSelector ), typeof( PropertyGrid ), new UIPropertyMetadata( null ) );

        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                return ( DataTemplateSelector )GetValue( ItemTemplateSelectorProperty );
            }
            set
            {
                SetValue( ItemTemplateSelectorProperty, value );
            }
        }

        #endregion

        public ObservableCollection<PropertyItem> Properties
        {
            get
            {
                return _properties;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The rows of an object's browsable properties, sorted by display name; none for null.
        /// </summary>
        internal static IEnumerable<PropertyItem> CreatePropertyItems( object instance )
        {
            if( instance == null )
                return Enumerable.Empty<PropertyItem>();

            return TypeDescriptor.GetProperties( instance )
              .Cast<PropertyDescriptor>()
              .Where( p => p.IsBrowsable )
              .OrderBy( p => p.DisplayName )
              .Select( p => new PropertyItem( instance, p ) )
              .ToList();
        }

        private static void OnRowsSourceChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( ( PropertyGrid )d ).UpdateProperties();
        }

        private void UpdateProperties()
        {
            _properties.Clear();
            var instance = this.SelectedObject;
            if( instance == null )
                return;

            if( this.AutoGenerateProperties )
            {
                foreach( var item in CreatePropertyItems( instance ) )
                {
                    _properties.Add( item );
                }
                return;
            }

            var definitions = this.PropertyDefinitions;
            if( definitions == null )
                return;

            var descriptors = TypeDescriptor.GetProperties( instance );
            var added = new HashSet<string>();
            // Only string entries are matched here, by exact, case-sensitive property name. A Type
            // in TargetProperties selects nothing in this stub, whereas the Extended WPF Toolkit
            // grid uses a Type entry to pick every property of that type.
            foreach( var name in definitions.SelectMany( d => d.TargetProperties ).Select( t => t as string ) )
            {
                var descriptor = name != null ? descriptors.Find( name, false ) : null;
                if( descriptor != null && added.Add( name ) )
                {
                    _properties.Add( new PropertyItem( instance, descriptor ) );
                }
            }
        }

        #endregion
    }
}
