// Stand-in for Unity's yield instructions, coroutine handles and asynchronous operations.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { Frame, EndOfFrame, Seconds, Coroutine, Operation }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool finished;
        internal WaitKind waitKind;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitingFor;
        private IYieldWait operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Wait(Coroutine child)
        {
            waitKind = WaitKind.Coroutine;
            waitingFor = child;
        }

        internal void WaitEndOfFrame(int frame)
        {
            waitKind = WaitKind.EndOfFrame;
            resumeFrame = frame;
        }

        internal void WaitSeconds(int frame, float time)
        {
            waitKind = WaitKind.Seconds;
            resumeFrame = frame;
            resumeTime = time;
        }

        internal void WaitFor(IYieldWait wait, int frame)
        {
            waitKind = WaitKind.Operation;
            operation = wait;
            resumeFrame = frame;
        }

        internal void WaitFrame(int frame)
        {
            waitKind = WaitKind.Frame;
            resumeFrame = frame;
        }

        /// <summary>
        /// Whether the coroutine phase of this frame resumes it.
        /// </summary>
        internal bool ReadyAt(int frame)
        {
            switch (waitKind)
            {
                case WaitKind.Frame:
                    return frame >= resumeFrame;
                case WaitKind.Seconds:
                    return frame >= resumeFrame && Time.time >= resumeTime;
                case WaitKind.Operation:
                    return operation.Done;
                default:
                    return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        private static readonly List<AsyncOperation> waiting = new List<AsyncOperation>();
        private bool done;
        private Object result;

        public bool isDone
        {
            get { return done; }
        }

        bool IYieldWait.Done
        {
            get { return done; }
        }

        protected Object Result
        {
            get { return result; }
        }

        internal void Complete(Object asset)
        {
            result = asset;
            done = true;
        }

        /// <summary>
        /// Completes with the given asset at the start of the next frame.
        /// </summary>
        internal void CompleteNextFrame(Object asset)
        {
            result = asset;
            waiting.Add(this);
        }

        internal static void CompletePending()
        {
            foreach (AsyncOperation operation in waiting.ToArray())
            {
                waiting.Remove(operation);
                operation.done = true;
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset
        {
            get { return Result; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset
        {
            get { return Result; }
        }
    }
}
