/*
 * Lists the three chart kinds: line, bar and pie.
 */
namespace Chart.Scripts.Enums
{
    public enum ChartTypes {Line, Bar, Pie}
}
