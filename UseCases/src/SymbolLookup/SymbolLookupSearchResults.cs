namespace UseCases.SymbolLookup
{
    /// <summary>
    /// One security found by the symbol lookup, as the result lists show it and the selection
    /// string reports it.
    /// </summary>
    public class SymbolLookupSearchResults
    {
        public string Symbol { get; set; }

        public string CompanyName { get; set; }

        public string Exchange { get; set; }

        public string Country { get; set; }
    }
}
