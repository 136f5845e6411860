/*
 * Plain list entry for an entity picker, marking group and separator entries.
 */
namespace EvmeFen.EntityDashboard.Models
{
	public class EntitySelectorItem
	{
		public int AoIndex { get; set; }
		public string Name { get; set; }
		public bool IsGroup { get; set; }
		public bool IsSeparator { get; set; }
	}
}
