// Stand-in for Google Play Services (Android.Gms.Common, Android.Gms.Tasks): the device has Play services
// (IsGooglePlayServicesAvailable answers Success); an API client connects at once. A Task completes on the
// main thread, successfully or with its exception, and runs its listeners then.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int SignInRequired = 4;
        public const int InvalidAccount = 5;
        public const int ResolutionRequired = 6;
        public const int NetworkError = 7;
        public const int InternalError = 8;
        public const int ServiceInvalid = 9;
        public const int DeveloperError = 10;
        public const int Canceled = 13;
        public const int Timeout = 14;
        public const int ServiceUpdating = 18;
        public const int ServiceMissingPermission = 19;

        public ConnectionResult(int statusCode) { ErrorCode = statusCode; }

        public int ErrorCode { get; }

        public bool IsSuccess => ErrorCode == Success;

        public bool HasResolution => false;

        public string ErrorMessage => IsSuccess ? null : "error " + ErrorCode;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public const string GooglePlayServicesPackage = "com.google.android.gms";

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public virtual bool IsUserResolvableError(int errorCode) => false;

        public virtual Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => null;

        public virtual string GetErrorString(int errorCode) => "error " + errorCode;
    }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int SuccessCache = -1;
        public const int Success = 0;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int SignInRequired = 4;
        public const int InvalidAccount = 5;
        public const int ResolutionRequired = 6;
        public const int NetworkError = 7;
        public const int InternalError = 8;
        public const int DeveloperError = 10;
        public const int Error = 13;
        public const int Interrupted = 14;
        public const int Timeout = 15;
        public const int Canceled = 16;
        public const int ApiNotConnected = 17;
    }

    public interface IResult : IJavaObject
    {
        Statuses Status { get; }
    }

    /// <summary>com.google.android.gms.common.api.Status (Statuses in the binding).</summary>
    public sealed class Statuses : Java.Lang.Object, IResult, IParcelable
    {
        public Statuses(int statusCode) : this(statusCode, null) { }

        public Statuses(int statusCode, string statusMessage)
        {
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }

        public int StatusCode { get; }

        public string StatusMessage { get; }

        public bool IsSuccess => StatusCode <= 0;

        public bool HasResolution => false;

        public Statuses Status => this;

        /// <summary>A location settings check's resolution (ResolutionRequired) is Play services' prompt to turn on the device's
        /// location, an activity of its own over the activity: that one pauses while it shows; OK turns location on and gives
        /// OnActivityResult(requestCode, Ok), No thanks gives Canceled, and the activity resumes after its result.
        /// No other resolution screen exists here: the activity gets OnActivityResult(requestCode, Canceled).</summary>
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
            if (StatusCode != CommonStatusCodes.ResolutionRequired)
            {
                Looper.MainLooper.Enqueue(() => activity.PerformActivityResult(requestCode, Result.Canceled, null), 0, null);
                return;
            }
            Looper.MainLooper.Enqueue(() =>
            {
                activity.PerformPause();
                new AlertDialog.Builder(activity).SetTitle("Turn on device location").SetMessage("For a better experience, turn on device location.").SetCancelable(false)
                    .SetPositiveButton("OK", (s, e) => { AndroidHost.Locations.Switch(true); Answered(activity, requestCode, Result.Ok); })
                    .SetNegativeButton("No thanks", (s, e) => Answered(activity, requestCode, Result.Canceled)).Show();
            }, 0, null);
        }

        static void Answered(Activity activity, int requestCode, Result result)
        {
            activity.PerformActivityResult(requestCode, result, null);
            activity.PerformResume();
        }
    }

    public class ApiException : Java.Lang.Exception
    {
        public ApiException(Statuses status) : base(status.StatusCode + ": " + status.StatusMessage) { Status = status; }
        public Statuses Status { get; }
        public int StatusCode => Status.StatusCode;
    }

    public class ResolvableApiException : ApiException
    {
        public ResolvableApiException(Statuses status) : base(status) { }
        public void StartResolutionForResult(Activity activity, int requestCode) => Status.StartResolutionForResult(activity, requestCode);
    }

    public sealed class Api : Java.Lang.Object
    {
        internal Api(string name) { Name = name; }
        internal string Name { get; }
    }

    /// <summary>The old API client: Connect reports "connected" to its callbacks on the main thread.</summary>
    public abstract class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks : Android.Gms.Common.Api.Internal.IConnectionCallbacks
        {
        }

        public interface IOnConnectionFailedListener : Android.Gms.Common.Api.Internal.IOnConnectionFailedListener
        {
        }

        public abstract bool IsConnected { get; }
        public abstract bool IsConnecting { get; }
        public abstract void Connect();
        public abstract void Disconnect();

        public sealed class Builder : Java.Lang.Object
        {
            readonly List<IConnectionCallbacks> _callbacks = new List<IConnectionCallbacks>();

            public Builder(Context context) { }

            public Builder AddApi(Api api) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                _callbacks.Add(listener);
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            public GoogleApiClient Build() => new Client(_callbacks);
        }

        sealed class Client : GoogleApiClient
        {
            readonly List<IConnectionCallbacks> _callbacks;
            bool _connected;

            public Client(List<IConnectionCallbacks> callbacks) { _callbacks = callbacks; }

            public override bool IsConnected => _connected;

            public override bool IsConnecting => false;

            public override void Connect()
            {
                if (_connected)
                    return;
                _connected = true;
                Looper.MainLooper.Enqueue(() =>
                {
                    foreach (var c in _callbacks.ToArray())
                        c.OnConnected(null);
                }, 0, null);
            }

            public override void Disconnect() => _connected = false;
        }
    }

    public interface IPendingResult : IJavaObject
    {
    }
}

