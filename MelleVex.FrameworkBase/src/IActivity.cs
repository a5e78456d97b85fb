using System;

namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// A one-shot activity whose Result is handed to each WhenDone callback once IsDone is set.
    /// </summary>
    public interface IActivity<T>
    {
        string Message { get; set; }

        bool HasError { get; set; }

        bool IsDone { get; set; }

        bool IsCancelled { get; }

        T Result { get; set; }

        void Cancel();

        void WhenDone(Action<T> action);

        void WaitForCompletion();
    }
}
