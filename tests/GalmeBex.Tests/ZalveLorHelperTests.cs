/*
 * Checks that the helpers find a list's element type and name, pick a generic method overload by
 * its leading parameter types, and map enum members to and from their Description text. The nested
 * types give the reflection calls fixed inputs: Item is an element type, Methods has two Find
 * overloads, and Level has one member with a description and one without.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;
using ZalveLor.Helpers;

namespace GalmeBex.Tests
{
    public class ZalveLorHelperTests
    {
        public class Item
        {
        }

        public class Methods
        {
            public void Find<T>(int count)
            {
            }

            public void Find<T>(string name, int count)
            {
            }
        }

        public enum Level
        {
            [Description("初级")]
            Easy,
            Hard,
        }

        [Fact]
        public void GenericHelperFindsListElementTypeAndNames()
        {
            Assert.Equal(typeof(Item), GenericHelper.GetListType(typeof(List<Item>)));
            // A type that is not a list gives null, not the type itself.
            Assert.Null(GenericHelper.GetListType(typeof(Item)));
            Assert.Equal("Item", GenericHelper.GetNameByType(typeof(List<Item>)));
            // Both a list and a plain type give the name Item.
            Assert.Equal("Item", GenericHelper.GetNameByType(typeof(Item)));
        }

        [Fact]
        public void GenericHelperFindsGenericMethodByLeadingParameterTypes()
        {
            var method = GenericHelper.GetGenericMethod(typeof(Methods), "Find", new List<Type> { typeof(string) });
            // Only the (string, int) overload starts with string, so the match has two parameters.
            Assert.Equal(2, method.GetParameters().Length);
            // More types than any overload takes gives null.
            Assert.Null(GenericHelper.GetGenericMethod(typeof(Methods), "Find", new List<Type> { typeof(string), typeof(int), typeof(int) }));
            Assert.Null(GenericHelper.GetGenericMethod(typeof(Methods), "Missing"));
        }

        [Fact]
        public void EnumTypesHelperConvertsBothWays()
        {
            // Convert uses the Description when one exists and the member name otherwise.
            Assert.Equal("初级", EnumTypesHelper.Convert(Level.Easy));
            Assert.Equal("Hard", EnumTypesHelper.Convert(Level.Hard));
            // Lookup by name ignores case, as "hARD" shows.
            Assert.Equal(Level.Hard, EnumTypesHelper.ConvertBack<Level>("hARD"));
            Assert.Equal(Level.Easy, EnumTypesHelper.ConvertBack<Level>("初级"));
            // Text that matches nothing gives Easy and does not throw.
            Assert.Equal(Level.Easy, EnumTypesHelper.ConvertBack<Level>("unknown"));
            Assert.Equal(Level.Hard, EnumTypesHelper.ConvertBack<Level>("Hard"));
        }
    }
}
