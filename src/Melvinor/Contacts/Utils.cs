/*
 * Scores how closely two phone-number strings match by counting equal characters from their ends,
 * after removing spaces, parentheses, '#', '+' and 'R'.
 */
using System;

namespace Melvinor.Contacts
{
    public static class Utils
    {
        public static int EvaluateSimilarity(string n1, string n2)
        {
            if (String.IsNullOrEmpty(n1) || String.IsNullOrEmpty(n2))
                return 0;

            // normalize
            n1 = n1.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("#", "").Replace("+", "").Replace("R", "");
            n2 = n2.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("#", "").Replace("+", "").Replace("R", "");

            int n = Math.Min(n1.Length, n2.Length);
            if (n == 0)
                return 0;

            int similarity = 0;
            // Example: "+1 (555) 123-4567" against "4567" gives 4, because the hyphen is kept but
            // is never reached; a mismatch in the last character gives 0.
            for (int i = 1; i <= n; i++)
            {
                if (n1[n1.Length - i] != n2[n2.Length - i])
                    break;
                similarity++;
            }
            return similarity;
        }
    }
}
