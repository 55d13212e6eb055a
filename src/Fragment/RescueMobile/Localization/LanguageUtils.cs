/*
 * Filters the keys of one localization sheet by prefix, either lazily as a sequence or as a count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.Localization
{
    public static class LanguageUtils
    {
        public static IEnumerable<string> GetKeysBeginningWith(string sheet, string search)
        {
            // The sequence is lazy, so Language.GetKeys runs only once the caller starts
            // enumerating.
            foreach(string key in Language.GetKeys(sheet))
            {
                if(key.StartsWith(search))
                {
                    yield return key;
                }
            }
        }

        public static int NumberOfKeysBeginningWith(string sheet, string search)
        {
            int count = 0;
            // A null prefix becomes empty here, and every key starts with an empty string, so all
            // keys are counted.
            foreach(string key in GetKeysBeginningWith(sheet, search ?? string.Empty))
            {
                count++;
            }
            return count;
        }
    }
}
