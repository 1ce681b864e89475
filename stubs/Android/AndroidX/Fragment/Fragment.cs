// Stand-in for the Android platform: AndroidX fragments (Fragment, FragmentActivity, FragmentManager,
// FragmentTransaction, DialogFragment, FragmentPagerAdapter). A committed transaction runs on the main thread
// (CommitNow at once): Add/Replace attach the fragment to its host, run OnAttach/OnCreate/OnCreateView
// (the view goes into the container with the given id)/OnViewCreated/OnActivityCreated, then bring it to
// its host's state (OnStart/OnResume); Remove runs it down (OnPause ... OnDetach) and takes its view out.
// Show/Hide set the view's visibility and call OnHiddenChanged. A fragment follows its activity's lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager Manager;
        internal FragmentManager Children;
        internal int State; // 0 none, 1 created, 2 started, 3 resumed
        internal int ContainerId;

        public Fragment() { }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentActivity Activity => Manager?.HostActivity;

        public Context Context => Manager?.HostActivity;

        public Android.Views.View View { get; private set; }

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        public int Id => ContainerId;

        public bool IsAdded => Manager != null;

        public bool IsDetached { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool IsVisible => IsAdded && !IsHidden && View != null && State >= 2;

        public bool IsResumed => State >= 3;

        public bool IsRemoving { get; internal set; }

        public bool IsStateSaved => false;

        public bool RetainInstance { get; set; }

        public bool UserVisibleHint { get; set; } = true;

        public bool HasOptionsMenu { get; private set; }

        public Fragment ParentFragment => Manager?.ParentFragment;

        public FragmentManager FragmentManager => Manager;

        public FragmentManager ParentFragmentManager => Manager ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not associated with a fragment manager.");

        public FragmentManager ChildFragmentManager => Children ??= new FragmentManager(null, this);

        public Android.Content.Res.Resources Resources => (Context ?? Application.Context).Resources;

        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(Context ?? Application.Context);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public Android.Views.View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView().");

        public string GetString(int resId) => Resources.GetString(resId);

        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;

        public void SetRetainInstance(bool retain) => RetainInstance = retain;

        public void StartActivity(Intent intent) => RequireContext().StartActivity(intent);

        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityForResult(intent, requestCode);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions?.Length ?? 0];
            Looper.MainLooper.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions ?? new string[0], results), 0, null);
        }

        public virtual void OnAttach(Context context) { }
        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnLowMemory() { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void SetUserVisibleHint(bool isVisibleToUser) => UserVisibleHint = isVisibleToUser;

        internal virtual void BeforeCreateView() { }
        internal virtual void AfterCreateView() { }
        internal virtual void AfterStart() { }
        internal virtual void AfterStop() { }
        internal virtual void AfterDestroyView() { }

        // Moves the fragment up to (or down to) a lifecycle state: 1 created (with its view), 2 started, 3 resumed.
        internal void MoveTo(int target, ViewGroup container)
        {
            while (State < target)
            {
                switch (State)
                {
                    case 0:
                        OnAttach((Context)Activity ?? Application.Context);
                        if (Activity != null)
                            OnAttach(Activity);
                        OnCreate(null);
                        BeforeCreateView();
                        var view = OnCreateView(Android.Views.LayoutInflater.From((Context)Activity ?? Application.Context), container, null);
                        View = view;
                        if (view != null)
                        {
                            if (container != null)
                                container.AddView(view);
                            if (IsHidden)
                                view.Visibility = ViewStates.Gone;
                            OnViewCreated(view, null);
                        }
                        AfterCreateView();
                        OnActivityCreated(null);
                        OnViewStateRestored(null);
                        State = 1;
                        Children?.MoveAll(1);
                        break;
                    case 1:
                        OnStart();
                        AfterStart();
                        State = 2;
                        Children?.MoveAll(2);
                        break;
                    case 2:
                        OnResume();
                        State = 3;
                        Children?.MoveAll(3);
                        break;
                }
            }
            while (State > target)
            {
                switch (State)
                {
                    case 3:
                        Children?.MoveAll(2);
                        OnPause();
                        State = 2;
                        break;
                    case 2:
                        Children?.MoveAll(1);
                        OnStop();
                        AfterStop();
                        State = 1;
                        break;
                    case 1:
                        Children?.MoveAll(0);
                        if (View != null)
                        {
                            OnDestroyView();
                            View.Parent?.RemoveView(View);
                            View = null;
                        }
                        AfterDestroyView();
                        OnDestroy();
                        OnDetach();
                        State = 0;
                        break;
                }
            }
        }

        internal void SetHidden(bool hidden)
        {
            if (IsHidden == hidden)
                return;
            IsHidden = hidden;
            if (View != null)
                View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            OnHiddenChanged(hidden);
        }
    }

    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        FragmentManager _fragments;

        public FragmentActivity() { }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this, null);

        internal override void HostStateChanged(int state)
        {
            base.HostStateChanged(state);
            _fragments?.MoveAll(state);
        }

        public virtual void OnAttachFragment(Fragment fragment) { }

        /// <summary>The back key pops the fragment back stack first, then finishes the activity.</summary>
        public override void OnBackPressed()
        {
            if (_fragments != null && _fragments.PopBackStackImmediate())
                return;
            base.OnBackPressed();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity _activity;
        internal readonly Fragment ParentFragment;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            _activity = activity;
            ParentFragment = parent;
        }

        internal FragmentActivity HostActivity => _activity ?? ParentFragment?.Activity;

        int HostState => _activity != null ? _activity.HostState : ParentFragment?.State ?? 0;

        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public bool IsDestroyed => HostState == 0 && (_activity?.IsDestroyed ?? false);

        public bool IsStateSaved => false;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);

        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id);

        public bool ExecutePendingTransactions() => true;

        public void PopBackStack()
        {
            Looper.MainLooper.Enqueue(() => PopBackStackImmediate(), 0, null);
        }

        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0)
                return false;
            var t = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            t.Reverse();
            return true;
        }

        ViewGroup Container(int id)
        {
            if (id == 0)
                return null;
            if (ParentFragment != null)
                return ParentFragment.View?.FindViewById(id) as ViewGroup;
            return _activity?.FindViewById(id) as ViewGroup;
        }

        internal void Add(Fragment f, int containerId, string tag)
        {
            if (f == null || _added.Contains(f))
                return;
            f.Manager = this;
            f.ContainerId = containerId;
            if (tag != null)
                f.Tag = tag;
            f.IsRemoving = false;
            _added.Add(f);
            _activity?.OnAttachFragment(f);
            f.MoveTo(Math.Max(1, HostState), Container(containerId));
        }

        internal void Remove(Fragment f)
        {
            if (f == null || !_added.Contains(f))
                return;
            f.IsRemoving = true;
            f.MoveTo(0, null);
            _added.Remove(f);
            f.Manager = null;
        }

        internal void Replace(int containerId, Fragment f, string tag)
        {
            foreach (var old in _added.Where(x => x.ContainerId == containerId && x != f).ToList())
                Remove(old);
            Add(f, containerId, tag);
        }

        internal void AddToBackStack(FragmentTransaction t) => _backStack.Add(t);

        internal void MoveAll(int state)
        {
            foreach (var f in _added.ToList())
                f.MoveTo(state, Container(f.ContainerId));
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        readonly List<Action> _ops = new List<Action>();
        readonly List<Action> _undo = new List<Action>();
        bool _backStack;
        bool _committed;

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            _ops.Add(() => _manager.Add(fragment, containerViewId, tag));
            _undo.Add(() => _manager.Remove(fragment));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _ops.Add(() => _manager.Replace(containerViewId, fragment, tag));
            _undo.Add(() => _manager.Remove(fragment));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _ops.Add(() => _manager.Remove(fragment));
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            _ops.Add(() => fragment?.SetHidden(false));
            _undo.Add(() => fragment?.SetHidden(true));
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            _ops.Add(() => fragment?.SetHidden(true));
            _undo.Add(() => fragment?.SetHidden(false));
            return this;
        }

        public FragmentTransaction Detach(Fragment fragment)
        {
            _ops.Add(() => { if (fragment != null) fragment.IsDetached = true; });
            return this;
        }

        public FragmentTransaction Attach(Fragment fragment)
        {
            _ops.Add(() => { if (fragment != null) fragment.IsDetached = false; });
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            _backStack = true;
            return this;
        }

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction SetTransition(int transit) => this;

        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        public bool IsEmpty => _ops.Count == 0;

        public int Commit()
        {
            Enqueue();
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow() => Run();

        public void CommitNowAllowingStateLoss() => Run();

        void Enqueue()
        {
            if (_committed)
                throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            Looper.MainLooper.Enqueue(RunOps, 0, null);
        }

        void Run()
        {
            if (_committed)
                throw new Java.Lang.IllegalStateException("commit already called");
            _committed = true;
            RunOps();
        }

        void RunOps()
        {
            for (int i = 0; i < _ops.Count; i++)
                _ops[i]();
            if (_backStack)
                _manager.AddToBackStack(this);
        }

        internal void Reverse()
        {
            for (int i = _undo.Count - 1; i >= 0; i--)
                _undo[i]();
        }
    }

    /// <summary>A fragment shown as a dialog: Show adds it and shows OnCreateDialog's dialog (by default one holding OnCreateView's view).</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        public DialogFragment() { }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; private set; }

        public bool Cancelable { get; set; } = true;

        public bool ShowsDialog { get; set; } = true;

        public void SetStyle(int style, int theme) { }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog((Context)Activity ?? Application.Context);

        public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void ShowNow(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).CommitNow();

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            Manager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        public virtual void DismissAllowingStateLoss() => Dismiss();

        public virtual void OnCancel(IDialogInterface dialog) { }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (Manager != null)
                Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        // As on Android, the dialog exists before OnCreateView (the fragment's view becomes its content afterwards);
        // it is shown when the fragment starts, hidden when it stops and dismissed with its view.
        internal override void BeforeCreateView()
        {
            if (!ShowsDialog || Dialog != null)
                return;
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);
        }

        internal override void AfterCreateView()
        {
            if (Dialog != null && View != null && Dialog.HostView == null)
                Dialog.SetContentView(View);
        }

        internal override void AfterStart()
        {
            if (ShowsDialog && Dialog != null && !Dialog.IsShowing)
                Dialog.Show();
        }

        internal override void AfterStop() => Dialog?.Hide();

        internal override void AfterDestroyView()
        {
            var d = Dialog;
            Dialog = null;
            d?.Dismiss();
        }
    }

    public abstract class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0;
        public const int BehaviorResumeOnlyCurrentFragment = 1;

        readonly FragmentManager _fm;

        protected FragmentPagerAdapter(FragmentManager fm) { _fm = fm; }

        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { _fm = fm; }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position) => position;

        /// <summary>The page's fragment, added to the pager's container (once).</summary>
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var f = _fm.FindFragmentByTag(tag);
            if (f == null)
            {
                f = GetItem(position);
                _fm.BeginTransaction().Add(container.Id, f, tag).CommitNowAllowingStateLoss();
            }
            return f;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
    }

    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm) { }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : AndroidX.Core.App.ComponentActivity
    {
        public ComponentActivity() { }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { }

        protected ComponentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
