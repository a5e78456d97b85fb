// Stand-in for the SlimDX sample framework's game base (not served by any registry): a game holds
// components and Tick runs Update then Draw on each of them. It opens no window and keeps no clock:
// no component reads the game time.
namespace SampleFramework {
    using System.Collections.Generic;

    public interface IGameComponent {
        void Draw();
        void Update(GameTime gameTime);
    }

    public class GameTime {
    }

    public class Game {
        private readonly GameTime _Time = new GameTime();

        public List<IGameComponent> Components { get; private set; }

        public Game() {
            Components = new List<IGameComponent>();
        }

        protected virtual void Initialize() {
        }

        public void Tick() {
            foreach (var component in Components.ToArray())
                component.Update(_Time);
            foreach (var component in Components.ToArray())
                component.Draw();
        }
    }
}
