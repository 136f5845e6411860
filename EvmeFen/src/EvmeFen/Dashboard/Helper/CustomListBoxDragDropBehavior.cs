/*
 * Lets list-box items be dragged and reordered only within the same control, and only when the
 * list has at least two items. After the base drop has rearranged the list, it writes the new
 * order back, depending on which kind of item the list holds. For dashboard tiles, each tile's new
 * position is copied into the helper's persisted tile list; if the positions changed, that list is
 * sorted, the tiles are repositioned and the settings are flagged as modified. For accounts, each
 * account is numbered in turn and the helper updates their order. For grouped account views, each
 * account gets the index of its outer group and the flattened list goes to the helper.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.DragDrop.Behaviors;
using EvmeFen.Dashboard.Models;
using EvmeFen.AccountsList;
using EvmeFen.AccountsList.Model;
using Account = EvmeFen.AccountsList.Model.Account;

namespace EvmeFen.Dashboard.Helper
{
    public class CustomListBoxDragDropBehavior : ListBoxDragDropBehavior
    {
        public override bool CanStartDrag(DragDropState state)
        {
            // A null source makes the comparison false, so dragging is refused; a list with a
            // single item cannot be dragged either.
            return state.SourceItemsSource?.Count > 1;
        }

        public override bool CanDrop(DragDropState state)
        {
            return state.IsSameControl && state.SourceItemsSource != null && state.SourceItemsSource.Count > 1;
        }

        public override void Drop(DragDropState state)
        {
            if (state != null && state.InsertIndex >= 0 && state.SourceItemsSource != null)
            {
                // The base drop runs first so the items source already shows the new arrangement
                // before its indices are read.
                base.Drop(state);
                List<TileDataPersistence> listDashboardTiles = state.SourceItemsSource.OfType<TileDataPersistence>().ToList();
                if (listDashboardTiles.Count > 0)
                {
                    List<TileDataPersistence> backUpCollection = DashboardHelper.Instance.DashboardData.Collection.TilesData;
                    // Each tile's index in the rearranged list becomes the TileOrder of every
                    // persisted tile with the same Qid; for example, a tile now at index 2 gets
                    // TileOrder 2.
                    for (int i = 0; i < listDashboardTiles.Count; i++)
                    {
                        foreach (TileDataPersistence item in backUpCollection)
                        {
                            if (item.Qid == listDashboardTiles[i].Qid)
                            {
                                item.TileOrder = i;
                            }
                        }
                    }
                    if(DashboardHelper.Instance.IsTilePostionChanged(listDashboardTiles))
                    {
                        // Sorting ascending by TileOrder makes the persisted list follow the new
                        // visual order before the tiles are repositioned.
                        backUpCollection.Sort((TileDataPersistence first, TileDataPersistence second) =>
                            first.TileOrder.CompareTo(second.TileOrder));
                        DashboardHelper.Instance.RePositionTiles(backUpCollection);
                        DashboardHelper.Instance.IsUserCustomizedSettngsModified = true;
                    }
                }
                else
                {
                    List<Account> accountsList = state.DestinationItemsSource.OfType<Account>().ToList();
                    if (accountsList.Count > 0)
                    {
                        int order = 0;
                        foreach (Account account in accountsList)
                        {
                            // Numbering starts at zero, so three accounts get orders 0, 1 and 2.
                            account.Order = order++;
                        }

                        // Only the first account's Center and Section are passed to the helper.
                        AccountsListHelper.UpdateAccountOrderAfterDrag(accountsList[0].Center, accountsList[0].Section);
                    }
                    else
                    {
                        List<AccountsViewData> listAccountsListView = state.DestinationItemsSource.OfType<AccountsViewData>().ToList();
                        if (listAccountsListView.Count > 0)
                        {
                            List<Account> accountsList1 = new List<Account>();
                            int centerIndex = 0;

                            foreach (AccountsViewData account in listAccountsListView)
                            {
                                foreach (AccountsViewData accountsView in account.AccountsView)
                                {
                                    foreach (Account ley in accountsView.Accounts)
                                    {
                                        // centerIndex counts outer groups, so every account under
                                        // the first group gets 0 and every account under the
                                        // second gets 1, however many inner views each group has.
                                        ley.CenterIndex = centerIndex;
                                    }

                                    accountsList1.AddRange((IEnumerable<Account>)accountsView.Accounts);
                                }

                                centerIndex++;
                            }

                            AccountsListHelper.UpdateCentersOrderAfterDrag(accountsList1);
                        }
                    }
                }
            }
        }
    }
}
