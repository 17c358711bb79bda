/*
 * Reflection lookups: the element type of a list type, a type's display name, all loaded types
 * with a given short name, and public generic methods found by name and optionally by their
 * leading parameter types. A miss gives null, or an empty array from GetTypeByName.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ZalveLor.Helpers
{
    public static class GenericHelper
    {
        /// <summary>
        /// 依据类对象获取List泛型类型的类对象
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetListType(Type type)
        {
            //首先判断是Obj还是列表
            foreach (Type interType in type.GetInterfaces())
            {
                // Only the interfaces the type implements are checked, not the type itself, so
                // typeof(IList<int>) returns null while List<int> and int[] both give int; with
                // several IList<> interfaces, the first one GetInterfaces reports wins.
                if (interType.IsGenericType &&
                    interType.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    return interType.GetGenericArguments()[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 依据类对象获取对象名 如果是List，则返回List中的类对象名
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetNameByType(Type type)
        {
            Type listtype = GenericHelper.GetListType(type);
            if (null == listtype)
            {
                // Example: List<Order> gives "Order", Order gives "Order", and List<int> gives
                // "Int32".
                return type.Name;
            }
            return listtype.Name;
        }

        /// <summary>
        /// 依据类名获取类对象
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public static Type[] GetTypeByName(string className)
        {
            List<Type> returnTypeList = new List<Type>();
            //遍历当前域下加载的程序集，并找到目标类名
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] modelTypes = a.GetTypes();
                for (int i = 0; i < modelTypes.Length; i++)
                {
                    // Only the short Name is compared, so classes of that name in different
                    // namespaces or assemblies all end up in the result.
                    if (modelTypes[i].Name == className)
                    {
                        returnTypeList.Add(modelTypes[i]);
                    }
                }
            }
            return returnTypeList.ToArray();
        }

        /// <summary>
        /// Prefix match by exact type equality: with parameters (string, int, bool), the list
        /// [string, int] matches, [int] does not, and an empty list matches any method. A parameter
        /// declared as a generic argument T equals only that T, never a concrete type such as int.
        /// </summary>
        public static bool MatchParameterType(ParameterInfo[] parameters, List<Type> typeList)
        {
            if (typeList.Count > parameters.Length)
            {
                return false;
            }
            //参数类型逐一匹配
            for (int i = 0; i < typeList.Count; i++)
            {
                if (typeList[i] != parameters[i].ParameterType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取泛型方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        /// <param name="typeList"></param>
        /// <returns></returns>
        public static MethodInfo GetGenericMethod(Type type, string methodName, List<Type> typeList)
        {
            //获取所有公共Generic方法
            MethodInfo[] methods = type.GetMethods();
            // GetMethods covers public instance and static methods, inherited ones included; the
            // first generic method whose name and leading parameter types match is returned.
            if (methods.Length == 0)
            {
                return null;
            }

            //获取符合方法名和参数类型的泛型方法
            foreach (var method in methods)
            {
                //泛型方法、方法名相同
                if (method.IsGenericMethod && method.Name == methodName)
                {
                    //参数类型匹配
                    if (MatchParameterType(method.GetParameters(), typeList))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取第一个名称匹配的泛型方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static MethodInfo GetGenericMethod(Type type, string methodName)
        {
            //获取所有公共Generic方法
            MethodInfo[] methods = type.GetMethods();
            if (methods.Length == 0)
            {
                return null;
            }

            //获取名称匹配的泛型方法
            foreach (var method in methods)
            {
                //泛型方法、方法名相同
                if (method.IsGenericMethod && method.Name == methodName)
                {
                    // Overloads that differ only in parameters are not told apart here; whichever
                    // comes first in GetMethods order is returned.
                    return method;
                }
            }
            return null;
        }
    }
}
