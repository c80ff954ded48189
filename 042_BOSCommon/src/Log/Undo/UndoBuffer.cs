using System.Collections.Generic;

namespace BOSCommon.Log.Undo
{
    /// <summary>
    /// A history of steps to go back and forward through (the tree's navigation): Do adds a step
    /// and drops the steps that were undone; Undo/Redo return the step moved to.
    /// </summary>
    public class UndoBuffer
    {
        private readonly List<object> mSteps = new List<object>();
        private int mPosition = -1;

        public bool CanUndo => mPosition > 0;

        public bool CanRedo => mPosition < mSteps.Count - 1;

        public void Do(object step)
        {
            mSteps.RemoveRange(mPosition + 1, mSteps.Count - mPosition - 1);
            mSteps.Add(step);
            mPosition = mSteps.Count - 1;
        }

        /// <summary>The step before the current one; null when there is none.</summary>
        public object Undo()
        {
            return CanUndo ? mSteps[--mPosition] : null;
        }

        /// <summary>The step after the current one; null when there is none.</summary>
        public object Redo()
        {
            return CanRedo ? mSteps[++mPosition] : null;
        }
    }
}
