/*
 * Plain serializable record of one node's id, name, path, class name, listening flag and status.
 * The empty constructor leaves the strings null, Id 0 and Listening false, and the other
 * constructor copies its six arguments unchanged.
 */
using System;

namespace RenriLia.Zwave.Common
{
    [Serializable]
    public class BasicNodeInfo
    {
        public byte Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string ClassName { get; set; }
        public bool Listening { get; set; }
        public NodeStatus Status { get; set; }

        public BasicNodeInfo() { }

        public BasicNodeInfo(string path, byte id, string name, string className, bool listening, NodeStatus status)
        {
            Path = path;
            Id = id;
            Name = name;
            ClassName = className;
            Listening = listening;
            Status = status;
        }
    }
}
