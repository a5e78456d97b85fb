using System.Windows.Input;
using MelleVex.Data;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class InputTests
    {
        [Fact]
        public void MouseActionFollowsItsCustomBindingUntilReset()
        {
            var handler = new InputHandler();
            handler.AddDefaultInputBinding("fire", MouseInput.LeftButton);
            var state = new InputState();
            state.MouseState[MouseInput.RightButton] = true;

            Assert.False(handler.IsMouseButtonPressed(MouseInput.LeftButton, state));
            handler.BindCustomInput("fire", MouseInput.RightButton);
            Assert.True(handler.IsMouseButtonPressed(MouseInput.LeftButton, state));
            handler.ResetInputBindingToDefault();
            Assert.False(handler.IsMouseButtonPressed(MouseInput.LeftButton, state));
        }

        [Fact]
        public void KeyActionReboundToAMouseButtonAnswersToTheButton()
        {
            var handler = new InputHandler();
            handler.AddDefaultInputBinding("jump", Key.Space);
            var state = new InputState();
            state.MouseState[MouseInput.MiddleButton] = true;

            handler.BindCustomInput("jump", MouseInput.MiddleButton);

            Assert.True(handler.IsKeyPressed(Key.Space, state));
            Assert.False(handler.IsMouseButtonPressed(MouseInput.MiddleButton, state));
            Assert.False(handler.IsKeyPressed(Key.Space, null));
        }

        [Fact]
        public void KeyActionReboundToAnotherKeyNoLongerAnswersToItsDefaultKey()
        {
            var handler = new InputHandler();
            handler.AddDefaultInputBinding("jump", Key.Space);
            handler.BindCustomKey("jump", Key.J);
            var state = new InputState();
            state.KeyboardState.Keys.Add(Key.Space, true);

            Assert.False(handler.IsKeyPressed("jump", state));
            state.KeyboardState.Keys.Add(Key.J, true);
            Assert.True(handler.IsKeyPressed("jump", state));
        }
    }
}
