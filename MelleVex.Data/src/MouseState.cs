namespace MelleVex.Data
{
    /// <summary>
    /// Cursor position and the pressed state of each mouse input.
    /// </summary>
    public class MouseState
    {
        private bool[] _Pressed = new bool[(int)MouseInput.None + 1];

        public int AbsX { get; set; }
        public int AbsY { get; set; }

        public bool this[MouseInput input]
        {
            get { return _Pressed[(int)input]; }
            set { _Pressed[(int)input] = value; }
        }
    }
}
