using System.Text.RegularExpressions;

namespace LiveCapture.TaxCodeUtils
{
    /// <summary>
    /// Checks an Italian tax code (codice fiscale) before it is sent: 16 characters in the layout
    /// surname, name, year, month letter, day, place, control letter (digits may be replaced by
    /// the letters LMNPQRSTUV), and a control letter that matches the other fifteen.
    /// </summary>
    public class TaxCodeVerify
    {
        private static readonly Regex Layout = new Regex(
            "^[A-Z]{6}[0-9LMNPQRSTUV]{2}[ABCDEHLMPRST][0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{3}[A-Z]$");

        // Values of the characters in odd places (1st, 3rd, ...), for 0-9 and A-Z alike.
        private static readonly int[] OddValues = { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23 };

        public bool IsValidTaxCode(string taxCode)
        {
            if (taxCode == null) return false;
            var code = taxCode.Trim().ToUpperInvariant();
            if (!Layout.IsMatch(code)) return false;

            var sum = 0;
            for (var i = 0; i < 15; i++)
            {
                var c = code[i];
                var index = char.IsDigit(c) ? c - '0' : c - 'A';
                sum += i % 2 == 0 ? OddValues[index] : index;
            }
            return code[15] == (char)('A' + sum % 26);
        }
    }
}
