/*
 * Builds the sectioned list of contacts with messages: favourites, dispatchers, groups and radios.
 * GetSortedData turns each AppData dictionary into pairs of a sort key and an id, and collects
 * favourites in a second list. AllData wraps each pair in a MessageUserItem tagged with its kind
 * and section title. It keeps only groups and radios that have messages, drops intercom groups,
 * and hands each section to AddToTable, which subclasses implement. ViewWillAppear subscribes
 * events through the base before filling the list.
 */
using System;
using System.Collections.Concurrent;
using MelriLix;

namespace MelriLix
{
    /// <summary>
	/// Класс наследующий <see cref="MessagesBase"/> - класс в котором инкапсулируются данные для отображении окна сообщений
	/// </summary>
    public class MessagesUserListBase : MessagesBase
    {
        /// <summary>
        /// Окно готово к отображению, подключение событий
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            AllData();
        }

        /// <summary>
        /// Установка языка отображения
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
        }

        /// <summary>
        /// Unregistered entries are skipped. The key is "A" for Active or "I" for any other state,
        /// followed by UserName. An active "Bob" becomes "ABob" and an offline "Ann" becomes
        /// "IAnn", so after sorting every active user precedes inactive ones, with names ordered
        /// within each half. A favourite is added to both lists.
        /// </summary>
        public void GetSortedData(
            ConcurrentDictionary<string, RadioType> dict, 
            ref TupleList<string, string> list, 
            ref TupleList<string, string> favourite)
        {
            foreach (var item in dict)
            {
                if (item.Value.State == RadioState.Unregister) continue;
                var value = (item.Value.State == RadioState.Active ? "A" : "I") + item.Value.UserName;
                list.Add(value, item.Key);
                if (item.Value.Favorite) favourite.Add(value, item.Key);
            }
            list?.Sort();
            favourite?.Sort();
        }

        /// <summary>
        /// Заполняем список всей информацией
        /// </summary>
        public virtual void AllData()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var favorites = new TupleList<string, string>();
                var favoritesGroup = new TupleList<string, string>();
                var favoritesRadio = new TupleList<string, string>();
                var dispatcher = new TupleList<string, string>();
                var group = new TupleList<string, string>();
                var radio = new TupleList<string, string>();

                GetSortedData(AppData.DispatcherList, ref dispatcher, ref favorites);
                GetSortedData(AppData.GroupList, ref group, ref favoritesGroup);
                GetSortedData(AppData.RadioList, ref radio, ref favoritesRadio);

                TupleList<string, MessageUserItem> listFavorites = new TupleList<string, MessageUserItem>();
                TupleList<string, MessageUserItem> listDispatcher = new TupleList<string, MessageUserItem>();
                TupleList<string, MessageUserItem> listGroup = new TupleList<string, MessageUserItem>();
                TupleList<string, MessageUserItem> listRadio = new TupleList<string, MessageUserItem>();

                // Favourites are appended in dispatcher, group, radio order. Each part is already
                // sorted, but the combined list is not re-sorted here, and favourites are not
                // filtered by HasMessage.
                if (favorites.Count > 0 || favoritesGroup.Count > 0 || favoritesRadio.Count > 0)
                {
                    foreach (Tuple<string, string> value in favorites)
                    {
                          // CurrentItemType records the contact's kind, while TittleItem records
                          // the section the row belongs to.
                          listFavorites.Add(value.Item1,
                            new MessageUserItem
                            {
                                CurrentItemType = MessageUserItemType.DispatcherItem,
                                TittleItem = MessageUserItemType.FavoriteTitle,
                                Key = value.Item2
                            });
                    }
                    foreach (Tuple<string, string> value in favoritesGroup)
                    {
                           listFavorites.Add(value.Item1,
                            new MessageUserItem
                            {
                                CurrentItemType = MessageUserItemType.GroupItem,
                                TittleItem = MessageUserItemType.FavoriteTitle,
                                Key = value.Item2
                            });
                    }
                    foreach (Tuple<string, string> value in favoritesRadio)
                    {
                        listFavorites.Add(value.Item1,
                            new MessageUserItem
                            {
                                CurrentItemType = MessageUserItemType.RadioItem,
                                TittleItem = MessageUserItemType.FavoriteTitle,
                                Key = value.Item2
                            });
                    }
                }


                if (dispatcher.Count > 0)
                {
                    foreach (Tuple<string, string> name in dispatcher)
                    {
                        // Every dispatcher is listed, with no message check.
                        listDispatcher.Add(name.Item1,
                            new MessageUserItem
                            {
                                CurrentItemType = MessageUserItemType.DispatcherItem,
                                TittleItem = MessageUserItemType.DispatcherTitle,
                                Key = name.Item2
                            });
                    }
                }

                if (group.Count > 0)
                {
                    foreach (Tuple<string, string> name in group)
                    {
                        try
                        {
                            // The GroupList indexer throws KeyNotFoundException if the group has
                            // been removed since GetSortedData ran. The catch then skips only that
                            // group. Intercom groups and groups without messages are left out.
                            if (AppData.IntercomGroup(AppData.GroupList[name.Item2].SipId)) continue;
                            if (!AppData.HasMessage(new MessageKeyType {TypeUser = TypeSwich.Group, UniqueKey = name.Item2}))
                                continue;
                            listGroup.Add(name.Item1,
                                new MessageUserItem
                                {
                                    CurrentItemType = MessageUserItemType.GroupItem,
                                    TittleItem = MessageUserItemType.GroupTitle,
                                    Key = name.Item2
                                });
                        }
                        catch { }
                    }
                }

                if (radio.Count > 0)
                {
                    foreach (Tuple<string, string> value in radio)
                    {
                        // Radios without messages are skipped. There is no try/catch here, unlike
                        // the group loop.
                        if (!AppData.HasMessage(new MessageKeyType {TypeUser = TypeSwich.Radio, UniqueKey = value.Item2}))
                            continue;
                        listRadio.Add(value.Item1,
                            new MessageUserItem
                            {
                                CurrentItemType = MessageUserItemType.RadioItem,
                                TittleItem = MessageUserItemType.RadioTitle,
                                Key = value.Item2
                            });
                    }
                }
                // All four sections are passed in this fixed order, including empty ones, so
                // AddToTable must cope with an empty list.
                AddToTable(listFavorites, MessageUserItemType.FavoriteTitle);
                AddToTable(listDispatcher, MessageUserItemType.DispatcherTitle);
                AddToTable(listGroup, MessageUserItemType.GroupTitle);
                AddToTable(listRadio, MessageUserItemType.RadioTitle);
            });
        }

        /// <summary>
        /// Subclass hook that draws one section under the given title type. The base does nothing.
        /// </summary>
        public virtual void AddToTable(TupleList<string, MessageUserItem> list, MessageUserItemType type) { }
    }
}
