/*
 * Runs the dialog for customizing dashboard tiles: showing and hiding, renaming, duplicating and
 * deleting them, then saving or cancelling. At construction it snapshots copies of the live tile
 * list into tilesDataCache and builds DataSource from fresh copies of applicable tiles. Each
 * copy's ItemChanged event goes back to OnItemChanged, which pushes visibility into the live list
 * and rebuilds DataSource. Done writes visibility back, logs tracking events and stores the tile
 * order as JSON. Cancel can roll the live list back to the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.Models;
using EvmeFen.Dashboard.View.Popups;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Telerik.Windows.Data;

namespace EvmeFen.Dashboard.ViewModel.Popups
{
   public class CustomizeTilesVm : ViewModelBase
   {
      // Get data from DashboardData
      // create Observable collection of DashboardData Items
      // perform all opearation against this Observable collection

      private List<TileDataPersistence> tilesDataCache;

      public CustomizeTilesVm()
      {
         // Reset so OnCancelCommand can tell whether anything changed in this session.
         DashboardHelper.Instance.IsUserCustomizedSettngsModified = false;
         DoneCommand = new DelegateCommand<Window>(OnDoneCommand);
         CancelCommand = new DelegateCommand<Window>(OnCancelCommand);

         var tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData;
         tilesDataCache = new List<TileDataPersistence>(tilesDataList.Count);
         foreach (var tileData in tilesDataList)
         {
            // Stores a copy, so later edits to the live tile do not change the snapshot.
            tilesDataCache.Add(new TileDataPersistence(tileData));

            // The tile's original name is needed for the tooltip condition.
            var orgName = DashboardHelper.Instance.GetTileOriginalName(tileData.TileType);
            tileData.TileNameToolTip = DashboardHelper.Instance.GetTileNameToolTipMessage(orgName);
         }

         // Initialization true makes every visible tile start with its rename box hidden.
         UpdateTileDataSource(tilesDataList, true);
      }

      public ObservableCollection<TileDataPersistence> DataSource { get; set; }
      public DelegateCommand<Window> DoneCommand { get; set; }
      public DelegateCommand<Window> CancelCommand { get; set; }

      /// <summary>
      /// Runs when the user changes a DataSource copy. The copy is not the live tile, so the
      /// matching live tile, found by Qid, is updated here, and then DataSource is rebuilt from the
      /// sorted live list.
      /// </summary>
      private void OnItemChanged(object sender, ItemChangedEventArgs e)
      {
         DashboardHelper.Instance.IsUserCustomizedSettngsModified = true;

         TileDataPersistence changedItem = sender as TileDataPersistence;
         if (changedItem != null)
         {
            // ToList makes a new list that holds the same tile objects, so setting properties on
            // its items changes DashboardData itself.
            List<TileDataPersistence> tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();

            foreach (var item in tilesDataList.Where(item => item.Qid == changedItem.Qid))
            {
               item.TileVisible = changedItem.TileVisible;
                  break;
            }

            if (changedItem.TileVisible) //  If its visible assign it last order
            {
               tilesDataList.Sort((first, second) => first.TileOrder.CompareTo(second.TileOrder));

               foreach (var item in tilesDataList.Where(item => item.Qid == changedItem.Qid))
               {
                  item.TileVisible = true;
               }
            }

            // Sorting by TileOrder before the rebuild keeps DataSource in dashboard order, for
            // example orders 3,1,2 become 1,2,3.
            tilesDataList.Sort((first, second) => first.TileOrder.CompareTo(second.TileOrder));
            UpdateTileDataSource(tilesDataList);

            // The third argument follows the changed tile's new visibility.
            if (changedItem.TileVisible)
            {
               DashboardHelper.Instance.RefreshDashboardTilesVisibleState(false, false, true);
            }
            else
            {
               DashboardHelper.Instance.RefreshDashboardTilesVisibleState(false, false, false);
            }
         }
      }

      /// <summary>
      /// Counts the visible tiles. When exactly one is visible, that tile gets AllowEditing and
      /// ShowDeleteIcon set to false, so the user cannot hide or delete the last visible tile.
      /// Every other tile gets AllowEditing set to true.
      /// </summary>
      private static void CheckForSingleItem(List<TileDataPersistence> itemsCache)
      {
         var count = itemsCache.Count(tileDataPersistence => tileDataPersistence.TileVisible);

         foreach (var tileDataPersistence in itemsCache)
         {
            tileDataPersistence.AllowEditing = true;

            if (count == 1 && tileDataPersistence.TileVisible)
            {
               tileDataPersistence.AllowEditing = false;
               tileDataPersistence.ShowDeleteIcon = false;
            }
         }
      }

      /// <summary>
      /// Commits the dialog. It copies each DataSource tile's visibility onto the live tile with
      /// the same Qid, sends tracking events, saves the order and closes the window.
      /// </summary>
      private void OnDoneCommand(Window parentWindow)
      {
         // set the stored data back
         List<TileDataPersistence> tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData;
         bool isTileVisibleChanged = false;
         string hideTileText = "";

         foreach (TileDataPersistence tileItem in DataSource)
         {
            TileDataPersistence tile = tilesDataList.Find(x => x.Qid == tileItem.Qid);
            if (tile != null)
            {
               tile.TileVisible = tileItem.TileVisible;
               // This collects every tile that ends up hidden, whether or not it was hidden
               // before. Hiding "Spending" and "Bills" gives "Spending,Bills,".
               if (!tile.TileVisible)
               {
                  isTileVisibleChanged = true;
                  hideTileText += tile.Name + ",";
               }
            }
         }

         string trackText = "dashboard:customizeView:cardHide;cardTitle:";
         if (isTileVisibleChanged)
         {
            trackText += hideTileText;
            DashboardHelper.Tracker.TrackFeatureEvent(trackText);
         }

         // One reorder event is sent at most, on the first tile whose live order differs from its
         // DataSource copy.
         foreach (TileDataPersistence item in DataSource)
         {
            TileDataPersistence tile = tilesDataList.Find(x => x.Qid == item.Qid);
            if (tile != null && tile.TileOrder != item.TileOrder)
            {
               DashboardHelper.Tracker.TrackFeatureEvent("dashboard:cardReorder;reorderMethod:Customize screen");
               break;
            }
         }

         tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();
         // The whole live tile list, visibility and order included, is serialized and handed to
         // the app manager resolved under that key.
         string orderJson = JsonConvert.SerializeObject(tilesDataList);
         
         IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager").StoreTileOrder(orderJson);

         parentWindow.Close();
      }

      /// <summary>
      /// If nothing was modified, the window just closes. Otherwise the user must confirm: Yes
      /// rolls back and closes, any other answer returns and leaves the dialog open.
      /// </summary>
      private void OnCancelCommand(Window parentWindow)
      {
         if (DashboardHelper.Instance.IsUserCustomizedSettngsModified)
         {
            YesNoEnum isImportingNew =
               DashboardYesNo.ShowConfirmationMessageBox("Are you sure you want to cancel?", "");
            if (YesNoEnum.Yes == isImportingNew)
            {
               this.RestoreTileCacheData();
            }

            else
               return;
         }
         
         parentWindow.Close();
      }

      /// <summary>
      /// Rebuilds DataSource from tilesList, or from a copy of the live list when none is passed.
      /// ProcessData runs on every tile, and tiles with IsApplicable false are left out. The rest
      /// are wrapped in new copies, with icon flags set from their visibility.
      /// </summary>
      private void UpdateTileDataSource(List<TileDataPersistence> tilesList = null, bool Initialization = false)
      {
         if (tilesList == null)
            tilesList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();

         List<TileDataPersistence> itemsCache = new List<TileDataPersistence>();

         foreach (var tileData in tilesList)
         {
            tileData.ProcessData();
            if (!tileData.IsApplicable)
                continue;

            TileDataPersistence newTileData = new TileDataPersistence(tileData);
            // Counts tiles of the same type across the whole input list, hidden and non-applicable
            // ones included. For example, with two tiles of one type, each visible one shows a
            // delete icon, and with just one it does not.
            List<TileDataPersistence> sameTypeTiles = tilesList.FindAll(x => x.TileType == newTileData.TileType);

            if (newTileData.TileVisible)
            {
               if (sameTypeTiles != null && sameTypeTiles.Count > 1)
               {
                  newTileData.ShowDeleteIcon = true;
               }
               else
               {
                  newTileData.ShowDeleteIcon = false;
               }

               if (Initialization)
               {
                  newTileData.ShowRenameTextBox = false;
               }
            }
            else
            {
               newTileData.ShowDeleteIcon = false;
               newTileData.ShowDuplicateIcon = false;
               newTileData.ShowRenameIcon = false;
            }
            // Each rebuild subscribes the new copies, so edits made on screen reach OnItemChanged.
            newTileData.ItemChanged += OnItemChanged;
            itemsCache.Add(newTileData);
         }

         CheckForSingleItem(itemsCache);
         DataSource = new ObservableCollection<TileDataPersistence>(itemsCache);

         // DataSource is replaced with a new collection rather than changed in place, so the
         // notification is what makes the view rebind.
         RaisePropertyChanged(() => DataSource);
      }

      /// <summary>
      /// Deletes live tiles whose Qid is not in the snapshot, such as duplicates made in this
      /// session. It then replaces the live list's contents with fresh copies of the snapshot, so
      /// the snapshot itself is never handed out.
      /// </summary>
      public void RestoreTileCacheData()
      {
         var tile_visible_current_data = DashboardHelper.Instance.DashboardData.Collection.TilesData;
         var extra_tile_list = new List<TileDataPersistence>();
         foreach (var tile in tile_visible_current_data)
         {
            if ((tilesDataCache.Find(x => x.Qid == tile.Qid)) == null)
            {
               extra_tile_list.Add(tile);
            }
         }

         if (extra_tile_list.Count > 0)
         {
            foreach (var tile_extra in extra_tile_list)
            {
               DashboardHelper.Instance.DeleteTile(tile_extra,true);
            }
         }

         // Clear and refill keeps the same list instance that DashboardData.Collection.TilesData
         // refers to.
         tile_visible_current_data.Clear();
         foreach (var eachtile in tilesDataCache)
         {
            tile_visible_current_data.Add(new TileDataPersistence(eachtile));
         }

         DashboardHelper.Instance.RefreshTileOnRename(tile_visible_current_data);

         DashboardHelper.Instance.RefreshDashboardTilesVisibleState(false, true, false);

      }

      /// <summary>
      /// Marks only the tile whose Qid matches to show its rename box and hides it on all others.
      /// The list shares objects with the live data, so the flags stick after the rebuild.
      /// </summary>
      public void RenameTileCommand(uint tileQid)
      {
         List<TileDataPersistence> tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();
         foreach (TileDataPersistence tileData in tilesDataList)
         {
            if (tileData.Qid == tileQid)
            {
               tileData.ShowRenameTextBox = true;
            }
            else
            {
               tileData.ShowRenameTextBox = false;
            }
         }
         UpdateTileDataSource(tilesDataList);
      }

      public void SaveRenameChanges(TileDataPersistence tiledata)
      {
         uint tileQid = tiledata.Qid;
         string newTileName = tiledata.TileNameTextBox;
         string oldTileName = tiledata.TileHeader;
         string source = tiledata.TileType.ToString();
         // A non-empty result from the validation means the name was rejected, and the method
         // stops with no changes.
         var result = DashboardHelper.Instance.TileNameValidation(newTileName, oldTileName);
         if (result != "")
            return;

         // set the stored data back
         var tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();
         TileDataPersistence tileData = tilesDataList.Find(x => x.Qid == tileQid);
         if (tileData != null)
         {
            // Both TileHeader and TileName get the new name, and the rename box closes.
            tileData.TileHeader = newTileName;
            tileData.TileName = newTileName;
            tileData.ShowRenameTextBox = false;
         }
         UpdateTileDataSource(tilesDataList);
         DashboardHelper.Instance.UpdateTileName(tileQid, newTileName);
         DashboardHelper.Instance.RefreshTileOnRename(tilesDataList);
         // Set after a rename so that Cancel asks for confirmation.
         DashboardHelper.Instance.IsUserCustomizedSettngsModified = true;
      }

      public void CancelTileNameCommand(TileDataPersistence data)
      {
         List<TileDataPersistence> tilesDataList = DashboardHelper.Instance.DashboardData.Collection.TilesData.ToList();
         TileDataPersistence tileData = tilesDataList.Find(x => x.Qid == data.Qid);
         tileData.ShowRenameTextBox = false;
         UpdateTileDataSource(tilesDataList);
      }

      public void DuplicateTileCommand(TileDataPersistence data)
      {
         DashboardHelper.Instance.IsUserCustomizedSettngsModified = true;
         DashboardHelper.Instance.DuplicateTile((int)data.Qid);
         // Called with no argument, so the live list, which now includes the duplicate, is read
         // again.
         UpdateTileDataSource();
      }

      /// <summary>
      /// Stops if DeleteTile reports failure. If the deleted tile was in the snapshot, the snapshot
      /// is rebuilt so that a later Cancel restores the correct state.
      /// </summary>
      public void DeleteTileCommand(TileDataPersistence data)
      {
         if (!DashboardHelper.Instance.DeleteTile(data))
         {
            return;
         }

         if (tilesDataCache.Find(x => x.Qid == (data.Qid)) != null)
         {
            List<TileDataPersistence> tilesDataList = new List<TileDataPersistence>();
            foreach (TileDataPersistence t in tilesDataCache)
            {
               if (data.Qid == t.Qid)
               {
                  var receivedItems = DashboardHelper.Instance.DashboardData.Collection.TilesData;
                  var list = tilesDataCache.FindAll(x => x.TileType == data.TileType);
                  // If the deleted tile was the only one of its type in the snapshot, the live
                  // tile of that type is put in its place. That tile takes the deleted one's order
                  // and visibility.
                  if (list != null && list.Count == 1)
                  {
                     var tileDataInCacheList = receivedItems.Find(x => x.TileType == data.TileType);
                     if (tileDataInCacheList != null)
                     {
                        tileDataInCacheList.TileOrder = data.TileOrder;
                        tileDataInCacheList.TileVisible = data.TileVisible;
                        tilesDataList.Add(new TileDataPersistence(tileDataInCacheList));
                     }
                  }
               }
               else
               {
                  // Closes the gap left by the deleted tile: deleting order 2 from orders 1,2,3,4
                  // turns 3 into 2 and 4 into 3.
                  if (t.TileOrder > data.TileOrder)
                     t.TileOrder--;
                  tilesDataList.Add(new TileDataPersistence(t));
               }
            }
            tilesDataCache.Clear();
            tilesDataCache = tilesDataList;
         }
         // Rebuilds from the live list, which DeleteTile has already changed.
         UpdateTileDataSource();
      }
   }
}
