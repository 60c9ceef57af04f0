/*
 * Tags a value of any type with a PresetType for DataContract serialization. Only the two
 * DataMember properties are written, so T must itself be serializable by that serializer.
 */
using System;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using System.Runtime.Serialization;

namespace Quasania.Core.Classes
{
    [DataContract]
    public class PresetObject<T>
    {
        private PresetType _presetType;

        private T _object;

        [DataMember]
        public PresetType PresetType
        {
            get
            {
                return _presetType;
            }
            set
            {
                _presetType = value;
            }
        }

        [DataMember]
        public T Object
        {
            get
            {
                return _object;
            }
            set
            {
                _object = value;
            }
        }
    }
}
