/*
 * Swipe-to-reveal action buttons for a RecyclerView. SwipeMessageList is an ItemTouchHelper
 * callback: while a row is dragged, it draws a strip of MessageListButton under the row and stops
 * the row's offset at the width of that strip. Subclasses supply each side's buttons, which are
 * cached per position in buttonsBuffer during the gesture. When OnSwiped fires, that row's buttons
 * become the active buttons and swipePosition marks the open row. MyOnTouchListener and
 * MyGestureListener then turn taps into button clicks, whose listeners call CancelSwipe and one of
 * the Action fields. CancelSwipe queues positions, and RecoverSwipedItem rebinds them so they
 * redraw closed.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using System;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using static AndroidX.RecyclerView.Widget.ItemTouchHelper;

namespace GartaRo
{
    public class MessageListButton
    {
        private string text;
        private Color color;
        private int imageResId;
        /// <summary>
        /// Null until the first OnDraw, so a button that was never drawn can't be clicked.
        /// </summary>
        private RectF clickRegion;
        private MyButtonClickListener clickListener;
        private Context context;
        private int textSize;
        private int buttonWidth;
        private Color textColor;
        /// <summary>
        /// The row position from the last draw, which is passed to the listener on click.
        /// </summary>
        private int pos;

        public MessageListButton(Context context, string text, int textSize, int buttonWidth, int imageResId, Color color, Color textColor, MyButtonClickListener clickListener)
        {
            this.textSize = textSize;
            this.buttonWidth = buttonWidth;
            this.context = context;
            this.text = text;
            this.imageResId = imageResId;
            this.color = color;
            this.textColor = textColor;
            this.clickListener = clickListener;
        }

        /// <summary>
        /// Returning true ends the hit-test loop in MyGestureListener.
        /// </summary>
        public bool onClick(float x, float y)
        {
            if (clickRegion != null && clickRegion.Contains(x, y))
            {
                clickListener.OnClick(pos);
                return true;
            }
            return false;
        }

        public void OnDraw(float scale, Canvas c, RectF rect, int pos)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                Paint p = new Paint();
                p.Color = color;
                c.DrawRect(rect, p);
                float h = rect.Height();
                float w = rect.Width();
                Rect txt_bounds = new Rect();
                TextPaint textPaint = new TextPaint();
                textPaint.Color = textColor;
                textPaint.TextSize = textSize;
                textPaint.TextAlign = Paint.Align.Left;
                var test = text;
                string[] textEl = new string[] { test };
                // The text is split only when the button is fully revealed. That happens when the
                // row's dX is clamped: with 3 buttons of 200, dX becomes -600, each rect is 200
                // wide, and the width equals buttonWidth. If the text fits unchanged, it stays one
                // line; otherwise every space becomes a line break, so "Mark as read" becomes
                // three lines.
                if (Math.Abs(w) == buttonWidth)
                {
                    test = TextUtils.Ellipsize(text, textPaint, w, TextUtils.TruncateAt.End);
                    if (test.Equals(text))
                    {
                        textEl = new string[] { test };
                    }
                    else
                    {
                        test = text.Replace(" ", "\n");
                        textEl = test.Split("\n");
                    }
                }

                textPaint.GetTextBounds(test, 0, test.Length, txt_bounds);
                float txt_width = 0;
                float txt_height = 0;

                // The baseline is chosen so the text's bounds sit centred vertically in the rect.
                txt_height = h / 2 + txt_bounds.Height() / 2f - txt_bounds.Bottom;

                // The icon is 32dp converted to pixels, then capped to the rect width so it never
                // overflows a narrow button.
                var iconSize = 32 * (NavigationUi.Instance.DisplayDensity);

                if (imageResId == 0)
                {
                    c.DrawText(text, rect.Left + txt_width, rect.Top + txt_height, p);
                }
                else
                {
                    if (iconSize > Math.Abs(w))
                        iconSize = Math.Abs(w);

                    Drawable background = ContextCompat.GetDrawable(context, imageResId);

                    // The icon is centred horizontally and raised 5dp above vertical centre.
                    // Below, the text baseline moves 15dp down so the text sits under the icon.
                    float buttonBounds_top = rect.Top + (h - iconSize) / 2 - (NavigationUi.Instance.DisplayDensity * 5);
                    float buttonBounds_bottom = buttonBounds_top + iconSize;
                    float buttonBounds_left = rect.Left + (w - iconSize) / 2;
                    float buttonBounds_right = buttonBounds_left + iconSize;

                    background.SetBounds((int)buttonBounds_left, (int)buttonBounds_top, (int)buttonBounds_right, (int)buttonBounds_bottom);
                    background.Draw(c);
                    txt_height = h / 2 + txt_bounds.Height() / 2f - txt_bounds.Bottom + (NavigationUi.Instance.DisplayDensity * 15);

                }
                foreach (var item in textEl)
                {
                    // Each line is ellipsized to the button width and centred horizontally. Each
                    // later line moves down by 0.75 of the font's ascent plus descent.
                    var elText = TextUtils.Ellipsize(item, textPaint, w, TextUtils.TruncateAt.End);

                    txt_bounds = new Rect();
                    textPaint.GetTextBounds(elText, 0, elText.Length, txt_bounds);
                    txt_width = w / 2 - txt_bounds.Width() / 2f - txt_bounds.Left;
                    c.DrawText(elText, rect.Left + txt_width, rect.Top + txt_height, textPaint);
                    txt_height += (-textPaint.Ascent() + textPaint.Descent()) * 0.75f;
                }

                // The region is recorded at draw time, so a tap matches what is on screen at that
                // moment.
                clickRegion = rect;

                this.pos = pos;
            });
        }
    }

    public abstract class SwipeMessageList : ItemTouchHelper.SimpleCallback
    {
        public Action<int> DeleteAction;
        public Action<int> PinAction;
        public Action<int> MuteAction;
        public Action<int> ArchiveAction;

        public RecyclerView recyclerView;
        public GestureDetector gestureDetector;

        private Context context;
        private int buttonWidth;

        /// <summary>
        /// The buttons of the row that is currently open; MyGestureListener hit-tests only these.
        /// </summary>
        public List<MessageListButton> buttons = new List<MessageListButton>();
        /// <summary>
        /// Positions waiting to be rebound to their closed state; entries of -1 are skipped when
        /// the queue is drained.
        /// </summary>
        public Queue<int> recoverQueue = new Queue<int>();
        /// <summary>
        /// Buttons built during the current gesture, keyed by row position, so the subclass factory
        /// runs once per row per direction. It is cleared on a change of direction and in OnSwiped.
        /// </summary>
        public Dictionary<int, List<MessageListButton>> buttonsBuffer = new Dictionary<int, List<MessageListButton>>();
        private Paint clearPaint;
        private MyGestureListener gestureListener;
        private MyOnTouchListener onTouchListener;

        /// <summary>
        /// Starts at 0.3 and is replaced by buttonWidth / 2 after the first completed swipe.
        /// </summary>
        private float swipeThreshold = 0.3f;
        /// <summary>
        /// -1 when no row is open. OnChildDraw may also store a negative adapter position here.
        /// </summary>
        public int swipePosition = -1;
        /// <summary>
        /// The clamped dX of the last swipe draw; its sign shows a change of direction. It starts
        /// at 0, which also clears the buffers.
        /// </summary>
        public float lastDir = 0;

        /// <summary>
        /// Passes 0 drag flags and left and right swipe flags. It then hooks the gesture detector
        /// and touch listener to the recycler view and attaches the ItemTouchHelper.
        /// </summary>
        public SwipeMessageList(Context context, RecyclerView recyclerView, int buttonWidth) : base(0, ItemTouchHelper.Left | ItemTouchHelper.Right)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                this.recyclerView = recyclerView;
                buttons = new List<MessageListButton>();
                buttonsBuffer = new Dictionary<int, List<MessageListButton>>();
                this.buttonWidth = buttonWidth;

                gestureListener = new MyGestureListener(this);
                onTouchListener = new MyOnTouchListener(this);
                gestureDetector = new GestureDetector(context, gestureListener);
                this.recyclerView.SetOnTouchListener(onTouchListener);

                AttachSwipe();
            });
        }

        /// <summary>
        /// Called for a left swipe; it fills underlayButtons with the buttons revealed on the right
        /// side of the row.
        /// </summary>
        public abstract void InstantiateMyButtonRight(RecyclerView.ViewHolder viewHolder, List<MessageListButton> underlayButtons, int pos);

        /// <summary>
        /// Called for a right swipe; it fills underlayButtons with the buttons revealed on the left
        /// side of the row.
        /// </summary>
        public abstract void InstantiateMyButtonLeft(RecyclerView.ViewHolder viewHolder, List<MessageListButton> underlayButtons, int pos);

        /// <summary>
        /// The row being closed. OnChildDraw draws it with no buttons while it settles back, until
        /// the user drags it again.
        /// </summary>
        private int _cancellSwipe;
        public void CancelSwipe()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The position is queued before swipePosition is reset, so that RecoverSwipedItem
                // rebinds the row that was open.
                recoverQueue.Enqueue(swipePosition);
                _cancellSwipe = swipePosition;
                swipePosition = -1;
                RecoverSwipedItem();
            });
        }

        public void RecoverSwipedItem()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                while (recoverQueue.Count > 0)
                {
                    int pos = recoverQueue.Dequeue();
                    if (pos > -1)
                    {
                        recyclerView.GetAdapter().NotifyItemChanged(pos);
                    }
                }
            });
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            int drag_flags = 0;
            int swipe_flags = ItemTouchHelper.Left | ItemTouchHelper.Right;
            return MakeMovementFlags(drag_flags, swipe_flags);
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // A negative position means the holder is no longer bound to the adapter, so
                // drawing stops.
                int pos = viewHolder.AdapterPosition;
                var adaptedDX = dX;
                var itemView = viewHolder.ItemView;

                if (pos < 0)
                {
                    swipePosition = pos;
                    return;
                }
                if (lastDir == 0)
                {
                    buttonsBuffer.Clear();
                    RecoverSwipedItem();
                }

                int totalButtonWidth = 0;

                if (actionState == ItemTouchHelper.ActionStateSwipe)
                {
                    // While a closing row animates back without a finger on it, it gets an empty
                    // button list, so nothing is drawn under it. A new drag clears the mark.
                    if (_cancellSwipe == pos)
                    {
                        if (!isCurrentlyActive)
                        {
                            DrawButtons(c, itemView, new List<MessageListButton>(), pos, adaptedDX, true);
                            return;
                        }
                        _cancellSwipe = -1;
                    }
                    else if (isCurrentlyActive)
                    {
                        // Starting to drag a different row closes the one that is already open.
                        if (swipePosition != pos && swipePosition != -1)
                        {
                            _cancellSwipe = swipePosition;
                            CancelSwipe();
                            swipePosition = -1;
                        }
                    }

                    if (dX < 0) //swipe Left
                    {
                        // Changing from a right swipe to a left swipe discards the cached buttons
                        // and rebinds rows, so the other side's buttons don't linger.
                        if (lastDir > 0)
                        {
                            buttonsBuffer.Clear();
                            RecoverSwipedItem();
                        }

                        List<MessageListButton> buffer = new List<MessageListButton>();
                        if (!buttonsBuffer.ContainsKey(pos))
                        {
                            InstantiateMyButtonRight(viewHolder, buffer, pos);
                            buttonsBuffer.Add(pos, buffer);
                        }
                        else
                        {
                            buffer = buttonsBuffer[pos];
                        }

                        // Clamping keeps the row at the strip's edge: with 2 buttons of 150, a
                        // drag to -450 becomes -300, and each button gets -150.
                        totalButtonWidth = buffer.Count * buttonWidth;

                        if (dX < -totalButtonWidth)
                        {
                            dX = -totalButtonWidth;
                        }


                        adaptedDX = dX / buffer.Count;
                        DrawButtons(c, itemView, buffer, pos, adaptedDX, true);

                    }
                    else if (dX > 0)//swipe Right
                    {
                        List<MessageListButton> buffer = new List<MessageListButton>();
                        if (lastDir < 0)
                        {
                            buttonsBuffer.Clear();
                            RecoverSwipedItem();
                        }
                        if (!buttonsBuffer.ContainsKey(pos))
                        {
                            InstantiateMyButtonLeft(viewHolder, buffer, pos);
                            buttonsBuffer.Add(pos, buffer);
                        }
                        else
                        {
                            buffer = buttonsBuffer[pos];
                        }

                        totalButtonWidth = buffer.Count * buttonWidth;

                        if (dX > totalButtonWidth)
                        {
                            dX = totalButtonWidth;
                        }

                        adaptedDX = dX / buffer.Count;
                        DrawButtons(c, itemView, buffer, pos, adaptedDX, false);

                    }
                    // The clamped value is stored, so the next draw can compare direction.
                    lastDir = dX;
                }
            });
#pragma warning disable
            // The lambda captured dX and may have clamped it, so the base class moves the row only
            // as far as the button strip.
            base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
#pragma warning restore
        }

        /// <summary>
        /// Lays the buttons edge to edge, each |dX| wide. A left swipe starts at the row's right
        /// edge and moves left; a right swipe starts at the left edge and moves right.
        /// </summary>
        private void DrawButtons(Canvas c, View itemView, List<MessageListButton> buffer, int pos, float dX, bool leftSwipe)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                float right = (leftSwipe == true) ? itemView.Right : itemView.Left;
                var change = -1f * dX;
                var scale = Math.Abs(dX) / buttonWidth / buffer.Count;

                foreach (var item in buffer)
                {
                    float left = right - change;
                    item.OnDraw(scale, c, leftSwipe == true ?
                        new RectF(left, itemView.Top, right, itemView.Bottom) :
                        new RectF(right, itemView.Top, left, itemView.Bottom), pos);
                    right = left;
                }
            });
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        public override bool IsItemViewSwipeEnabled => true;

        public override float GetSwipeThreshold(RecyclerView.ViewHolder viewHolder)
        {
            // The base threshold is read but not used; the field's value is returned instead.
            float d = base.GetSwipeThreshold(viewHolder);
            return swipeThreshold;
        }


        public override float GetSwipeEscapeVelocity(float defaultValue)
        {
            // At a fifth of the default, a slower fling still counts as a swipe.
            return 0.2f * defaultValue;
        }

        public override float GetSwipeVelocityThreshold(float defaultValue)
        {
            // Raises the velocity cap to five times the default for fling-based swipes.
            return 5f * defaultValue;
        }

        public override bool IsLongPressDragEnabled => false;

        private void clearCanvas(Canvas c, float v, float top, float right, float bottom)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                c.DrawRect(v, top, right, bottom, clearPaint);
            });
        }


        /// <summary>
        /// Fires when a swipe passes the threshold, which makes that row the open one. The previous
        /// open row is queued and closed. Its buffered buttons become the active list; clearing the
        /// dictionary afterwards leaves that list intact.
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                int pos = viewHolder.AdapterPosition;

                if (swipePosition != pos)
                {
                    if (!recoverQueue.Contains(swipePosition))
                        recoverQueue.Enqueue(swipePosition);
                    _cancellSwipe = -1;
                    CancelSwipe();

                    swipePosition = pos;

                    if (buttonsBuffer.ContainsKey(swipePosition))
                        buttons = buttonsBuffer[swipePosition];
                    else
                        buttons.Clear();
                    buttonsBuffer.Clear();
                }
                swipeThreshold = buttonWidth / 2f;
            });
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
#pragma warning disable
                base.ClearView(recyclerView, viewHolder);
#pragma warning restore
                var pos = viewHolder.AdapterPosition;
                // Once the helper releases the open row, no row counts as open.
                if (pos == swipePosition)
                {
                    swipePosition = -1;
                }
            });
        }

        /// <summary>
        /// The constructor calls this; each further call attaches another ItemTouchHelper.
        /// </summary>
        public void AttachSwipe()
        {
            var itemTouchHelper = new ItemTouchHelper(this);
            itemTouchHelper.AttachToRecyclerView(recyclerView);
        }

    }
}
