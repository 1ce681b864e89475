/*
 * Keeps a contacts list view in step with three structures: TableItemsDict maps an item key to its
 * data, SortedItems maps a sort string to that key and fixes the row order, and the adapter holds
 * one row per SortedItems position. AddRange and RemoveRange change the first two on a background
 * task while holding AndroidBase.SemaphoreLocker. They collect each row change as a
 * TypeSortedItem, and AddData replays those changes on the main thread in the order they were
 * made. ClearRangeAsync empties all three under the same lock, and the static CancelAdd flag stops
 * adds, removes and replays part way. OpenItem toggles the static Selected key and Update rebuilds
 * the rows on screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;

namespace GartaRo
{
    public partial class TableContactasBase : TableBase
    {
        /// <summary>
        /// Upper bound for one RemoveRange call: the 31st removal makes the call stop and return
        /// false, and the whole list is cleared instead of replaying the removals.
        /// </summary>
        public const int MaxCountRemove = 30;

        /// <summary>
        /// Backing field for the _adapter property, which builds the adapter on first use, so code
        /// here reads _adapter rather than this field.
        /// </summary>
        protected TableContacts_Adapter adapter;

        /// <summary>
        /// Сравнение ContactsAdapterType по UniqueKey & TypeUser
        /// </summary>
        public static MessageKeyType Selected = new MessageKeyType();

        /// <summary>
        /// Item data keyed by GetKeyItemDict; each key stored here is also a value in SortedItems,
        /// and AddRange, RemoveRange and the clear methods change both collections together.
        /// </summary>
        protected Dictionary<string, TypeItem> TableItemsDict = new Dictionary<string, TypeItem>();
        private object m_lock = new object();
        public override int TableItemsCount
        {
            get
            {
                // The count comes from the dictionary, not the adapter, so it can differ from the
                // visible row count until AddData has applied pending changes.
                int tableItemsCount = TableItemsDict.Count;
                Console.WriteLine("TableItemsCount=" + tableItemsCount.ToString());
                return tableItemsCount;
            }
        }

        /// <summary>
        /// Clears synchronously, without SemaphoreLocker or the CloseWindow check that
        /// ClearRangeAsync uses, then invalidates the adapter so the list redraws empty.
        /// </summary>
        public void ClearAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableItemsDict.Clear();
                SortedItems.Clear();
                _adapter.Clear();
                _adapter.NotifyDataSetInvalidated();
            });
        }

        /// <summary>
        /// Returns the group key (CustomizeData.CreateGroupKey of ID and TargetSystem) for the row
        /// at indexValue, or string.Empty when no item can be found.
        /// </summary>
        public string GetElementByIndex(int indexValue)
        {
            try
            {
                // An index past the end is clamped to the last row: with 5 rows, index 9 becomes
                // 4. With no rows the index becomes -1, the lookup throws, and the catch below
                // logs and returns string.Empty.
                if (indexValue > SortedItems.Count - 1) // -1 array starts at 0
                {
                    indexValue = SortedItems.Count - 1;
                }
                var key = SortedItems.Values[indexValue];
                // TryGetValue leaves typeItem null when the key is missing, which falls through to
                // the empty result.
                TableItemsDict.TryGetValue(key, out var typeItem);
                if (typeItem != null)
                {
                    var uk = CustomizeData.CreateGroupKey(typeItem.ID.ToString(), typeItem.TargetSystem);
                    return uk;
                }

            }
            catch (Exception ex)
            {
                var stackTraceMethod = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
            }
            return string.Empty;
        }

        /// <summary>
        /// Toggles the shared selection for the tapped row: tapping the row that is already
        /// selected clears the selection, and tapping any other row selects it.
        /// </summary>
        protected override void OpenItem(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var info = _adapter.GetItem(position).InfoItem;
                // TypeSwich.SelectedRT serves as the cleared state, so a selection whose TypeUser
                // is SelectedRT is never toggled off; it is replaced by the tapped row instead.
                if (Selected.UniqueKey == info.UniqueKey && Selected.TypeUser == info.TypeUser && !(Selected.TypeUser == TypeSwich.SelectedRT))
                {                    
                    Selected.UniqueKey = string.Empty;
                    Selected.TypeUser = TypeSwich.SelectedRT;
                    // Update with an empty id rebuilds every visible row after the selection
                    // change.
                    Update(string.Empty);
                    
                }
                else
                {
                    Selected.UniqueKey = info.UniqueKey;
                    Selected.TypeUser = info.TypeUser;                    
                    Update(string.Empty);
                }                

            });
        }

        /// <summary>
        /// Runs on the main thread because it reads list view positions and changes the adapter.
        /// </summary>
        public void Update(string id = "")
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                AndroidBase.MainThread.Work(() =>
                {
                    if (_listView != null)
                    {
                        int first = _listView.FirstVisiblePosition; // Первая позиция, в коллекции
                        int last = _listView.LastVisiblePosition; // Последняя позиция, в коллекции
                        for (int i = first; i <= last; i++) // Проходим по каждой позиции в ListView, чтобы обновить только те, которые находятся на экране отображения
                        {
                            var element = _adapter.GetItem(i);
                            // With an empty id, each visible row object is removed and put back at
                            // the same index i, so order and count stay the same; any other id
                            // leaves rows alone and only the NotifyDataSetChanged below runs.
                            if (string.IsNullOrEmpty(id))
                            {
                                _adapter.Remove(element);
                                _adapter.Insert(element, i);
                            }
                        }
                    }
                    // Needed because the adapter is created with notify-on-change off, so the
                    // Remove and Insert calls above do not refresh the list on their own.
                    _adapter.NotifyDataSetChanged();
                });
            });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without attaching to container; InitEvent and SetBgColor wire it up before
            // it is returned as the root view.
            View root = inflater.Inflate(Resource.Layout.ContactChat, container, false);

            InitEvent(root);
            SetBgColor(root);
            return root;
        }

        /// <summary>
        /// Finds the row of a group by its unique key, or returns -1. The lookup key is rebuilt as
        /// SipId + TargetSystem + "GroupSel", the same shape GetKeyItemDict gives group items:
        /// SipId 17 and TargetSystem "T" give "17TGroupSel". IndexOfValue also returns -1 when no
        /// row holds that key.
        /// </summary>
        public int GeIndexByValue(string uniqueKey)
        {
            if (AppData.GroupList.ContainsKey(uniqueKey))
                {
                var radioType = AppData.GroupList[uniqueKey];
                var uk = radioType.SipId.ToString() + radioType.TargetSystem + TypeSwich.GroupSel.ToString();                
                var index = SortedItems.IndexOfValue(uk);
                return index;
                }
            else
                return -1;
        }

        /// <summary>
        /// Удаление элементов с обновлением 
        /// </summary>
        public async Task<bool> RemoveRange(List<TypeItem> range, TypeSwich typeSwich)
        {
            // Carries the outcome out of the background lambda; its Result is read inside the lock
            // to decide on a full clear and again as the return value.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            
            try
            {
                // AddRange and ClearRangeAsync take the same SemaphoreLocker, so their edits to
                // TableItemsDict and SortedItems never interleave with these removals.
                await AndroidBase.SemaphoreLocker.LockAsync(async () =>
                {
                    await Task.Run(() =>
                    {
                        Console.WriteLine("RemoveRange");
                        List<TypeSortedItem> listSorted = new List<TypeSortedItem>();                    
                        try
                        {
                            // An empty range counts as success and changes nothing.
                            if (range.Count == 0)
                            {
                                tcs.SetResult(true);
                                return;
                            }

                            List<string> dataToRemove = new List<string>();
                            List<string> dataKeyToRemove = new List<string>();

                            foreach (var item in range)
                            {

                                // A cancel part way returns false; entries already taken out of
                                // the two collections stay removed, and the false result leads to
                                // the full clear below.
                                if (CancelAdd)
                                {
                                    tcs.SetResult(false);
                                    return;
                                }


                                var Key = GetKeyItemDict(item);

                                if (TableItemsDict.ContainsKey(Key))
                                {
                                    // Each index is read after the previous removal, so it refers
                                    // to the list as it stands now. AddData removes rows one by
                                    // one in the same order, so the recorded indexes still match.
                                    // Removing original rows 2 and 5 records 2, then 4.
                                    var i = SortedItems.IndexOfValue(Key);
                                    var deleteKey = SortedItems.Keys[i];

                                    dataToRemove.Add(deleteKey);
                                    dataKeyToRemove.Add(Key);                                    
                                    var index = i;                                                                    
                                
                                    listSorted.Add(new TypeSortedItem
                                    {
                                        Added = false,
                                        DataItem = null,
                                        InsertIndexKey = i
                                    });
                                
                                    SortedItems.RemoveAt(i);
                                    TableItemsDict.Remove(Key);
                                
                                    // Count > 30 means the 31st removal ends the loop with false;
                                    // the collected removals are not replayed, and the whole list
                                    // is cleared instead.
                                    if (listSorted.Count > MaxCountRemove)
                                    {
                                        tcs.SetResult(false);                                                             
                                        return;
                                    }
                                
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            var stackTraceMethod = ex.StackTrace;
                            EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                            tcs.SetResult(false);
                            return;
                        }
                        // Reached only when every item was handled: the removals are replayed on
                        // the adapter on the main thread.
                        AddData(listSorted);
                        tcs.SetResult(true);
                    });
                    // Any false outcome (a cancel, too many removals or an exception) can leave
                    // the adapter out of step with the collections, so ClearRange empties
                    // everything.
                    if (!tcs.Task.Result)
                    {
                        ClearRange(TypeSwich.SelectedRT);
                    }
                });
            }
            catch { }

            return tcs.Task.Result;
        }


        /// <summary>
        /// Fire-and-forget entry point for ClearRangeAsync: because the method is async void,
        /// callers, including RemoveRange while it holds the lock, do not wait for the clear to
        /// finish.
        /// </summary>
        public override async void ClearRange(TypeSwich typeSwich = TypeSwich.SelectedRT)
        {
            Console.WriteLine(" async override  ClearRangeAsync");
            CancelAdd = true;            

            CancelAdd = false;
            await ClearRangeAsync(TypeSwich.SelectedRT);
        }

        /// <summary>
        /// Empties the collections on a background task and the adapter on the main thread, all
        /// while holding SemaphoreLocker, so no add or remove runs in between.
        /// </summary>
        public async Task ClearRangeAsync(TypeSwich typeSwich = TypeSwich.SelectedRT)
        {
            try
            {
                await AndroidBase.SemaphoreLocker.LockAsync(async () =>
                {
                    Console.WriteLine("ClearRangeAsync");
                    await Task.Run(() =>
                    {
                        // The check passes the current switch value. In RadioActivity that value
                        // is compared with itself, so nothing is skipped. In MessagesUsersActivity
                        // CloseWindow is also false. In any other window nothing is cleared.
                        if (CloseWindow(MainController.Instance.Radio.СurrentTypeSwitch))
                        {
                            return;
                        }
                        TableItemsDict.Clear();
                        SortedItems.Clear();
                                               
                        // Adapter calls go to the main thread, and each one has its own catch, so
                        // a failed Clear still lets the invalidate and the field resets run.
                        AndroidBase.MainThread.Work(() =>
                        {
                            try
                            {
                                _adapter.Clear();
                            }
                            catch (Exception ex)
                            {
                                var stackTraceMethod = ex.StackTrace;
                                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                            }
                            try
                            {
                                _adapter.NotifyDataSetInvalidated();
                            }
                            catch (Exception ex)
                            {
                                var stackTraceMethod = ex.StackTrace;
                                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                            }
                            
                            // These base-class fields are reset only here, after the adapter work;
                            // an early return at the window check leaves them unchanged.
                            CountMore = 50;
                            _lock = false;                            
                        });
                    });
                });
            }
            catch { }
        }



        public void UpdateAll()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {               
                // _adapter builds itself on first use, so only _listView can be null here; no data
                // changes, and the list is only asked to redraw.
                _adapter?.NotifyDataSetChanged();
                _listView?.Invalidate();
            });
        }

        /// <summary>
        /// Merges rangeList into the table: new keys are inserted at their sorted position, changed
        /// items are moved, and unchanged ones are skipped. Each batch of up to 300 items is
        /// replayed on the adapter through AddData.
        /// </summary>
        public async Task AddRange(List<TypeItem> rangeList, bool dontReload = false, bool reloadOnlyAdded = false, TypeSwich typeSwich = TypeSwich.SelectedRT)
        {
            // CloseWindow is checked before waiting for the lock and again after getting it,
            // because the window or switch can change while the call waits.
            if (CloseWindow(typeSwich))
            {
                Console.WriteLine("Return AddRange");
                return;
            }
            if (rangeList == null || rangeList.Count == 0) return;
            try
            {               
                await AndroidBase.SemaphoreLocker.LockAsync(async () =>
               {
                   await Task.Run(() =>
                   {
                   Console.WriteLine("SemaphoreLocker.LockAsync AddRange");
                   if (CloseWindow(typeSwich))
                   {
                       Console.WriteLine("SemaphoreLocker.LockAsync Return AddRange");
                       return;
                   }                                 
                   // Nothing is added while AppData.SIPInitialized is false; a return here ends
                   // the background work without an error.
                   if (!AppData.SIPInitialized) return;

                   if (CancelAdd) return;
                   // Items go in batches of 300, each replayed with its own AddData call: 650
                   // items give batches starting at 0, 300 and 600, and the last one holds 50.
                   int to = 300;
                   for (var k = 0; k < rangeList.Count; k += to)
                   {
                       if (CancelAdd) return;
                       // For a specific typeSwich, work stops between batches once the current
                       // switch differs; SelectedRT is accepted for any switch.
                       if ((typeSwich != TypeSwich.SelectedRT) && (MainController.Instance.Radio.СurrentTypeSwitch != typeSwich))
                       {
                           Console.WriteLine("SemaphoreLocker.LockAsync Return AddRange");
                           return;
                       }
                       if (!AppData.SIPInitialized) return;

                       List<TypeSortedItem> localList = new List<TypeSortedItem>();
                        for (int i = k; i < k + to; i++)
                        {
                            if (CancelAdd) return;
                            if (i >= rangeList.Count)
                            {
                                break;
                            }
                            var typeItem = rangeList[i];
                            try
                            {
                                var key = GetKeyItemDict(typeItem);
                                string indexName = string.Empty;


                                // Groups sort by SortedIndex + UserName + key when the
                                // TimeGroupShow setting is off. All other items get the numeric
                                // CurrentType in front, so they are ordered by type first. A group
                                // with TimeGroupShow on, type value 2, SortedIndex "005", UserName
                                // "A" and key "17TGroupSel" gets "2005A17TGroupSel", and the key
                                // suffix keeps each sort string distinct.
                                if (typeItem.CurrentTypeCell == TypeSwich.GroupSel && !MainController.Instance.Settings.ValueSetting(SwitchElemetnName.TimeGroupShow))
                                {
                                    indexName = typeItem.SortedIndex + typeItem.UserName + key;
                                }
                                else
                                {
                                    indexName = ((int)typeItem.CurrentType).ToString() + typeItem.SortedIndex + typeItem.UserName + key;
                                }

                                // An item counts as already present if its key is in the
                                // dictionary, or if its sort string or key is already a
                                // SortedItems key.
                                bool IsIndexName = SortedItems.ContainsKey(indexName) || SortedItems.ContainsKey(key);

                                if (!(TableItemsDict.ContainsKey(key) || IsIndexName))
                                {
                                    // With reloadOnlyAdded, new items are skipped and only items
                                    // already listed get updated.
                                    if (reloadOnlyAdded)
                                        continue;

                                    ContactsAdapterType dataItem = null;
                                    int InsertIndexKey = -1;

                                    // The entry is added first; IndexOfKey then gives the position
                                    // it landed at, which is also its adapter insert index, and
                                    // GetItem builds the row from that same position.
                                    SortedItems.Add(indexName, key);

                                    InsertIndexKey = SortedItems.IndexOfKey(indexName);
                                    TableItemsDict.Add(key, typeItem);

                                   dataItem = GetItem(InsertIndexKey);

                                    localList.Add(new TypeSortedItem
                                    {
                                        Added = true,
                                        InsertIndexKey = InsertIndexKey,
                                        DataItem = dataItem
                                    });

                                }
                                else
                                {
                                    // An equal IndexUpdate means no change, so the item is
                                    // skipped.
                                    if (TableItemsDict[key].IndexUpdate == typeItem.IndexUpdate)  // если обновление однобоково вдоль элемнта
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        // For non-group items a new IndexUpdate alone is not
                                        // enough: if the type, both texts and the icon name all
                                        // match, the row is left in place.
                                        if (typeItem.CurrentTypeCell != TypeSwich.GroupSel && // для группы не нужна проверка на обновление, так как при обновлении группа перемещается наверх
                                          TableItemsDict[key].CurrentType == typeItem.CurrentType &&
                                          TableItemsDict[key].TextInfo == typeItem.TextInfo &&
                                          TableItemsDict[key].DetailTextInfo == typeItem.DetailTextInfo &&
                                          TableItemsDict[key].IcoName == typeItem.IcoName )
                                        {
                                            continue;
                                        }
                                    }

                                    // A changed item is moved: its old sort entry is removed, the
                                    // dictionary entry is replaced, and the item is re-added under
                                    // its new sort string, which can put it at a different
                                    // position.
                                    var index = SortedItems.IndexOfValue(key);
                                    SortedItems.RemoveAt(index);
                                    var item = TableItemsDict[key];
                                    TableItemsDict.Remove(key);
                                    TableItemsDict.Add(key, typeItem);
                                    
                                    SortedItems.Add(indexName, key);
                                    var InsertIndexKey = 0;
                                    InsertIndexKey = SortedItems.IndexOfKey(indexName);
                                    if (InsertIndexKey == -1)
                                        continue;
                                    var dataItem = GetItem(InsertIndexKey);
                                    // The removal at the old index is queued before the insert at
                                    // the new one. The new index was computed after the removal,
                                    // so AddData must apply them in this order: moving row 7 to
                                    // row 0 queues remove 7, then insert 0.
                                    localList.Add(new TypeSortedItem
                                    {
                                        Added = false,
                                        InsertIndexKey = index,
                                        DataItem = null
                                    });
                                    localList.Add(new TypeSortedItem
                                    {
                                        Added = true,
                                        InsertIndexKey = InsertIndexKey,
                                        DataItem = dataItem
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one item is logged, and the loop goes on with the
                                // next item.
                                var stackTraceMethod = ex.StackTrace;
                                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                            }

                        }

                       AddData(localList);


                   }

                   int lastVisie = -1; 
                   try
                   {
                       lastVisie = _listView.LastVisiblePosition; // Последняя позиция    
                   }
                   catch
                   {
                   }

                    Console.WriteLine("AddRange Completed");

                   });
                });
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Applies queued row changes to the adapter on the main thread in list order, then
        /// refreshes once at the end.
        /// </summary>
        void AddData(List<TypeSortedItem> listSorted)
        {
            AndroidBase.MainThread.Work(() =>
            {              
                Console.WriteLine("AddData start");
                // CancelAdd is checked before and between items; returning here or in the loop
                // skips the final NotifyDataSetChanged.
                if (CancelAdd) { 
                    return;
                }
                TryCatchMethod.ActionTryCatch(() =>
                {
                    foreach (var item in listSorted)
                    {
                        if (CancelAdd)                                                                                  
                            return;
                        
                        try
                        {
                            if (item.Added)
                            {
                                // Add appends when the list is empty and the index is 0, or when
                                // the index is Count + 1; every other index goes to Insert, which
                                // also handles an index of exactly Count. With 3 rows, index 3 is
                                // inserted and index 4 is appended.
                                if ((item.InsertIndexKey == 0 && _adapter.Count == 0) || item.InsertIndexKey == _adapter.Count + 1)
                                {
                                    _adapter.Add(item.DataItem);
                                }
                                else
                                {
                                    _adapter.Insert(item.DataItem, item.InsertIndexKey);
                                }                                                                            
                            }
                            else
                            {
                                // A removal fetches the row object at the index and removes it by
                                // object.
                                var contactType = _adapter.GetItem(item.InsertIndexKey);
                                _adapter.Remove(contactType);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are caught per item, so one bad index does not stop the rest.
                            var stackTraceMethod = ex.StackTrace;
                            EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                        }
                    }                    
                    _adapter.NotifyDataSetChanged();
                  
                    
                });
                Console.WriteLine("AddData completed");
            });

            
        }              
        
        /// <summary>
        /// Same lookup as GetElementByIndex but without clamping or a catch, so an out-of-range
        /// index or a missing key throws to the caller.
        /// </summary>
        public string GetUniqueKey(int indexPath)
        {
            var key = SortedItems.Values[indexPath];
            var typeItem = TableItemsDict[key];
            var uk = CustomizeData.CreateGroupKey(typeItem.ID.ToString(), typeItem.TargetSystem);            
            return uk;
        }

        /// <summary>
        /// Builds the adapter row for a sorted position: the titles come from the item texts, and
        /// InfoItem holds the group key, user name and cell type that OpenItem compares with
        /// Selected. Returns null when the index or key lookup fails.
        /// </summary>
        protected ContactsAdapterType GetItem(int indexPath)
        {
            try
            {
                var key = SortedItems.Values[indexPath];
                var typeItem = TableItemsDict[key];
                var uk = CustomizeData.CreateGroupKey(typeItem.ID.ToString(), typeItem.TargetSystem);
                var messageKey = new MessageKeyType { UniqueKey = uk, UserName = typeItem.UserName, TypeUser = typeItem.CurrentTypeCell };
                return new ContactsAdapterType { 
                    TextTitle = typeItem.TextInfo, 
                    TextSubTitle = typeItem.DetailTextInfo,
                    InfoItem = messageKey
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Dictionary key of an item: the ID plus the cell type, with TargetSystem in between for
        /// groups, so the same ID in two target systems stays separate. ID 17, TargetSystem "T" and
        /// GroupSel give "17TGroupSel". On an exception, such as a null item, the error is logged
        /// and an empty string is returned.
        /// </summary>
        protected string GetKeyItemDict(TypeItem item)
        {
            try
            {
                string key = null;
                if (item.CurrentTypeCell == TypeSwich.GroupSel)
                {
                    key = item.ID.ToString() + item.TargetSystem;
                }
                else
                {
                    key = item.ID.ToString();
                }
                return key + item.CurrentTypeCell.ToString();
            }
            catch (Exception ex)
            {
                var stackTraceMethod = ex.StackTrace;
                EventManager.AddLog?.Invoke(stackTraceMethod, LogsState.Error);
                return "";
            }
        }

        /// <summary>
        /// Returns true when list work should be skipped: in RadioActivity when the current switch
        /// differs from typeSwich, never in MessagesUsersActivity, and always in any other window.
        /// </summary>
        private bool CloseWindow(TypeSwich typeSwich = TypeSwich.SelectedRT)
        {
            if (AppActivity.CurrentWindow == "RadioActivity")
            {
                return MainController.Instance.Radio.СurrentTypeSwitch != typeSwich;
            }
            else if (AppActivity.CurrentWindow == "MessagesUsersActivity")
            {
                return false;
            }
            return true;
        }



    }
}
