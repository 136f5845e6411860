/*
 * Holds one search entry: the name shown in the list and the INI section it was read from.
 */
namespace EvmeFen.SearchBox
{
    public class Product
    {
        public string Name { get; set; }

        public string Menu {get;set;}
    }
}
