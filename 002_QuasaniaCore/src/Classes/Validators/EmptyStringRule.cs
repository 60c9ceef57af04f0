using System;
using System.Globalization;
using System.Windows.Controls;
using Quasania.Core.Managers;

namespace Quasania.Core.Classes.Validators
{
    /// <summary>
    /// Rejects null, empty text and the two localized placeholder strings for empty template
    /// properties.
    /// </summary>
    public class EmptyStringRule : ValidationRule
    {
        /// <summary>
        /// Verifies that something was entered in the control 
        /// </summary>
        /// <param name="value">Value to be checked </param>
        /// <param name="cultureInfo">Cultur information (not used) </param>
        /// <returns>returns a validation result obj that tells whether the control has data in it</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // make sure the value isn't null 
            if (value is null)
                return new ValidationResult(false, "Field is empty");
            else
            {
                //set up a temp string to make sure there's some data in the string
                string strTemp = value.ToString();

                if (strTemp != null)
                {
                    // Placeholder text counts as empty, compared without regard to case.
                    if (strTemp.Equals(ResourceManager.Instance.GetString("LNG_EMPTY_TEMPLATE_PROPERTY_DEFAULT"), StringComparison.OrdinalIgnoreCase)
                        || strTemp.Equals(ResourceManager.Instance.GetString("LNG_EMPTY_TEMPLATE_PROPERTY"), StringComparison.OrdinalIgnoreCase))
                        strTemp = "";
                }

                // return a validation result if there's an error string length == 0
                if (!string.IsNullOrEmpty(strTemp))
                    return ValidationResult.ValidResult;
                else
                    return new ValidationResult(false, "Field is empty");
            }
        }
    }
}
