/*
 * Holds an arbitrary action object together with the DateTime given at construction, both as
 * public fields.
 */
using System;

namespace TelvaZo.Nodes
{
    public class ActionAndTime 
    {
        public Object Action;
        public DateTime Time;

        public ActionAndTime(object action, DateTime now)
        {
            Action = action;
            Time = now;
        }

       
    }
}
