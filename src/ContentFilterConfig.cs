/*
 * Pairs a list of filter strings with a ContentFilter mode and a case-matching flag.
 */
using System.Collections.Generic;

public struct ContentFilterConfig
{
    public List<string> filters;
    public ContentFilter contentFilterType;
    public bool MatchCase;
}
