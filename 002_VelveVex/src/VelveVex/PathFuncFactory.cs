/*
 * Finds, creates and copies PathFunc instances. GetFuncTypes is lazy: each enumeration scans every
 * loaded module of every loaded assembly and skips types marked Obsolete. Create goes through
 * ScriptableObject.CreateInstance, and Clone returns null for null or an Instantiate copy
 * otherwise.
 */
namespace VelveVex
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    //-------------------------------------------------------------------------
    public static class PathFuncFactory
    {
        //---------------------------------------------------------------------
        public static IEnumerable<Type> GetFuncTypes<T>() where T : PathFunc
        {
            // IsSubclassOf is false for T itself, so only descendants are yielded; abstract
            // descendants are not filtered out.
            TypeFilter myTypeFilter = new TypeFilter((Type type, object filterCriteria) => type.IsSubclassOf(typeof(T)));
            var asmList = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var asm in asmList)
            {
                var modules = asm.GetLoadedModules();
                foreach (var mod in modules)
                {
                    var typeList = mod.FindTypes(myTypeFilter, null);
                    foreach (var type in typeList)
                    {
                        var obsAttr = System.Attribute.GetCustomAttribute(type, typeof(ObsoleteAttribute));
                        if (obsAttr == null)
                        {
                            yield return type;
                        }
                    }
                }
            }
        }

        //---------------------------------------------------------------------
        public static PathFunc Create(Type type)
        {
            // The as cast gives null when the created object is not a PathFunc.
            return ScriptableObject.CreateInstance(type) as PathFunc;
        }

        //---------------------------------------------------------------------
        public static PathFunc Create<T>() where T : PathFunc, new()
        {
            return ScriptableObject.CreateInstance<T>();
        }

        //---------------------------------------------------------------------
        public static PathFunc Clone(PathFunc src)
        {
            if (src == null)
            {
                return null;
            }

            // Instantiate makes a separate object, so editing the clone leaves the source
            // untouched.
            return UnityEngine.Object.Instantiate(src) as PathFunc;
        }
    }
}
