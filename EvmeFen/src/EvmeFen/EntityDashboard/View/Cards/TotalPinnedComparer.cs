/*
 * Sort order for EntityRow items used as a ListCollectionView.CustomSort: total rows always end up
 * last and header rows first, whatever the direction. The remaining rows are ordered in one of two
 * ways. A DisplayOrder sort uses grouping and names. Any other property is read by reflection and
 * compared through IComparable, and the result is negated for Descending.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
    internal class TotalPinnedComparer : IComparer
    {
        private readonly string _propName;
        private readonly PropertyInfo _propInfo;
        private readonly ListSortDirection _dir;
        private readonly bool _flatGroups;

        public TotalPinnedComparer(
            string propertyName,
            ListSortDirection dir,
            bool flatGroups)
        {
            _propName = propertyName;
            // This is null when EntityRow has no public property with this name. In that case,
            // pairs that get past the total and header checks compare equal.
            _propInfo = typeof(EntityRow).GetProperty(propertyName);
            _dir = dir;
            _flatGroups = flatGroups;
        }

        public int Compare(object x, object y)
        {
            var a = x as EntityRow;
            var b = y as EntityRow;
            if (a == null && b == null) return 0;
            if (a == null) return -1;
            if (b == null) return 1;

            if (a.IsTotal && !b.IsTotal) return 1;
            if (!a.IsTotal && b.IsTotal) return -1;
            if (a.IsTotal) return 0;
            if (a.IsHeader && !b.IsHeader) return -1;
            if (!a.IsHeader && b.IsHeader) return 1;

            if (_propName == "DisplayOrder")
            {
                // A row counts as grouped when it is a group row or its GroupName differs from its
                // Name. The flatGroups flag turns this off, so all rows sort by name.
                bool aGrp = !_flatGroups && (a.IsGroup || a.GroupName != a.Name);
                bool bGrp = !_flatGroups && (b.IsGroup || b.GroupName != b.Name);
                if (aGrp != bGrp) return aGrp ? -1 : 1;

                if (aGrp)
                {
                    // Both in groups: sort by GroupName, group headers first within group
                    int c = string.Compare(a.GroupName, b.GroupName, StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0) return _dir == ListSortDirection.Ascending ? c : -c;
                    // Inside one group, the group row comes first and its members follow by name,
                    // ascending in either direction.
                    if (a.IsGroup != b.IsGroup) return a.IsGroup ? -1 : 1;
                    return string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    // Neither in group: sort by Name
                    int c = string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
                    return _dir == ListSortDirection.Ascending ? c : -c;
                }
            }

            if (_propInfo == null) return 0;
            // Only the first value must be IComparable, and a null first value compares equal.
            var va = _propInfo.GetValue(a) as IComparable;
            var vb = _propInfo.GetValue(b);
            if (va == null) return 0;
            int cmp = va.CompareTo(vb);
            return _dir == ListSortDirection.Ascending ? cmp : -cmp;
        }
    }
}
