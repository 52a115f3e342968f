/*
 * Static helpers that build filter expression text purely by string concatenation: single
 * comparisons, BETWEEN ranges, AND/OR joins and bracketed groups. Callers nest expressions by
 * passing the output of one helper into another. FilterBase lists are first turned into text
 * through GetLanvetiaString and then joined. Apart from the case-insensitive comparison, which
 * quotes its own values, values are inserted exactly as given, so callers must quote them
 * beforehand.
 */
using System.Collections.Generic;

public class LanvetiaFilterBuilder
{
    public static string MainGroup(string filter) => "(" + filter + ")";
    public static string Group(string filter) => "[" + filter + "]";

    public static string Comparison(string attributeName, LanvetiaOperator lanvetiaOperator, string value)
    {
        // A case-insensitive match becomes a bracketed OR of eight exact equalities. These are the
        // value as given, lower case, lower case with a capital first letter and upper case, and
        // then the same four again with the dotless ı replaced by i.
        if (lanvetiaOperator == LanvetiaOperator.EqualToIgnoreCase)
            return Group(Or(new List<string>()
            {
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.Quote()),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToLower(STR.CurrentCulture).Quote()),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToLower(STR.CurrentCulture).FirstCharToUpper().Quote()),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToUpper(STR.CurrentCulture).Quote()),

                Comparison(attributeName, LanvetiaOperator.EqualTo, value.Quote().Replace("ı", "i")),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToLower(STR.CurrentCulture).Replace("ı", "i").Quote()),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToLower(STR.CurrentCulture).Replace("ı", "i").FirstCharToUpper().Quote()),
                Comparison(attributeName, LanvetiaOperator.EqualTo, value.ToUpper(STR.CurrentCulture).Replace("ı", "i").Quote()),
            }));

        // An operator without a case below leaves this empty, so the attribute name and value are
        // joined with nothing between them.
        string comparisonOperator = string.Empty;
        switch (lanvetiaOperator)
        {
            case LanvetiaOperator.EqualTo:
                comparisonOperator = "="; break;
            case LanvetiaOperator.GreaterThan:
                comparisonOperator = ">"; break;
            case LanvetiaOperator.SmallerThan:
                comparisonOperator = "<"; break;
            case LanvetiaOperator.GreaterThanOrEqual:
                comparisonOperator = ">="; break;
            case LanvetiaOperator.SmallerThanOrEqual:
                comparisonOperator = "<="; break;
            case LanvetiaOperator.Like:
                comparisonOperator = " LIKE "; break;
        }

        // For example, GreaterThan with "pop" and "5" gives "pop>5", while Like gives "name LIKE
        // 'x'" because that operator carries its own spaces.
        return string.Format("{0}{1}{2}", attributeName, comparisonOperator, value);
    }

    /// <summary>
    /// The bounds are inserted verbatim, so Between("age", "1", "9") gives "age BETWEEN 1 AND 9".
    /// </summary>
    public static string Between(string attributeName, string min, string max) => string.Format("{0} BETWEEN {1} AND {2}", attributeName, min, max);
    /// <summary>
    /// An empty array or list yields an empty string, and a single entry is returned without any
    /// joiner.
    /// </summary>
    public static string And(params string[] filters) => string.Join(" AND ", filters);
    public static string And(List<string> filters) => string.Join(" AND ", filters);

    public static string And(List<FilterBase> filters) => And(filters.ConvertAll<string>(it => it.GetLanvetiaString()));
    public static string Or(params string[] filters) => string.Join(" OR ", filters);
    public static string Or(List<string> filters) => string.Join(" OR ", filters);
}
