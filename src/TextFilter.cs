
/*
 * Text filter that both builds a LANVETIA expression and tests raw strings locally. MatchCase
 * switches the expression to quoted equality and the local test to case-keeping substring
 * matching; IfAny and IfAll choose whether one or every value must occur.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Altevel.MetropolisConnect.Popup;

[Serializable]
public class TextFilter : FilterBase
{
	public bool IfAny;
	public bool IfAll;
	public bool MatchCase;
	public List<string> Values = new List<string>();

	public TextFilter()
	{
		Type = ValueType.Text;
	}

	/// <summary>
	/// With MatchCase each value is quoted and compared with EqualTo, otherwise it goes unquoted
	/// to Like. IfAny joins the comparisons with Or, anything else with And.
	/// </summary>
	public override string GetLanvetiaString()
	{
		var selectedOperator = MatchCase ? LanvetiaOperator.EqualTo : LanvetiaOperator.Like;
		var quotes = Values.ConvertAll(value =>
		{
			return LanvetiaFilterBuilder.Comparison(Name, selectedOperator, MatchCase ? value.Quote() : value);
		});
		return LanvetiaFilterBuilder.Group(IfAny ? LanvetiaFilterBuilder.Or(quotes) : LanvetiaFilterBuilder.And(quotes));
	}

	public override bool CanValuePassFilter(string valueRaw)
	{
		string val = MatchCase ? valueRaw.Replace("ı", "i").Replace("I", "İ") : valueRaw.ToLower(STR.CurrentCulture).Replace("ı", "i");

		bool result = false;

		if (IfAny)
		{
			result = Values.Any(it => val.IndexOf(MatchCase ? it.Replace("ı", "i").Replace("I", "İ") : it.ToLower(STR.CurrentCulture).Replace("ı", "i")) != -1);
		}
		// IfAll is checked after IfAny and overrides it when both are set; with no values IfAll
		// passes and IfAny fails, and with neither flag the result is false.
		if (IfAll)
		{
			result = Values.TrueForAll(it => val.IndexOf(MatchCase ? it.Replace("ı", "i").Replace("I", "İ") : it.ToLower(STR.CurrentCulture).Replace("ı", "i")) != -1);
		}
		return result;
	}

	public override bool HasValue()
	{
		return Values != null && Values.Count > 0 && (IfAny || IfAll);
	}

	public void SetMatchCase(bool matchCase)
	{
		MatchCase = matchCase;
	}

	public bool Add(string value)
	{
		// Duplicates are exact, case-sensitive matches; only a successful add saves the active
		// present.
		if (Values.Contains(value))
		{
			Popup.New().Text(STR.ValueAlreadyExist).Background(Popup.WarningColor).Pop();
			return false;
		}
		else
		{
			Values.Add(value);
		}

		Static.ActivePresent.Save(true);

		return true;
	}

	public void Reset()
	{
		// IfAll is left unchanged.
		Values = new List<string>();
		IfAny = false;
		MatchCase = false;
	}

	public override string ToString()
	{
		if (Values == null || Values.Count == 0)
		{
			return STR.None;
		}
		else
		{
			return (IfAny ? STR.IfContainsAny : STR.IfContainsAll) + ": " + string.Join(",", Values);
		}
	}
}

internal class TextFilterEqualityComparer : IEqualityComparer<string>
{
	public bool MatchCase;
	

	StringComparison comparer;

	public TextFilterEqualityComparer(bool matchCase)
	{
		MatchCase = matchCase;
		comparer = MatchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
	}

	public bool Equals(string x, string y)
	{
		if (x == null)
		{
			return false;
		}
		return x.Equals(y, comparer);
	}

	/// <summary>
	/// Every string hashes to the same value, the hash of the comparison mode, so hashed lookups
	/// fall back to Equals; a null x never equals anything.
	/// </summary>
	public int GetHashCode(string obj)
	{
		return comparer.GetHashCode();
	}
}
