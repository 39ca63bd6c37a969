/*
 * Maps enum members to display titles and back, using each member's EnumMember Value when present
 * and its name otherwise. Members whose title is "_UNSET_" are shown as "- " and left out of
 * option lists. itemForTitle works by calling titleForItem on every member, so both directions
 * stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Radiatori
{
    public static class EnumUtils
    {
        public const string UNSET = "_UNSET_";
        public const string EMPTY_TITLE = "- ";
        public const int UNSET_INT = int.MinValue;

        /// <summary>
        /// Builds the picker options in declaration order. Example: Ripartitore.LatiInstallazione
        /// gives ["A sinistra", "A destra"] because Unset maps to "- " and is dropped.
        /// </summary>
        public static string[] allTitlesForItem<T>()
        {
            T[] itemValues = (T[])Enum.GetValues(typeof(T));
            List<string> allTitles = new List<string>();
            foreach (T item in itemValues)
            {
                var tmp = titleForItem<T>(item);
                if (tmp != EMPTY_TITLE)
                {
                    allTitles.Add(tmp);
                }
            }
            return allTitles.ToArray();
        }

        public static string titleForItem<T>(T value)
        {
            var type = typeof(T);
            // Reflection on the member name finds the EnumMember attribute. A value that matches
            // no declared member makes GetName return null, and the lookup then fails.
            var memInfo = type.GetMember(Enum.GetName(type, value));
            var attributes = memInfo[0].GetCustomAttributes(typeof(EnumMemberAttribute), false);

            var title = Enum.GetName(type, value);
            if (attributes.Length > 0)
            {
                title = ((EnumMemberAttribute)attributes[0]).Value;
            }
            if (title.Equals(UNSET))
            {
                title = EMPTY_TITLE;
            }
            return title;
        }

        /// <summary>
        /// This is a linear reverse lookup. "- " returns the member marked "_UNSET_", and an
        /// unknown title throws FormatException.
        /// </summary>
        public static T itemForTitle<T>(string title)
        {
            T[] itemValues = (T[])Enum.GetValues(typeof(T));
            foreach (T item in itemValues)
            {
                if (title.Equals(titleForItem(item)))
                {
                    return item;
                }
            }

            throw new System.FormatException();
        }

    }
}
