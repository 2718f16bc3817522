/*
 * Maps a contact group to a display title: group ids ending in one of four fixed suffixes get a
 * wording string, and any other group returns its own Title.
 */
using System;
using Google.Contacts;
using Oblenia.Wording;

namespace Oblenia.GoogleContacts.Helpers
{
    /// <summary>
    /// Helper class for groups translation
    /// </summary>
    public static class GroupsTranslatorHelper
    {
        public static string Translate(Group group)
        {
            // The suffix checks run in order and the first match wins; both group and its Id must
            // be non-null.
            if (group.Id.EndsWith("base/f"))
            {
                return CommonWording.UI_GC_GROUP_COWORKERS;
            }
            else if (group.Id.EndsWith("base/6"))
            {
                return CommonWording.UI_GC_GROUP_MY_CONTACTS;
            }
            else if (group.Id.EndsWith("base/d"))
            {
                return CommonWording.UI_GC_GROUP_FRIENDS;
            }
            else if (group.Id.EndsWith("base/e"))
            {
                return CommonWording.UI_GC_GROUP_FAMILY;
            }
            return group.Title;
        }
    }
}
