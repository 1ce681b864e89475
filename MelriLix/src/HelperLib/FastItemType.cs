/*
 * Holds a text string tagged with a FastEnum kind.
 */
using System;

namespace HelperLib
{
    public enum FastEnum
    {
        Text,
        ContactType,
        Add
    }

    public class FastItemType
    {
        public String Text;
        /// <summary>
        /// Defaults to Text, the first member.
        /// </summary>
        public FastEnum ElemtntType;

        public FastItemType()
        {
        }
    }
}
