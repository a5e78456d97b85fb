/*
 * Checks PropertyCollection's named values: a later SetValue replaces an earlier one, SetValues
 * copies another collection, and values come back with their types. Equals compares contents by
 * value in both directions and returns false for null or a different type.
 */
using System;
using MelleVex.FrameworkBase.Collections;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class PropertyCollectionTests
    {
        [Fact]
        public void ValuesAreStoredCopiedAndCompared()
        {
            var first = new PropertyCollection();
            first.SetValue("speed", 2.5f);
            // The second SetValue replaces 2.5, which is why 3.5 is read back from the copy.
            first.SetValue("speed", 3.5f);
            first.SetValue("name", "car");

            var second = new PropertyCollection();
            second.SetValues(first);

            Assert.Equal(3.5f, second.GetValue<float>("speed"));
            // GetValueType reports the runtime type of the stored value.
            Assert.Equal(typeof(string), second.GetValueType("name"));
            Assert.True(first.Equals(second));

            // Changing the copy makes the two unequal. first therefore keeps its own value rather
            // than sharing one with second.
            second.SetValue("speed", 4f);
            Assert.False(first.Equals(second));
        }

        [Fact]
        public void EqualBoxedValuesCompareEqual()
        {
            var first = new PropertyCollection();
            var second = new PropertyCollection();
            // Each 5 is boxed separately, so equality must compare values and not references.
            first.SetValue("count", 5);
            second.SetValue("count", 5);

            Assert.True(first.Equals(second));
        }

        [Fact]
        public void NullOrAnotherTypeIsNotEqual()
        {
            var first = new PropertyCollection();

            Assert.False(first.Equals(null));
            Assert.False(first.Equals("count"));
        }

        [Fact]
        public void ExtraKeysMakeCollectionsUnequalBothWays()
        {
            var first = new PropertyCollection();
            var second = new PropertyCollection();
            first.SetValue("count", 5);
            second.SetValue("count", 5);
            second.SetValue("name", "car");

            // One extra key breaks equality from either side, so Equals cannot just check this
            // collection's keys against the other.
            Assert.False(first.Equals(second));
            Assert.False(second.Equals(first));
        }

        [Fact]
        public void UnknownPropertyThrows()
        {
            // Assert.Throws matches the exact type, so a missing key must raise plain Exception
            // and not a subclass.
            Assert.Throws<Exception>(() => new PropertyCollection().GetValue<int>("missing"));
        }
    }
}
