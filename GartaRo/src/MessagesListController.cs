/*
 * Connects the shared messages controller logic to the Android chat list screen. Data changes such
 * as added, updated, renamed or removed chats are forwarded to the TableMessageList.NewInstance
 * table, and the bottom bar's icon handlers are rebuilt from the adapter's current selection.
 * Selection state (SelectedItemUUID) and the inherited ArchiveMessage flag decide what the bar
 * icons and the back button do. Every entry point runs inside TryCatchMethod.ActionTryCatch.
 */
using System.Collections.Generic;
using static MelriLix.MessagesControllerBase;

namespace GartaRo
{
   public class MessagesListController : MelriLix.MessagesControllerBase
   {
      /// <summary>
      /// The window the list is shown in, as set by the screen that opens it.
      /// </summary>
      public TypeWindow CurrentType;

      public void SetType(TypeWindow type)
      {
         CurrentType = type;
      }

      /// <summary>
      /// Returns the stored value of the ShowSystemMessages switch.
      /// </summary>
      protected override bool HideSystemNames
      {
         get
         {
            return MainController.Instance.Settings.ValueSetting(SwitchElemetnName.ShowSystemMessages);
         }
      }

      public override void ViewWillAppear()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            base.ViewWillAppear();
            SetNavButtons();
            TableMessageList.NewInstance.Adapter.Unselected();
         });
      }
      /// <summary>
      /// All five bar handlers are set to null before subscribing, so repeated calls never stack
      /// duplicate delegates. With nothing selected, icons 1 to 3 open archives, search and the
      /// user list. With a chat selected, icons 1 to 4 pin, delete, mute and archive it. Icon 5,
      /// and icon 4 when nothing is selected, stay without a handler. SetButtons runs last so the
      /// activity draws the bar after the handlers are in place.
      /// </summary>
      public override void SetNavButtons()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
            NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
            NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
            NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
            NavigationUi.Instance.AppActivityMain.BarIco5Click = null;
            if (string.IsNullOrEmpty(TableMessageList.NewInstance.Adapter.SelectedItemUUID))
            {
               NavigationUi.Instance.AppActivityMain.BarIco1Click += ShowArchives;
               NavigationUi.Instance.AppActivityMain.BarIco2Click += SeachClick;
               NavigationUi.Instance.AppActivityMain.BarIco3Click += MainController.Instance.OpenUserList;

            }
            else
            {
               NavigationUi.Instance.AppActivityMain.BarIco1Click += ActionPin;
               NavigationUi.Instance.AppActivityMain.BarIco2Click += ActionDelete;
               NavigationUi.Instance.AppActivityMain.BarIco3Click += ActionMute;
               NavigationUi.Instance.AppActivityMain.BarIco4Click += ActionArchive;

            }
            MessagesActivity.Instance.SetButtons();
         });
      }


      /// <summary>
      /// Pins the chat at the adapter's selected position, the row that made SetNavButtons offer
      /// this action.
      /// </summary>
      public void ActionPin()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
              TableMessageList.NewInstance.PinItemClick(TableMessageList.NewInstance.Adapter.GetPositionSelected);
         });
      }
      public void ActionArchive()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.ArchiveItemClick(TableMessageList.NewInstance.Adapter.GetPositionSelected);
         });
      }
      public void ActionMute()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.MuteItemClick(TableMessageList.NewInstance.Adapter.GetPositionSelected);
         });
      }
      public void ActionDelete()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.DeleteItemClick(TableMessageList.NewInstance.Adapter.GetPositionSelected);
         });
      }

      protected override void UpdateNightMode()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.UpdateNightMode();
         });
      }
      /// <summary>
      /// When a chat's id changes, the old id is dropped from the parser and both rows are
      /// refreshed, so the stale row and the new one each redraw.
      /// </summary>
      protected override void UpdateChatID(string oldId, string newId)
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            MessageParser.Instance.RemoveChat(oldId);
            TableMessageList.NewInstance.UpdateItem(oldId);
            TableMessageList.NewInstance.UpdateItem(newId);
         });
      }

      /// <summary>
      /// Switches to the archive view by setting ArchiveMessage, refreshing the activity, reloading
      /// the list through the inherited parameterless AddDataMessages, and clearing any selection.
      /// </summary>
      public void ShowArchives()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            ArchiveMessage = true;
            MessagesActivity.Instance.Update();
            AddDataMessages();
            TableMessageList.NewInstance.Adapter.Unselected();
         });
      }

      public override void ViewWillDisappear()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.Adapter?.Unselected();
            base.ViewWillDisappear();
         });
      }
      protected override void UpdateData(string id)
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.UpdateItem(id);
         });
      }
      public override void AllMessagesWindow()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            base.AllMessagesWindow();
            MessagesActivity.Instance.Update();
         });
      }
      protected override void ShowMessageWindow()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            base.ShowMessageWindow();
            MessagesActivity.Instance.Update();
            TableMessageList.NewInstance.Adapter?.Unselected();
         });
      }

      /// <summary>
      /// Back works in up to three steps. The first press clears a selection if there is one. The
      /// next leaves the archive view through ShowMessageWindow. Only after that does it hand
      /// control to the main activity's BackClick.
      /// </summary>
      public void OnBackClick()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            if (TableMessageList.NewInstance.Adapter != null && !string.IsNullOrEmpty(TableMessageList.NewInstance.Adapter.SelectedItemUUID))
            {
               TableMessageList.NewInstance.Adapter?.Unselected();
            }
            else if (ArchiveMessage)
            {
               ShowMessageWindow();
            }
            else NavigationUi.Instance.AppActivityMain.BackClick(true);
         });
      }
      public void SeachClick()
      {
      }
      public override void AddDataContacts(bool updateValues = false)
      {
      }
      /// <summary>
      /// For each chat id, transfers tied to that chat are cancelled, attachment files are deleted
      /// when removeAttach is set, the chat is cleared with its last message and unread count
      /// reset, and the chat is removed from the list and the parser. The message bar is refreshed
      /// once after all chats are processed.
      /// </summary>
      public override void RemoveMessage(List<string> chats, bool removeAttach)
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            foreach (var chatId in chats)
            {
               var chat = AppData.GetChat(chatId);

               SendFile.Instance.ManualCancelUploadDownload(string.Empty, chatId);

               TryCatchMethod.ActionTryCatch(() =>
               {
                  if (removeAttach)
                     for (int i = 0; i < chat.GetCount; i++)
                     {
                        var message = chat.GetMessageByIndex(i);
                        // Failures are swallowed per message, so one undeletable file does not
                        // stop the rest of the chat's attachments from being deleted.
                        try
                        {
                           if (message.Attachment != null)
                           {
                              DataValues.DeleteFile(message.Attachment.PathFile);
                              DataValues.DeleteFile(message.Attachment.PathPreviewFile);
                           }
                        }
                        catch { }
                     }
               });


               chat.ClearChat();
               chat.LastMessage = string.Empty;
               chat.CountNewMessage = 0;
               if (chat != null)
               {
                  for (int i = 0; i < chat.GetCount; i++)
                  {
                     var mess = chat.GetMessageByIndex(i);
                     if (mess.Attachment != null)
                        SendFile.Instance.ManualCancelUploadDownload(mess.Attachment.AttachUUID, "");
                  }
               }
               RemoveChat(chatId);
            }
            NavigationUi.Instance.AppActivityMain.UpdateMessageBar();
         });
      }

      /// <summary>
      /// Adapter removal is posted to the main thread because it touches the list view. Removal
      /// from the parser runs right away on the calling thread, so the two may complete in either
      /// order.
      /// </summary>
      protected override void RemoveChat(string chatId)
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            MainController.Instance.OnMainThread(() =>
            {
               TableMessageList.NewInstance.Adapter?.Remove(chatId);
            });
            MessageParser.Instance.RemoveChat(chatId);
         });
      }

      public override MessageLeaveType MesageHistory
      {
         get
         {
            return MainController.Instance.Settings.GetSetMessageLeaveHistory;
         }
      }

      public override void AddDataMessages(List<string> ids)
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.AddRange(ids);
         });
      }

      /// <summary>
      /// After a reconnect every row is refreshed, not only the changed ones.
      /// </summary>
      protected override void Reconnect()
      {
         TryCatchMethod.ActionTryCatch(() =>
         {
            TableMessageList.NewInstance.UpdateAll();
         });
      }
   }
}
