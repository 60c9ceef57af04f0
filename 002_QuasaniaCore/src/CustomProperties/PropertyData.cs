/*
 * Holds a System.Type paired with a display name. Both properties read and write their backing
 * fields without checks.
 */
namespace Quasania.Core.CustomProperties
{
    public class PropertyData
    {
        private System.Type _type;
        private string _displayName;

        public System.Type Type
        {
            get => _type;
            set => _type = value;
        }

        public string DisplayName
        {
            get => _displayName;
            set => _displayName = value;
        }

    }
}
