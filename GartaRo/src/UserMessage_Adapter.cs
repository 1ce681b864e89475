/*
 * Feeds a RecyclerView with a contact list split into Favorites, Dispatcher, Group and Radio
 * sections, each shown as a header row followed by its matching contacts. Callers load each
 * section through AddData as name-keyed tuple lists. ListElements flattens these lists, applying
 * the controller's search text and the set of collapsed headers, and the result is cached in
 * _listItems until a reset through the ListItems setter. OnBindViewHolder resolves each row's name
 * and detail from AppData, lets header rows collapse or expand their section with range
 * notifications, and forwards contact taps to ItemClick. UpdateItem renames or removes one contact
 * after a state change and refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Java.Util;
using MelriLix;

namespace GartaRo
{
	public class UserMessage_Adapter : RecyclerView.Adapter, View.IOnLongClickListener,
	                                   View.IOnClickListener
	{
		protected readonly Activity _context;
		public Action<int> ItemClick;
		public RecyclerView Recycler;

		/// <summary>
		/// Rows each section contributed at the last rebuild; they stay zero for an empty or
		/// collapsed section and give the ranges for the header click animations.
		/// </summary>
		int FavotiteCount { get; set; }
		int GroupCount { get; set; }
		int RadioCount { get; set; }
		int DispatcherCount { get; set; }

		/// <summary>
		/// Rebuilds lazily: reading while the cache is empty fills it from ListElements, and any
		/// assignment, null included, only clears the cache. When the search leaves nothing to
		/// show, the cache stays empty and each read rebuilds it.
		/// </summary>
		protected List<MessageUserItem> ListItems
		{
			get
			{
				if(_listItems.Count == 0)
					_listItems.AddRange(ListElements);
				return _listItems;
			}
			set { _listItems.Clear(); }
		}

		/// <summary>
		/// Reads the unregister result first. When it is true, the contact is dropped from
		/// Favorites and from its category list; otherwise the entry is renamed so that its
		/// one-letter state prefix matches the new state.
		/// </summary>
		public void UpdateItem(MessageKeyType mkt)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var _result = AppData.UnregisterStateByID(mkt.TypeUser, mkt.UniqueKey);
				var stateOk = AppData.StateInfoByID(mkt.TypeUser, mkt.UniqueKey);
				// Example: for state true and user name Bob, newName is ABob and oldName is IBob,
				// so an entry stored as IBob is found, re-added as ABob and the list is sorted
				// again.
				var stateA = stateOk ? "A" : "I";
				var stateB = !stateOk ? "A" : "I";
				var newName = stateA + mkt.UserName;
				var oldName = stateB + mkt.UserName;
				MessageUserItemType itemType = MessageUserItemType.DispatcherItem;
				TupleList<string, MessageUserItem> oldlist = new TupleList<string, MessageUserItem>();
				int _remove = 0;
				bool hiden = false;
				// A TypeUser outside these three cases keeps the Dispatcher item type and a fresh
				// empty list, so only Favorites can match.
				switch(mkt.TypeUser)
				{
					case TypeSwich.Radio:
						hiden = HidenItems.Contains(MessageUserItemType.RadioTitle);
						itemType = MessageUserItemType.RadioItem;
						oldlist = _listRadio;
						break;
					case TypeSwich.Group:
						hiden = HidenItems.Contains(MessageUserItemType.GroupTitle);
						itemType = MessageUserItemType.GroupItem;
						oldlist = _listGroup;
						break;
					case TypeSwich.Dispatcher:
						hiden = HidenItems.Contains(MessageUserItemType.DispatcherTitle);
						itemType = MessageUserItemType.DispatcherItem;
						oldlist = _listDispatcher;
						break;
				}

				// The refresh is skipped only when both the category section and Favorites are
				// collapsed.
				hiden = hiden && HidenItems.Contains(MessageUserItemType.FavoriteTitle);

				if(_result)
				{

					// The item type check keeps an entry of another category with the same key
					// from matching; the last match is the one removed.
					_remove = _listFavorites.FindLastIndex(t => t.Item2.CurrentItemType == itemType && t.Item2.Key == mkt.UniqueKey);
					if(_remove >= 0)
					{
						var xx = _listFavorites[_remove].Item2;
						_listFavorites.RemoveAt(_remove);
					}

					_remove = oldlist.FindLastIndex(t => t.Item2.CurrentItemType == itemType && t.Item2.Key == mkt.UniqueKey);
					if(_remove >= 0)
					{
						var xx = oldlist[_remove].Item2;
						oldlist.RemoveAt(_remove);
					}

				}
				else
				{

					_remove = _listFavorites.FindLastIndex(t => t.Item1 == oldName && t.Item2.CurrentItemType == itemType && t.Item2.Key == mkt.UniqueKey);
					if(_remove >= 0)
					{
						var xx = _listFavorites[_remove].Item2;
						_listFavorites.RemoveAt(_remove);
						_listFavorites.Add(newName, xx);
						_listFavorites.Sort();
					}

					_remove = oldlist.FindLastIndex(t => t.Item1 == oldName && t.Item2.CurrentItemType == itemType && t.Item2.Key == mkt.UniqueKey);
					if(_remove >= 0)
					{
						var xx = oldlist[_remove].Item2;
						oldlist.RemoveAt(_remove);
						oldlist.Add(newName, xx);
						oldlist.Sort();
					}

				}

				if(!hiden)
					UpdateAll();
			});
		}

		/// <summary>
		/// Per-section sources keyed by display name; AddData replaces them wholesale and
		/// UpdateItem edits single entries.
		/// </summary>
		protected TupleList<string, MessageUserItem> _listRadio = new TupleList<string, MessageUserItem>();
		protected TupleList<string, MessageUserItem> _listGroup = new TupleList<string, MessageUserItem>();
		protected TupleList<string, MessageUserItem> _listDispatcher = new TupleList<string, MessageUserItem>();
		protected TupleList<string, MessageUserItem> _listFavorites = new TupleList<string, MessageUserItem>();

		protected List<MessageUserItem> _listItems = new List<MessageUserItem>();

		/// <summary>
		/// Header types whose sections are collapsed; ClearHiden and ClearAll expand everything
		/// again.
		/// </summary>
		List<MessageUserItemType> HidenItems = new List<MessageUserItemType>();

		/// <summary>
		/// Filters a section by the search text, matched against the title and detail that GetItem
		/// resolves. For a collapsed section it stops at the first match, because the caller then
		/// only needs to know whether the header has anything to show.
		/// </summary>
		protected List<MessageUserItem> ListInSearch(TupleList<string,
			MessageUserItem> _list, string search, bool hiden)
		{
			var result = new List<MessageUserItem>();
			var tittle = "";
			var message = "";
			foreach(var _ch in _list)
			{
				var _type = GetItem(_ch.Item2.CurrentItemType, _ch.Item2.Key,
					ref tittle, ref message);

				if(SearchShow(tittle, message, search))
				{
					result.Add(_ch.Item2);
					if(hiden)
						return result;
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the flat row list in the fixed order Favorites, Dispatcher, Group, Radio and
		/// resets the four counts on every read. A header is added when at least one entry passes
		/// the search, even for a collapsed section, but the entries and their count are added only
		/// when the section is expanded. Example: Dispatcher with 5 entries, 2 of them matching,
		/// gives a header plus 2 rows and DispatcherCount 2 when expanded; when collapsed it gives
		/// just the header and DispatcherCount 0.
		/// </summary>
		protected List<MessageUserItem> ListElements
		{
			get
			{
				List<MessageUserItem> result = new List<MessageUserItem>();
				var search = MainController.Instance.MessageUserList.SearchText;
				var isSearch = !string.IsNullOrEmpty(search);
				FavotiteCount = 0;
				RadioCount = 0;
				GroupCount = 0;
				DispatcherCount = 0;

				if(_listFavorites.Count > 0)
				{
					var hidenB = HidenItems.Contains(MessageUserItemType.FavoriteTitle);
					var resultlist = ListInSearch(_listFavorites, search, hidenB);

					if(resultlist.Count > 0)
					{
						result.Add(new MessageUserItem { CurrentItemType = MessageUserItemType.FavoriteTitle, TittleItem = MessageUserItemType.Row });
					}

					if(!hidenB)
					{
						result.AddRange(resultlist);
						FavotiteCount = resultlist.Count;
					}
				}

				if(_listDispatcher.Count > 0)
				{
					var hidenB = HidenItems.Contains(MessageUserItemType.DispatcherTitle);
					var resultlist = ListInSearch(_listDispatcher, search, hidenB);
					if(resultlist.Count > 0)
					{
						result.Add(new MessageUserItem { CurrentItemType = MessageUserItemType.DispatcherTitle, TittleItem = MessageUserItemType.Row });
					}

					if(!hidenB)
					{
						result.AddRange(resultlist);
						DispatcherCount = resultlist.Count;
					}
				}

				if(_listGroup.Count > 0)
				{
					var hidenB = HidenItems.Contains(MessageUserItemType.GroupTitle);
					var resultlist = ListInSearch(_listGroup, search, hidenB);
					if(resultlist.Count > 0)
					{
						result.Add(new MessageUserItem { CurrentItemType = MessageUserItemType.GroupTitle, TittleItem = MessageUserItemType.Row });
					}

					if(!hidenB)
					{
						result.AddRange(resultlist);
						GroupCount = resultlist.Count;
					}
				}

				if(_listRadio.Count > 0)
				{
					var hidenB = HidenItems.Contains(MessageUserItemType.RadioTitle);
					var resultlist = ListInSearch(_listRadio, search, hidenB);
					if(resultlist.Count > 0)
					{
						result.Add(new MessageUserItem { CurrentItemType = MessageUserItemType.RadioTitle, TittleItem = MessageUserItemType.Row });
					}

					if(!hidenB)
					{
						result.AddRange(resultlist);
						RadioCount = resultlist.Count;
					}
				}

				return result;
			}
		}

		public UserMessage_Adapter(Activity context)
		{
			_context = context;
		}

		/// <summary>
		/// Indexes the cached list, rebuilding it first if it is empty; the position must lie
		/// within ItemCount.
		/// </summary>
		public MessageUserItem GetItem(int position)
		{
			return ListItems[position];
		}

		/// <summary>
		/// A null or empty search shows everything; otherwise a case-insensitive substring match in
		/// either the title or the detail text is enough.
		/// </summary>
		bool SearchShow(string tittle, string text, string search)
		{
			if(string.IsNullOrEmpty(search))
				return true;

			if(!tittle.Contains(search, StringComparison.InvariantCultureIgnoreCase)
			&& !text.Contains(search, StringComparison.InvariantCultureIgnoreCase))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces the one section source chosen by its header type, then rebuilds the cache by
		/// reading ListItems; any other type only rebuilds. No change notification is raised here,
		/// so the caller must redraw.
		/// </summary>
		public void AddData(TupleList<string, MessageUserItem> list, MessageUserItemType typeItem)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				ListItems = null;
				switch(typeItem)
				{
					case MessageUserItemType.RadioTitle:
						_listRadio.Clear();
						_listRadio.AddRange(list);
						break;
					case MessageUserItemType.GroupTitle:
						_listGroup.Clear();
						_listGroup.AddRange(list);
						break;
					case MessageUserItemType.DispatcherTitle:
						_listDispatcher.Clear();
						_listDispatcher.AddRange(list);
						break;
					case MessageUserItemType.FavoriteTitle:
						_listFavorites.Clear();
						_listFavorites.AddRange(list);
						break;
				}

				var abras = ListItems;
			});
		}

		/// <summary>
		/// Expands every section and redraws the whole list.
		/// </summary>
		public void ClearHiden()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				HidenItems.Clear();
				ListItems = null;
				NotifyDataSetChanged();
			});
		}

		public void ClearAll()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				HidenItems.Clear();
				Clear();
			});
		}

		/// <summary>
		/// Empties all four sources but keeps the collapsed set, which ClearAll also empties.
		/// </summary>
		public void Clear()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				_listRadio.Clear();
				_listGroup.Clear();
				_listDispatcher.Clear();
				_listFavorites.Clear();
				ListItems = null;
				NotifyDataSetChanged();
			});
		}

		public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
		{
			Recycler = recyclerView;
			// No off-screen views are kept in the cache, so every row scrolled back into view is
			// bound again by OnBindViewHolder.
			Recycler.SetItemViewCacheSize(0);
			base.OnAttachedToRecyclerView(recyclerView);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = _context.LayoutInflater.Inflate(Resource.Layout.ListItem_MessageUser, parent, false);
			var vh = new MessageListHolder(view);
			return vh;
		}

		public override int ItemCount => ListItems.Count;

		bool Show(MessageUserItemType item)
		{
			return !HidenItems.Contains(item);
		}

		/// <summary>
		/// Looks up the contact in the AppData dictionary for its item type and writes the name to
		/// tittle and the detail to text; group rows show the server name, the other two show the
		/// SipId. For header and other types an empty RadioType is returned and the ref strings
		/// keep the values passed in.
		/// </summary>
		RadioType GetItem(MessageUserItemType typeItem, string key, ref string tittle, ref string text)
		{
			var result = new RadioType();
			switch(typeItem)
			{
				case MessageUserItemType.RadioItem:
					result = AppData.RadioList[key];
					text = result.SipId;
					tittle = result.UserName;
					break;
				case MessageUserItemType.GroupItem:
					result = AppData.GroupList[key];
					text = result.ServerName;
					tittle = result.UserName;
					break;
				case MessageUserItemType.DispatcherItem:
					result = AppData.DispatcherList[key];
					text = result.SipId;
					tittle = result.UserName;
					break;
			}

			return result;
		}

		/// <summary>
		/// Every row uses the same layout. The row's TittleItem chooses whether the header, button
		/// or contact sub-layout is visible, while CurrentItemType picks the text and the icon key.
		/// </summary>
		public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
		{
			var holder = viewHolder as MessageListHolder;
			var curentTypeTittle = ListItems[position].TittleItem;
			holder.MainLayout.Visibility = ViewStates.Visible;
			holder.IcoSelect.Visibility = ViewStates.Gone;
			var typeItem = ListItems[position].CurrentItemType;
			var key = ListItems[position].Key;
			var text = string.Empty;
			var tittle = string.Empty;
			var _types = GetItem(typeItem, key, ref tittle, ref text);

			var markKey = new MessageKeyType { UniqueKey = key };

			switch(typeItem)
			{
				case MessageUserItemType.AddGroup:
					holder.TextButton.Text = Localize.CurrentLanguage.NewGroupChat;
					break;
				case MessageUserItemType.FavoriteTitle:
					holder.TextTitle.Text = Localize.CurrentLanguage.Favorites.ToUpper();
					break;
				case MessageUserItemType.RadioTitle:
					holder.TextTitle.Text = Localize.CurrentLanguage.Radio_Radios.ToUpper();
					break;
				case MessageUserItemType.GroupTitle:
					holder.TextTitle.Text = Localize.CurrentLanguage.Radio_TalkGroups.ToUpper();
					break;
				case MessageUserItemType.DispatcherTitle:
					holder.TextTitle.Text = Localize.CurrentLanguage.Radio_Dispatchers.ToUpper();
					break;
				case MessageUserItemType.RadioItem:
					markKey.TypeUser = TypeSwich.Radio;
					break;
				case MessageUserItemType.GroupItem:
					markKey.TypeUser = TypeSwich.Group;
					// Group rows replace the list key with one built from the SipId and
					// TargetSystem before the key is used for the icon.
					markKey.UniqueKey = CustomizeData.CreateGroupKey(_types.SipId.ToString(), _types.TargetSystem);
					break;
				case MessageUserItemType.DispatcherItem:
					markKey.TypeUser = TypeSwich.Dispatcher;
					break;
			}

			var _click = new ClickEvent();

			switch(curentTypeTittle)
			{
				case MessageUserItemType.Row:

					var textCollorTittle = (MainController.Instance.NightMode ? ColorInfo.ChatTimeNight : Color.Black);
					var sepViewColor = (MainController.Instance.NightMode ? ColorInfo.ChatTimeNight : ColorInfo.ChatAttachIco);
					holder.LayoutTittle.Visibility = ViewStates.Visible;
					holder.LayoutContact.Visibility = ViewStates.Gone;
					holder.LayoutButton.Visibility = ViewStates.Gone;
					holder.TextTitle.SetTextColor(textCollorTittle);
					holder.SepView.SetBackgroundColor(sepViewColor);
					holder.IcoArrTitle.SetImageResource(
						MainController.Instance.NightMode ? (HidenItems.Contains(typeItem) ?
					 Resource.Drawable.tab_arrow_down_night : Resource.Drawable.tab_arrow_up_night)
					 : HidenItems.Contains(typeItem) ? Resource.Drawable.tab_arrow_down :
					 Resource.Drawable.tab_arrow_up);
					// Toggles the section. The counts are saved before the cache is cleared,
					// because collapsing must remove as many rows as were shown, while expanding
					// inserts the counts produced by the rebuild that follows. Rows start at
					// position + 1 since they sit directly below the header, and the header itself
					// is then redrawn to flip its arrow. Example: a header at position 3 with 4
					// visible rows collapses by removing positions 4 to 7.
					_click.Act = () =>
					{
						var countFavorite = FavotiteCount;
						var countRadio = RadioCount;
						var countdispatcher = DispatcherCount;
						var countgroup = GroupCount;
						ListItems = null;
						// The bound position can be stale after earlier inserts or removals, so
						// the holder's current position is read at click time.
						position = viewHolder.AbsoluteAdapterPosition;
						if(HidenItems.Contains(typeItem))
						{
							HidenItems.Remove(typeItem);
							var list = ListItems;
							switch(typeItem)
							{
								case MessageUserItemType.FavoriteTitle:
									NotifyItemRangeInserted(position + 1, FavotiteCount);
									break;
								case MessageUserItemType.RadioTitle:
									NotifyItemRangeInserted(position + 1, RadioCount);
									break;
								case MessageUserItemType.DispatcherTitle:
									NotifyItemRangeInserted(position + 1, DispatcherCount);
									break;
								case MessageUserItemType.GroupTitle:
									NotifyItemRangeInserted(position + 1, GroupCount);
									break;
							}
						}
						else
						{
							HidenItems.Add(typeItem);
							var list = ListItems;
							switch(typeItem)
							{
								case MessageUserItemType.FavoriteTitle:
									NotifyItemRangeRemoved(position + 1, countFavorite);
									break;
								case MessageUserItemType.RadioTitle:
									NotifyItemRangeRemoved(position + 1, countRadio);
									break;
								case MessageUserItemType.DispatcherTitle:
									NotifyItemRangeRemoved(position + 1, countdispatcher);
									break;
								case MessageUserItemType.GroupTitle:
									NotifyItemRangeRemoved(position + 1, countgroup);
									break;
							}
						}

						NotifyItemChanged(position);
					};

					holder.MainLayout.SetOnClickListener(_click);

					break;

				case MessageUserItemType.Button:

					var textCollor = MainController.Instance.NightMode ? ColorInfo.ConnectionManagerButtonsDark : ColorInfo.AppBlueLight;
					holder.LayoutTittle.Visibility = ViewStates.Gone;
					holder.LayoutButton.Visibility = ViewStates.Visible;
					holder.LayoutContact.Visibility = ViewStates.Gone;
					holder.TextButton.SetTextColor(textCollor);
					holder.IcoButton.SetImageResource(MainController.Instance.NightMode ? Resource.Drawable.addgroup_night : Resource.Drawable.addgroup);
					// Button rows only refresh the position on click; no action follows it.
					_click.Act = () =>
					{
						position = viewHolder.AbsoluteAdapterPosition;
					};
					holder.MainLayout.SetOnClickListener(_click);
					break;
				default:
					_click.Act = () =>
					{
						position = viewHolder.AbsoluteAdapterPosition;
						ItemClick?.Invoke(position);
					};
					holder.MainLayout.SetOnClickListener(_click);

					holder.LayoutTittle.Visibility = ViewStates.Gone;
					holder.LayoutButton.Visibility = ViewStates.Gone;
					holder.LayoutContact.Visibility = ViewStates.Visible;
					var _click2 = new ClickEvent();
					_click2.Act = () =>
					{
						position = viewHolder.AbsoluteAdapterPosition;
						ItemClick?.Invoke(position);
					};
					// A view holds one click listener, so this assignment replaces the one set
					// just above; both invoke ItemClick with the current position.
					holder.MainLayout.SetOnClickListener(_click2);

					markKey.UserName = _types.UserName;
					holder.TextName.Text = tittle;
					holder.TextMessage.Text = text;
					var nightMode = MainController.Instance.NightMode;
					var textCollor2 = nightMode ? Color.White : Color.Black;
					var textCollor1 = nightMode ? ColorInfo.TextSelectedNight : Color.Black;
					var alphaNight = nightMode ? 1f : 0.8f;
					holder.TextName.SetTextColor(textCollor2);
					holder.TextMessage.SetTextColor(textCollor1);
					holder.TextMessage.Alpha = alphaNight;

					// Contacts that AppData reports as system dispatchers get their icon under
					// TypeSwich.TrbonetSystem instead of their own type.
					if (AppData.SystemDispatcher(markKey))
						markKey.TypeUser = TypeSwich.TrbonetSystem;

					DataImages.SetIco(markKey, holder.ImgTint,
						holder.ImgIco, holder.ImgTitle,
						ResType.UserChoose,
						NavigationUi.Instance.HeightIco);


					break;
			}
		}

		/// <summary>
		/// Returns true, so every long click counts as handled and nothing else acts on it.
		/// </summary>
		public bool OnLongClick(View v)
		{
			return true;
		}

		/// <summary>
		/// Looks up the child views of ListItem_MessageUser once per holder, so binding does not
		/// repeat FindViewById lookups.
		/// </summary>
		class MessageListHolder : RecyclerView.ViewHolder
		{

			public MessageListHolder(View view) : base(view)
			{
				MainLayout = view;
				TextName = view.FindViewById<TextView>(Resource.Id.tvName);
				TextMessage = view.FindViewById<TextView>(Resource.Id.tvMessage);
				TextTitle = view.FindViewById<TextView>(Resource.Id.item_Title);
				ImgIco = view.FindViewById<ImageView>(Resource.Id.imgIco);
				ImgTint = view.FindViewById<ImageView>(Resource.Id.imgTint);
				ImgTitle = view.FindViewById<TextView>(Resource.Id.img_title);
				IcoArrTitle = view.FindViewById<ImageView>(Resource.Id.item_GroupLogo);
				IcoButton = view.FindViewById<ImageView>(Resource.Id.item_IcoButton);
				IcoSelect = view.FindViewById<ImageView>(Resource.Id.icoSelect);
				LayoutTittle = view.FindViewById<LinearLayout>(Resource.Id.item_Title_Layout);
				LayoutContact = view.FindViewById<LinearLayout>(Resource.Id.item_Layout);
				LayoutButton = view.FindViewById<LinearLayout>(Resource.Id.item_Button_Layout);
				TextButton = view.FindViewById<TextView>(Resource.Id.item_Button_textView);
				SepView = view.FindViewById<View>(Resource.Id.UserItemView);
			}

			public TextView TextName { get; set; }
			public View MainLayout { get; set; }
			public View SepView { get; set; }
			public TextView TextMessage { get; set; }
			public ImageView ImgIco { get; set; }
			public ImageView ImgTint { get; set; }
			public ImageView IcoArrTitle { get; set; }
			public ImageView IcoButton { get; set; }
			public ImageView IcoSelect { get; set; }
			public TextView ImgTitle { get; set; }
			public TextView TextTitle { get; set; }
			public TextView TextButton { get; set; }
			public LinearLayout LayoutTittle { get; set; }
			public LinearLayout LayoutContact { get; set; }
			public LinearLayout LayoutButton { get; set; }
		}

		/// <summary>
		/// Clears and immediately rebuilds the cache before the full redraw, so ItemCount already
		/// reflects the new rows.
		/// </summary>
		public void UpdateAll()
		{
			ListItems = null;
			var list = ListItems;
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Does nothing; row taps go through the ClickEvent listeners set in OnBindViewHolder.
		/// </summary>
		public void OnClick(View v)
		{
		}
	}
}
