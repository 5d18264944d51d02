/*
 * Base class for path functions stored as ScriptableObject assets, with reflection helpers that
 * let editing code list, read and write their tunable properties. GetParams pairs each public
 * instance property that has a public setter with its DescriptAttribute text. GetRange reads this
 * namespace's RangeAttribute, and GetValue and SetValue call the accessors.
 */
namespace VelveVex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    //-------------------------------------------------------------------------
    [Serializable]
    public abstract class PathFunc : ScriptableObject
    {
        //---------------------------------------------------------------------
        public IEnumerable<KeyValuePair<PropertyInfo, string>> GetParams()
        {
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
            // GetType returns the runtime type, so the properties of the concrete subclass are
            // listed.
            var propInfoList = base.GetType().GetProperties(flags);

            foreach (PropertyInfo info in propInfoList)
            {
                // GetSetMethod() returns only a public setter, so read-only properties and those
                // with non-public setters are skipped.
                if (info.GetSetMethod() == null)
                { continue; }

                var attr = System.Attribute.GetCustomAttribute(info, typeof(DescriptAttribute)) as DescriptAttribute;
                var desc = attr == null ? string.Empty : attr.Text;

                yield return new KeyValuePair<PropertyInfo, string>(info, desc);
            }
        }

        //---------------------------------------------------------------------
        public PropertyInfo GetParam(string name)
        {
            var type = base.GetType();
            var info = type.GetProperty(name);
            return info;
        }

        //---------------------------------------------------------------------
        public bool GetRange(PropertyInfo info, ref float min, ref float max)
        {
            // Without the attribute, min and max keep their incoming values and the method returns
            // false.
            var ctrlParamAttr = System.Attribute.GetCustomAttribute(info, typeof(RangeAttribute)) as RangeAttribute;

            if (ctrlParamAttr != null)
            {
                min = ctrlParamAttr.Min;
                max = ctrlParamAttr.Max;
                return true;
            }

            return false;
        }

        //---------------------------------------------------------------------
        public T GetValue<T>(PropertyInfo info)
        {
            var val = info.GetGetMethod().Invoke(this, null);
            // The cast unboxes, so T must match the property type exactly: a float property read
            // as double throws InvalidCastException.
            return (T)val;
        }

        //---------------------------------------------------------------------
        public void SetValue(PropertyInfo info, object value)
        {
            try
            {
                var getter = info.GetSetMethod();
                getter.Invoke(this, new object[] { value });
            }
            catch (Exception e)
            {
                // Failures such as a missing setter or a value of the wrong type are logged, not
                // thrown.
                Debug.LogError(string.Format("[PathFunc] SetValue : {0} = {1}\n{2}", info, value, e));
            }
        }

        //---------------------------------------------------------------------
        protected abstract float Evaluate_(float movRate);
    }
}
