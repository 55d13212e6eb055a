/*
 * Maps exact runtime types to values with a fallback default. Lookups by generic argument or by
 * Type return the stored value, or DefaultValue when the type has no entry. TType constrains only
 * the generic setters and getters; the Type overloads and Add accept any type. Add, together with
 * the enumerable interface, makes collection-initializer syntax work.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Provides dictionary for setting the initial values for particular type.
    /// </summary>
    public class SettingsDictionary<TType, TValue> : IEnumerable<KeyValuePair<Type, TValue>>
    {
        /// <summary>
        /// Keyed by exact type, so a subclass does not inherit its base class's entry.
        /// </summary>
        private readonly Dictionary<Type, TValue> _dict = new Dictionary<Type, TValue>();


        public SettingsDictionary()
        {
            // default(TValue) is 0 for numbers and null for reference types.
            DefaultValue = default (TValue);
        }

        public SettingsDictionary(TValue defaultValue)
        {
            DefaultValue = defaultValue;
        }


        /// <summary>
        /// A foreach over the typed interface yields KeyValuePair items, while the public
        /// GetEnumerator returns them untyped.
        /// </summary>
        IEnumerator<KeyValuePair<Type, TValue>> IEnumerable<KeyValuePair<Type, TValue>>.GetEnumerator()
        {
            return _dict.GetEnumerator();
        }


        public TValue DefaultValue { get; set; }


        public void SetValue<T>(TValue value) where T : TType
        {
            // Overwrites any existing entry.
            _dict[typeof (T)] = value;
        }

        public void SetValue(Type type, TValue value)
        {
            _dict[type] = value;
        }

        public TValue GetValue<T>() where T : TType
        {
            TValue value;
            if (_dict.TryGetValue(typeof (T), out value))
            {
                return value;
            }
            return DefaultValue;

        }
        public TValue GetValue(Type t)
        {
            TValue value;
            if (_dict.TryGetValue(t, out value))
            {
                return value;
            }
            return DefaultValue;
        }

        public void ResetValue<T>() where T : TType
        {
            // Later lookups return DefaultValue; removing a type that has no entry does nothing.
            _dict.Remove(typeof (T));
        }


        public IEnumerator GetEnumerator()
        {
            return _dict.GetEnumerator();
        }


        public void Add(Type t, TValue value)
        {
            // Throws on a duplicate type, unlike SetValue.
            _dict.Add(t, value);
        }
    }
}
