using MelleVex.Data;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class TriggerTests
    {
        private static Trigger _Trigger(params Condition[] conditions)
        {
            var trigger = new Trigger();
            foreach (Condition c in conditions)
                trigger.Add(c);
            return trigger;
        }

        private static Condition _On(ConditionSource source, ConditionType type, string expression)
        {
            return new Condition { Source = source, Type = type, Expression = expression };
        }

        [Fact]
        public void WithoutConditionsTheTriggerFires()
        {
            Assert.True(new Trigger().ShouldInvoke(new ImmlElement(), null));
        }

        [Fact]
        public void AllowAndIgnoreConditionsOnTheElementMustAllHold()
        {
            var physics = new Physics { Weight = 5f, Movable = true };
            var trigger = _Trigger(
                _On(ConditionSource.Element, ConditionType.Allow, "Movable == True"),
                _On(ConditionSource.Element, ConditionType.Ignore, "Weight < 2"));

            Assert.True(trigger.ShouldInvoke(physics, null));
            physics.Weight = 1f;
            Assert.False(trigger.ShouldInvoke(physics, null));
        }

        [Theory]
        [InlineData("Weight > 4", true)]
        [InlineData("Weight >= 5", true)]
        [InlineData("Weight < 6", true)]
        [InlineData("Weight <= 4.5", false)]
        [InlineData("Weight != 5", false)]
        [InlineData("Weight ~ 5", false)]
        [InlineData("Missing == 5", false)]
        public void OperatorsCompareFloatProperties(string expression, bool expected)
        {
            var trigger = _Trigger(_On(ConditionSource.Element, ConditionType.Allow, expression));

            Assert.Equal(expected, trigger.ShouldInvoke(new Physics { Weight = 5f }, null));
        }

        [Fact]
        public void EventDataConditionsReadTheEventObjectAndCompareInts()
        {
            var trigger = _Trigger(_On(ConditionSource.EventData, ConditionType.Allow, "Layer >= 2"));

            Assert.True(trigger.ShouldInvoke(new ImmlElement(), new TextureMapping(0, 2, "t")));
            Assert.False(trigger.ShouldInvoke(new ImmlElement(), new TextureMapping(0, 1, "t")));
        }

        [Fact]
        public void RemovedConditionsNoLongerCount()
        {
            var condition = _On(ConditionSource.Element, ConditionType.Allow, "Movable == True");
            var trigger = _Trigger(condition);

            trigger.Remove(condition.ID);

            Assert.True(trigger.ShouldInvoke(new Physics(), null));
        }
    }
}
