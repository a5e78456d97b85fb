// Stand-in for the SlimDX sample framework's game base (not served by any registry): a game holds
// components and Tick runs Update then Draw on each of them. It opens no window.
namespace SampleFramework {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    public interface IGameComponent {
        void Draw();
        void Update(GameTime gameTime);
    }

    public class GameTime {
        public TimeSpan ElapsedTime { get; internal set; }
        public TimeSpan TotalTime { get; internal set; }
    }

    public class Game {
        private readonly Stopwatch _Clock = new Stopwatch();
        private readonly GameTime _Time = new GameTime();

        public List<IGameComponent> Components { get; private set; }

        public Game() {
            Components = new List<IGameComponent>();
        }

        protected virtual void Initialize() {
            _Clock.Start();
        }

        public void Tick() {
            var total = _Clock.Elapsed;
            _Time.ElapsedTime = total - _Time.TotalTime;
            _Time.TotalTime = total;
            foreach (var component in Components.ToArray())
                component.Update(_Time);
            foreach (var component in Components.ToArray())
                component.Draw();
        }
    }
}
