/*
 * Contract for a unit of work that is started, polled and reports completion.
 */
using System;
using UnityEngine;

namespace Tasks
{
    public interface ITask
    {
        event Action onComplete;

        bool isDone { get; }

        void Execute();
    }
}
