using System;
using System.Collections.Generic;

namespace Melvinor.Contacts
{
    /// <summary>
    /// Finds the entry whose number ends most like a caller's number (at least its last four digits).
    /// </summary>
    internal static class PhoneMatch
    {
        public static T Best<T>(IEnumerable<T> entries, Func<T, IEnumerable<string>> numbers, string phone) where T : class
        {
            // A number must score at least min(4, phone length) and never less than 1, so phone
            // "12" needs 2. Ties keep the earlier entry, and if nothing qualifies the result is
            // null.
            int need = Math.Max(1, Math.Min(4, phone.Length));
            int best = need - 1;
            T match = null;
            foreach (T entry in entries) {
                foreach (string number in numbers(entry)) {
                    int similarity = Utils.EvaluateSimilarity(phone, number);
                    if (similarity > best) {
                        best = similarity;
                        match = entry;
                    }
                }
            }
            return match;
        }
    }
}
