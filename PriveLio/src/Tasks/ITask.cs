/*
 * Describes runnable work: Execute runs it, while isDone and onComplete report when it has
 * finished.
 */
using System;

namespace Tasks
{
    public interface ITask
    {
        event Action onComplete;
        bool isDone { get; }
        void Execute();
    }
}
