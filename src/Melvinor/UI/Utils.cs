using System;
using System.Collections.Generic;

namespace Melvinor.UI
{
    /// <summary>
    /// Helpers to fill a list control from objects: LookUpItems makes the items, whose members named by
    /// LookUpItemDisplay and LookUpItemValue serve as DisplayMember and ValueMember.
    /// </summary>
    public static class Utils
    {
        public const string LookUpItemDisplay = "Display";
        public const string LookUpItemValue = "Value";

        public class LookUpItem<T>
        {
            public LookUpItem(string display, T value)
            {
                Display = display;
                Value = value;
            }

            public string Display { get; private set; }
            public T Value { get; private set; }

            public override string ToString()
            {
                return Display;
            }
        }

        public static class LookUpItems<T>
        {
            /// <summary>One item per object, shown by the text display gives for it.</summary>
            public static List<LookUpItem<T>> FromRange(IEnumerable<T> range, Func<T, string> display)
            {
                List<LookUpItem<T>> items = new List<LookUpItem<T>>();
                foreach (T value in range)
                    items.Add(new LookUpItem<T>(display(value), value));
                return items;
            }
        }
    }
}
