/*
 * Holds plain data classes for several shapes of symbol-lookup search results, each with its own
 * root type. None of the classes has any logic; their property names, including the short and
 * lower-case ones, are the keys the results are mapped by.
 */
using System.Collections.Generic;

namespace UseCases.SymbolLookup
{
	
	
	internal class MarkitRootObject
	{
		public string query { get; set; }
		/// <summary>
		/// A list of lists: each inner list is one group of results.
		/// </summary>
		public List<List<MarkitResult>> data { get; set; }
		public bool showMoreLink { get; set; }
	}
	/// <summary>
	/// Not used by MarkitRootObject, whose data property is a nested list instead.
	/// </summary>
	public class data
	{
		public List<MarkitResult> MarkitResult{get;set;}
	}
	public class MarkitResult
	{
		public string s { get; set; }
		public string d { get; set; }
		public int ft { get; set; }
		public string n { get; set; }
		public string c { get; set; }
		public string f { get; set; }
		public int id { get; set; }
	}

	public class CompleteResultList
	{
		public string Symbol { get; set; }
		public string Name { get; set; }
		public string Exchange { get; set; }
		public string IssueType { get; set; }
		public string Country { get; set; }
	}

	/// <summary>
	/// Counts of results by issue type, next to the overall total.
	/// </summary>
	public class IssueCount
	{
		public int total { get; set; }
		public int EQ { get; set; }
		public int MF { get; set; }
		public int ETF { get; set; }
		public int IN { get; set; }
	}

	public class CompleteRootObject
	{
		public List<CompleteResultList> resultList { get; set; }
		public IssueCount issueCount { get; set; }
		/// <summary>
		/// Typed as object so that any JSON value can be read into it.
		/// </summary>
		public object status { get; set; }
	}
	public class Result
	{
		public string symbol { get; set; }
		public string name { get; set; }
		public string exch { get; set; }
		public string type { get; set; }
		public string exchDisp { get; set; }
		public string typeDisp { get; set; }
	}

	public class ResultSet
	{
		public string Query { get; set; }
		public List<Result> Result { get; set; }
	}

	/// <summary>
	/// Wraps a single ResultSet, which holds the query text and its matching results.
	/// </summary>
	public class RootObject
	{
		public ResultSet ResultSet { get; set; }
	}

}
