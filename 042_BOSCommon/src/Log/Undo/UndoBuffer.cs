using System.Collections.Generic;

namespace BOSCommon.Log.Undo
{
    /// <summary>
    /// Steps that can be undone and redone (the tree's navigation history): Do records a step
    /// and forgets the steps undone before; Undo returns the last step done (to be taken back),
    /// Redo the next step undone (to be done again).
    /// </summary>
    public class UndoBuffer
    {
        private readonly List<object> mSteps = new List<object>();
        private int mDone;

        public bool CanUndo => mDone > 0;

        public bool CanRedo => mDone < mSteps.Count;

        public void Do(object step)
        {
            mSteps.RemoveRange(mDone, mSteps.Count - mDone);
            mSteps.Add(step);
            mDone = mSteps.Count;
        }

        /// <summary>The last step done, now undone; null when there is none.</summary>
        public object Undo()
        {
            return CanUndo ? mSteps[--mDone] : null;
        }

        /// <summary>The step undone last, now done again; null when there is none.</summary>
        public object Redo()
        {
            return CanRedo ? mSteps[mDone++] : null;
        }
    }
}
