/*
 * Lets a list appear in the Xceed property grid as an expandable object. Each element becomes a
 * pseudo-property named Item1, Item2 and so on. Its get and set go straight to the list by index,
 * and it is marked expandable so that nested objects can be opened. The other type-descriptor
 * queries fall back to the default reflection answers. ToString supplies "(Collection)" as the
 * collapsed text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Quasania.Core.CustomProperties
{
    public class ExpandableList<T>:List<T>,ICustomTypeDescriptor
    {
        /// <summary>
        /// The collection is rebuilt from the current Count on each call, so items added or removed
        /// show up on the next query. An empty list gives an empty collection.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            PropertyDescriptorCollection propertyDescriptorCollection = new PropertyDescriptorCollection(null);
            for (int i = 0; i < Count; i++)
            {
                propertyDescriptorCollection.Add(new ListItemPropertyDescriptor<T>(this, i));
            }
            return propertyDescriptorCollection;
        }

        public override string ToString()
        {
            return "(Collection)";
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true bypasses this class's own ICustomTypeDescriptor, so the call does not
            // loop back into these methods.
            return TypeDescriptor.GetAttributes(this, true);
        }
        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, noCustomTypeDesc: true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, noCustomTypeDesc: true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, noCustomTypeDesc: true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, noCustomTypeDesc: true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, noCustomTypeDesc: true);
        }

        object ICustomTypeDescriptor.GetEditor(System.Type a)
        {
            return TypeDescriptor.GetEditor(this, a, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] a)
        {
            return TypeDescriptor.GetEvents(this, a, noCustomTypeDesc: true);
        }

        /// <summary>
        /// The filtered overload returns the list type's ordinary reflected properties, not the
        /// per-item descriptors. Only the parameterless overload lists the items.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] a)
        {
            return TypeDescriptor.GetProperties(this, a, noCustomTypeDesc: true);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor a)
        {
            // The list is reported as the owner of every property, so the grid hands the list to
            // the item descriptors as their component.
            return this;
        }
    }

    /// <summary>
    /// Describes one list slot by its owning list and zero-based index. The display name is
    /// one-based, so index 0 is named "Item1".
    /// </summary>
    public class ListItemPropertyDescriptor<T> : PropertyDescriptor
    {
        private readonly List<T> _owner;

        private readonly int _index;

        public ListItemPropertyDescriptor(List<T> owner, int index)
            :base("Item" + (index + 1).ToString(), null)
        {
            this._owner = owner;
            _index = index;
        }

        public override AttributeCollection Attributes
        {
            get
            {
                AttributeCollection attributeCollection = TypeDescriptor.GetAttributes(GetValue(null), noCustomTypeDesc: false);
                // If the item's attributes already mark it expandable, they are returned as they
                // are. Otherwise a copy with ExpandableObjectAttribute appended is returned, so
                // every item row can be expanded.
                if (attributeCollection.OfType<ExpandableObjectAttribute>().Any((ExpandableObjectAttribute a) => true))
                {
                    return attributeCollection;
                }
                Attribute[] array = new Attribute[attributeCollection.Count + 1];
                attributeCollection.CopyTo(array, 0);
                array[array.Length - 1] = new ExpandableObjectAttribute();
                return new AttributeCollection(array);
            }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// The component is ignored, and the element is read from the list at each call, so it
        /// reflects the list's current contents.
        /// </summary>
        public override object GetValue(object component)
        {
            T val = this.Value;
            return val;
        }

        private T Value => _owner[_index];

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            // The cast to T throws InvalidCastException for a value of another type.
            _owner[_index] = (T)value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override System.Type ComponentType => _owner.GetType();

        public override bool IsReadOnly => false;

        public override System.Type PropertyType
        {
            get
            {
                T val = Value;
                // Gives the runtime type of the current element, so in a list of a base type each
                // row shows its actual derived type. A null element gives null.
                return val?.GetType();
            }
        }
    }

}
