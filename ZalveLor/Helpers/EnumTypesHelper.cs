/*
 * Converts enum values to display text and back. A value's text is its DescriptionAttribute,
 * falling back to its name. ConvertBack returns the first member that matches a string by name
 * (case-insensitive) or by exact description. Failures are logged through Logger.Default and
 * turned into null, an empty string or default(T).
 */
using Mcl.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// dtype转换
    /// </summary>
    public class EnumTypesHelper
    {

        public static List<T> GetEnumList<T>()
        {
            try
            {
                // Enum.GetValues throws for a non-enum T, so that case is logged and returns null.
                return Enum.GetValues(typeof(T)).Cast<T>().ToList();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex, "GetEnumList");
                return null;
            }
        }

        public static string GetDescription(object value)
        {
            // A value whose ToString names no field, such as an undefined number or a combination
            // of flags, gives no FieldInfo and yields null.
            FieldInfo finfo = value.GetType().GetField(value.ToString());
            if (finfo != null)
            {
                System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])finfo.GetCustomAttributes(
            typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attributes.Length == 0 || string.IsNullOrEmpty(attributes[0].Description))
                {
                    return value.ToString();
                }
                return attributes[0].Description;
            }
            return null;
        }

        /// <summary>
        /// 依据Value值获取枚举的描述
        /// </summary>
        /// <param name="value">枚举值</param>
        /// <returns></returns>
        public static string Convert(object value)
        {
            try
            {
                return GetDescription(value);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex, "EnumTypesHelper Convert");
                return string.Empty;
            }
        }

        public static T ConvertBack<T>(string value)
        {
            try
            {
                //获取列表
                var liEnum = GetEnumList<T>();
                for (int i = 0; i < liEnum.Count; i++)
                {
                    //Name
                    if (liEnum[i].ToString().ToLower() == value.ToLower())
                    {
                        return liEnum[i];
                    }
                    //Description
                    else if (GetDescription(liEnum[i]) == value)
                    {
                        return liEnum[i];
                    }
                    continue;
                }
                return default(T);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex, "EnumTypesHelper ConvertBack");
                return default(T);
            }
        }

    }

}
