/*
 * Holds a tree view's expanded and selected nodes plus profile and user fields, all non-null by
 * default.
 */
using System;
using System.Collections.Generic;

namespace BOSConfig.Helpers;

public class TreeViewState
{
    public List<string> ExpandedNodes { get; set; } = new List<string>();
    public string SelectedNode { get; set; } = "";
    public string ProfileUrl { get; set; } = "";
    public string Username { get; set; } = "";
    public DateTime LastUpdated { get; set; } = DateTime.Now;
}