namespace Android.Gms.Common.Api.Internal
{
    public interface IConnectionCallbacks : IJavaObject
    {
        void OnConnected(Bundle connectionHint);
        void OnConnectionSuspended(int cause);
    }

    public interface IOnConnectionFailedListener : IJavaObject
    {
        void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task task);
    }

    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener : IJavaObject
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public interface IOnCanceledListener : IJavaObject
    {
        void OnCanceled();
    }

    /// <summary>A Play services task. Listeners added before or after it completes run on the main thread.</summary>
    public class Task : Java.Lang.Object
    {
        readonly List<Action> _waiting = new List<Action>();
        Java.Lang.Object _result;
        Java.Lang.Exception _exception;

        internal Task() { }

        public bool IsComplete { get; private set; }

        public bool IsSuccessful => IsComplete && _exception == null;

        public bool IsCanceled => false;

        public Java.Lang.Exception Exception => _exception;

        public Java.Lang.Object Result => _exception == null ? _result : throw new Java.Lang.RuntimeException(_exception.Message);

        internal static Task FromResult(Java.Lang.Object result)
        {
            var t = new Task();
            t.Complete(result, null);
            return t;
        }

        internal static Task FromException(Java.Lang.Exception e)
        {
            var t = new Task();
            t.Complete(null, e);
            return t;
        }

        internal void Complete(Java.Lang.Object result, Java.Lang.Exception exception)
        {
            List<Action> waiting;
            lock (_waiting)
            {
                if (IsComplete)
                    return;
                _result = result;
                _exception = exception;
                IsComplete = true;
                waiting = new List<Action>(_waiting);
                _waiting.Clear();
            }
            foreach (var w in waiting)
                Looper.MainLooper.Enqueue(w, 0, null);
        }

        Task When(Action action)
        {
            lock (_waiting)
            {
                if (!IsComplete)
                {
                    _waiting.Add(action);
                    return this;
                }
            }
            Looper.MainLooper.Enqueue(action, 0, null);
            return this;
        }

        public Task AddOnCompleteListener(IOnCompleteListener listener) => When(() => listener.OnComplete(this));

        public Task AddOnCompleteListener(Activity activity, IOnCompleteListener listener) => AddOnCompleteListener(listener);

        public Task AddOnSuccessListener(IOnSuccessListener listener) => When(() => { if (IsSuccessful) listener.OnSuccess(_result); });

        public Task AddOnSuccessListener(Activity activity, IOnSuccessListener listener) => AddOnSuccessListener(listener);

        public Task AddOnFailureListener(IOnFailureListener listener) => When(() => { if (!IsSuccessful) listener.OnFailure(_exception); });

        public Task AddOnFailureListener(Activity activity, IOnFailureListener listener) => AddOnFailureListener(listener);

        public Task AddOnCanceledListener(IOnCanceledListener listener) => this;
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        /// <summary>The task as a .NET task: its result cast to T, or its exception thrown.</summary>
        public static System.Threading.Tasks.Task<T> AsAsync<T>(this Android.Gms.Tasks.Task task) where T : class
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<T>();
            task.AddOnCompleteListener(new Listener(t =>
            {
                if (t.IsSuccessful)
                    tcs.TrySetResult(t.Result as T);
                else
                    tcs.TrySetException(t.Exception);
            }));
            return tcs.Task;
        }

        public static System.Threading.Tasks.Task AsAsync(this Android.Gms.Tasks.Task task) => task.AsAsync<Java.Lang.Object>();

        sealed class Listener : Java.Lang.Object, Android.Gms.Tasks.IOnCompleteListener
        {
            readonly Action<Android.Gms.Tasks.Task> _done;
            public Listener(Action<Android.Gms.Tasks.Task> done) { _done = done; }
            public void OnComplete(Android.Gms.Tasks.Task task) => _done(task);
        }
    }
}
