/*
 * Names the two data logger control kinds: a graph plot and a button for opening a graph.
 */
namespace RenriLia.Tasks.Controls
{
    public enum DataLoggerControlType
    {
        GraphPlot,
        OpenGraphButton
    }
}
