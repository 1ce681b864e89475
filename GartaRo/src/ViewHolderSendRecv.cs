/*
 * Holds references to one list row's views, with slots for both a send and a receive holder, plus
 * three write-only callback properties that attach to static events. Each setter detaches the
 * handler it stored earlier, attaches the new one and records it, so a holder keeps at most one
 * handler on each event. Since the events are static, a handler stays subscribed until its
 * property is set to null or replaced.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using MelriLix;
using Android.Widget;
using Java.Lang;
using Android.Text;
using Android.Text.Method;
using Android.Runtime;
using Android.Util;
using System.Collections.Concurrent;
using System.Timers;

namespace GartaRo
{
    public class ViewHolderSendRecv : Java.Lang.Object
    {
        /// <summary>
        /// Last handler attached through the matching setter, kept so the next assignment can
        /// detach it.
        /// </summary>
        protected Action<string, string> _uploadUpdateAction;
        protected Action<string, string> _messageAskAction;
        protected Action<string, string> _fileAskAction;
        public Action<string, string> UploadUpdateAction
        {
            set
            {
                // Assigning null only detaches the old handler, leaving nothing subscribed from
                // this holder.
                if (_uploadUpdateAction != null) SendFileBase.UploadUpdate -= _uploadUpdateAction;
                if (value != null) SendFileBase.UploadUpdate += value;
                _uploadUpdateAction = value;
            }
        }

        public Action<string, string> MessageAskAction
        {
            set
            {
                // Same swap pattern as UploadUpdateAction, applied to EventManager.MessageAsk.
                if (_messageAskAction != null) EventManager.MessageAsk -= _messageAskAction;
                if (value != null) EventManager.MessageAsk += value;
                _messageAskAction = value;
            }
        }

        public Action<string, string> FileAskAction
        {
            set
            {
                // Same swap pattern, applied to EventManager.FileAsk.
                if (_fileAskAction != null) EventManager.FileAsk -= _fileAskAction;
                if (value != null) EventManager.FileAsk += value;
                _fileAskAction = value;
            }
        }

        public View ConvertView { get; set; }
        public MyViewHolder SendHolder { get; set; }
        public MyViewHolder ReceiveHolder { get; set; }

        public LinearLayout DataLayout { get; set; }

        public LinearLayout Loading { get; set; }

        public View ViewLeft { get; set; }
        public View ViewRight { get; set; }

        public TextView DataText { get; set; }

        public TextView NewMessageText { get; set; }

        public FrameLayout NewMessageLayout { get; set; }

        public FrameLayout LoadEmptyLayout { get; set; }

        public TextView LoadEmptyText { get; set; }

        public long RequestId { get; set; }

        public string UUID { get; set; }
    }
}
