using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Dynamic object whose members are looked up by name. Getters receive Key and setters receive
    /// the entity itself.
    /// </summary>
    public class DynamicEntity<T> : DynamicObject, INotifyPropertyChanged
    {
        internal T Key;
        internal Dictionary<string, Func<T, object>> GetFuncs;
        internal Dictionary<string, Action<object, object>> SetFuncs;

        public DynamicEntity(T key, Dictionary<string, Func<T, object>> getFuncs, Dictionary<string, Action<object, object>> setFuncs)
        {
            Key = key;
            GetFuncs = getFuncs;
            SetFuncs = setFuncs;
        }

        private event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Implemented explicitly, so handlers attach only through the INotifyPropertyChanged
        /// interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// The method is called when a property is read.
        /// Invoked get memeber function to get value
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            try
            {
                // An unknown name or a throwing getter falls back to the base class, which returns
                // false. The dynamic call site then throws RuntimeBinderException.
                result = GetFuncs[binder.Name].Invoke(Key);
                return true;
            }
            catch (Exception)
            {
                return base.TryGetMember(binder, out result);
            }
        }

        /// <summary>
        ///  The method is called when a property is assigned.
        /// Invoked set memeber function to get value
        /// </summary>
        /// <param name="binder"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            var name = binder.Name;

            // A name without a setter is ignored silently. The change is still announced and true
            // returned, so an assignment never fails.
            if (SetFuncs.ContainsKey(name))
            {
                SetFuncs[name].Invoke(this, value);
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

            return true;
        }
    }
}
