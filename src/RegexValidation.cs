/*
 * Two WPF validation rules. RegexValidator accepts only hex digits, with an even length of at
 * least 32: 32 or 34 digits pass, 31 or 33 fail, and any non-hex character fails. BroadValidator
 * accepts the word "off", or an unsigned 16-bit number of at least 5: "4" fails, "5" and "65535"
 * pass, and "65536" fails to parse.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace VALSAVIK
{
    public class RegexValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null || value.ToString() == string.Empty)
                return new ValidationResult(false, "No text");

            // The value must be a string; any other non-null type throws on this cast.
            string sText = (string)value;
            const string pattern = @"\A\b[0-9a-fA-F]+\b\Z";
            if (!Regex.IsMatch(sText, pattern) || sText.Length % 2 != 0 || sText.Length < 32)
                return new ValidationResult(false, "Error text");
            return new ValidationResult(true, null);
        }
    }

    public class BroadValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Empty text is rejected before the "off" check; a non-string value throws on the
            // cast.
            if (string.IsNullOrEmpty((string)value))
                return new ValidationResult(false, "Customer name is mandatory.");
            if (value.Equals("off")) return ValidationResult.ValidResult;
            ushort val;
            if (!ushort.TryParse((string)value, out val) || val > 65535 || val < 5)
                return new ValidationResult(false, "Please enter only numbers/decimals or number <5,65535>.");
            return new ValidationResult(true, null);
        }
    }


}
