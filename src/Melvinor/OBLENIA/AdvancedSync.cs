/*
 * Defines a flag set whose bit groups encode sync states and actions, and a table that maps an
 * action applied to a state onto the following state. Each table key is an action pattern (marked
 * by isAC) ORed with a state value (marked by ST), so GetNextState only has to combine the two and
 * look them up. GotState masks the action bits off each key to see whether a state has any
 * outgoing transition. The static ToString spells out a state's component flags for debugging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melvinor.OBLENIA
{
    #region Only needed for version > 2.1

    class AdvancedSync
    {
        /// <summary>
        /// Bits 0–15 (_V) carry the V variants, bits 16–19 the FPC/FHS/DHS/SYN flags, bits 24–27
        /// the action kinds with bit 28 (isAC) marking an action, and bit 29 (ST) marks a full
        /// state; names starting with an underscore are masks.
        /// </summary>
        [Flags]
        public enum ID
        {
            NONE = 0,
            _FF = (FPC | FHS | DHS),
            FPC  = 1 << 16,
            FHS  = 1 << 17,
            DHS  = 1 << 18,
            SYN  = 1 << 19,
            isAC = 1 << 28,
            ADEL = isAC | 1 << 24,
            ASYN = isAC | 1 << 25,
            /// <summary>
            /// Covers bits 24–28, so clearing it from a key leaves only the state part.
            /// </summary>
            _AC  = isAC | 0x0F000000,
            _V   = 0xFFFF,
            V1   = 1 << 0,
            V2   = 1 << 1,
            V3   = 1 << 2,
            V4   = 1 << 3, // 8
            ST   = 1 << 29,
            S1   = ST | FPC | FHS,
            S2   = S1 | SYN,
            S3   = ST | FHS,
            S4   = ST | FPC,
            TS1  = ST | DHS | FPC | V1,
            TS2  = ST | DHS | FPC | V2,
            TS3  = ST | DHS | V1,
            QS4  = S2 | V1,
            QS3  = S2 | V2,
        }

        public class StateMap : Dictionary<ID, ID>
        {
            public StateMap() // Usage for vCalendar, vTodo
            {
                CreateLinks();
            }

            public bool GotState(ID st)
            {
                foreach (var key in Keys)
                {
                    ID sst = key & ~ID._AC;
                    if (st == sst)
                        return true;
                }
                return false;
            }
            /// <summary>
            /// Example: GetNextState(S1, ASYN) builds ASYN|S1 and yields S2; an action with no
            /// entry for that state returns the state unchanged.
            /// </summary>
            public ID GetNextState(ID st, ID a)
            {
                ID key = st | a;
                if (ContainsKey(key))
                {
                    return this[key];
                }
                return st; // State change not possible
            }

            /// <summary>
            /// Dictionary.Add throws ArgumentException on a key that is already present, so calling
            /// this a second time on a populated map throws.
            /// </summary>
            public void CreateLinks() // WiP
            {
                // All
                Add(ID.ASYN | ID.S1, ID.S2);
                Add(ID.ADEL | ID.S1, ID.TS1);

                Add(ID.ASYN | ID.S2, ID.S1);
                Add(ID.ADEL | ID.S2, ID.TS2);

                Add(ID.ASYN | ID.S3, ID.QS3);
                Add(ID.ADEL | ID.S3, ID.TS3);

                Add(ID.ASYN | ID.S4, ID.QS4);

                Add(ID.ASYN | ID.TS1, ID.S2);
                Add(ID.ADEL | ID.TS1, ID.S1);

                Add(ID.ASYN | ID.TS2, ID.S2);
                Add(ID.ADEL | ID.TS2, ID.S2);

                Add(ID.ASYN | ID.TS3, ID.QS3);
                Add(ID.ADEL | ID.TS3, ID.S3);

                Add(ID.ASYN | ID.QS3, ID.S3);
                Add(ID.ADEL | ID.QS3, ID.TS3);

                Add(ID.ASYN | ID.QS4, ID.S4);
                Add(ID.ADEL | ID.QS4, ID.S4);
            }

            public static string ToString(ID id)  // For debug
            {
                if ((id & ID.ST) == 0) // No state to be analysed
                    return id.ToString();

                StringBuilder sb = new StringBuilder();
                sb.Append(id.ToString());
                sb.Append("[");

                StringBuilder sbSt = new StringBuilder();
                foreach (ID x in Enum.GetValues(typeof(ID)))
                {
                    string str = x.ToString();
                    // Lists only members that lack the ST bit, overlap id, carry no action bit and
                    // are not masks; Enum.GetValues returns them in ascending value order, so S1
                    // prints as "S1[FPC,FHS]".
                    if ((x | ID.ST) != x)  // Remove supersets
                        if ((id & x) != 0) // Item is set
                            if ((x | ID.isAC) != x) // Remove AC states
                                if(!str.StartsWith("_")) // Skip fastflags
                                {
                                    if (sbSt.Length > 0)
                                        sbSt.Append(",");
                                    sbSt.Append(str);
                                }
                }
                sb.Append(sbSt.ToString());
                sb.Append("]");
                return sb.ToString();
            }

            public static void SelfTest()
            {
                StateMap sm = new StateMap();

                foreach (var x in sm)
                {
                }
            }



        }
    }
    #endregion
}
