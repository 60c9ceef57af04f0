/*
 * Pairs a display name with a code string. ToString returns the name, so a list that shows items
 * by ToString displays Name while Code holds the value.
 */
namespace Quasania.Core.Classes
{
    public class LanguageObject
    {
        private string _name;

        private string _code;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
