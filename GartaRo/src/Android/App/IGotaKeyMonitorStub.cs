/*
 * Implements both ends of a Binder interface through which key events are reported and an
 * IGotaKeyHandler callback is registered. A subclass of the stub supplies the ten abstract
 * methods, and OnTransact unpacks each incoming call by transaction code, checks the token,
 * invokes the method and packs any result into the reply. AsInterface turns an IBinder into the
 * interface, returning the local stub in-process or a Proxy that forwards calls across processes.
 * SetHandler carries handler binders in both directions, each converted back through
 * IGotaKeyHandlerStub.AsInterface. PassToUser returns a boolean encoded as an int.
 */
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public abstract class IGotaKeyMonitorStub : Binder, IInterface, IGotaKeyMonitor
    {
        /// <summary>
        /// Token distinct from the handler interface's descriptor; every proxy call writes it and
        /// OnTransact enforces it before reading arguments.
        /// </summary>
        private const string descriptor = "android.app.IGotaKeyMonitor";

        /// <summary>
        /// Codes 1 to 10 for this interface only; they overlap the handler's numbers without
        /// conflict because each binder dispatches on its own table.
        /// </summary>
        internal const int TransactionSetHandler = 1;

        internal const int TransactionNotifyPTTKeyDown = 2;

        internal const int TransactionNotifyPTTKeyUp = 3;

        internal const int TransactionNotifySOSKeyDown = 4;

        internal const int TransactionNotifySOSKeyUp = 5;

        internal const int TransactionNotifySOSKeyLong = 6;

        internal const int TransactionNotifyKeyDown = 7;

        internal const int TransactionNotifyKeyUp = 8;

        internal const int TransactionNotifyKeyLong = 9;

        internal const int TransactionPassToUser = 10;

        public IGotaKeyMonitorStub()
        {
            // Registers this stub under the descriptor so an in-process QueryLocalInterface finds
            // it.
            AttachInterface(this, descriptor);
        }

        /// <summary>
        /// Null gives null; a local IGotaKeyMonitor is returned directly; any other binder is
        /// wrapped in a new Proxy.
        /// </summary>
        public static IGotaKeyMonitor AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }
            var iin = obj.QueryLocalInterface(descriptor);

            if (iin != null && iin is IGotaKeyMonitor)
                return (IGotaKeyMonitor)iin;

            return new Proxy(obj);
        }

        public IBinder AsBinder()
        {
            return this;
        }

        // Interface Methods
        public abstract IGotaKeyHandler SetHandler(IGotaKeyHandler callback);
        public abstract void NotifyPTTKeyDown();
        public abstract void NotifyPTTKeyUp();
        public abstract void NotifySOSKeyDown();
        public abstract void NotifySOSKeyUp();
        public abstract void NotifySOSKeyLong();
        public abstract void NotifyKeyDown(int keyCode);
        public abstract void NotifyKeyUp(int keyCode);
        public abstract void NotifyKeyLong(int keyCode);
        public abstract bool PassToUser();


        /// <summary>
        /// Each case enforces the token, reads arguments in the order the Proxy wrote them, calls
        /// the abstract method and writes an empty exception header followed by any return value.
        /// It returns true once the call has been handled.
        /// </summary>
        protected override bool OnTransact(int code, Parcel data, Parcel reply, [GeneratedEnum] TransactionFlags flags)
        {
            switch (code)
            {
                case TransactionSetHandler:
                    {
                        data.EnforceInterface(descriptor);
                        IGotaKeyHandler _arg0 = null;
                        // The incoming callback binder becomes a usable handler; a null binder
                        // yields null, and a binder from another process becomes a handler Proxy.
                        _arg0 = IGotaKeyHandlerStub.AsInterface(data.ReadStrongBinder());
                        var _result = SetHandler(_arg0);
                        reply.WriteNoException();
                        // The returned handler goes back as a binder, or null when SetHandler
                        // returned null, placed after the exception header where the Proxy reads
                        // it.
                        reply.WriteStrongBinder(_result != null ? _result.AsBinder() : null);
                        data.WriteStrongBinder(_arg0 != null ? _arg0.AsBinder() : null);
                        return true;
                    }

                case TransactionNotifyPTTKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        NotifyPTTKeyDown();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionNotifyPTTKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        NotifyPTTKeyUp();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionNotifySOSKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        NotifySOSKeyDown();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionNotifySOSKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        NotifySOSKeyUp();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionNotifySOSKeyLong:
                    {
                        data.EnforceInterface(descriptor);
                        NotifySOSKeyLong();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionNotifyKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        // The key code is read right after the token, matching the Proxy's write
                        // order.
                        _arg0 = data.ReadInt();
                        NotifyKeyDown(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }
                case TransactionNotifyKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        _arg0 = data.ReadInt();
                        NotifyKeyUp(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }
                case TransactionNotifyKeyLong:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        _arg0 = data.ReadInt();
                        NotifyKeyLong(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }

                case TransactionPassToUser:
                    {
                        data.EnforceInterface(descriptor);
                        var _result = PassToUser();
                        reply.WriteNoException();
                        // The bool is sent as an int: true becomes 1 and false becomes 0.
                        reply.WriteInt((_result) ? 1 : 0);
                        return true;
                    }

                // Descriptor query: it answers with the interface name and checks no token.
                case InterfaceTransaction:
                    {
                        reply.WriteString(descriptor);
                        return true;
                    }
            }
            // Any other code is passed to the Binder base implementation.
            return base.OnTransact(code, data, reply, flags);

        }

        /// <summary>
        /// Client side for a monitor in another process; each method becomes a blocking transaction
        /// on the held remote binder.
        /// </summary>
        public class Proxy : Java.Lang.Object, IGotaKeyMonitor
        {
            private IBinder remote;

            public Proxy(IBinder remote) 
            {
                this.remote = remote;
            }

            public IBinder AsBinder()
            {
                return remote;
            }

            public string GetInterfaceDescriptor()
            {
                return descriptor;
            }

            /// <summary>
            /// Sends the callback as a strong binder and reads back the handler the remote
            /// SetHandler returned.
            /// </summary>
            public IGotaKeyHandler SetHandler(IGotaKeyHandler callback)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();
                IGotaKeyHandler _result = null;

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    // A null callback is sent as a null binder, which the receiving side turns
                    // back into null.
                    _data.WriteStrongBinder((callback != null ? callback.AsBinder() : null));
                    // Flag 0 makes this a two-way call that waits for the remote reply.
                    remote.Transact(TransactionSetHandler, _data, _reply, 0);
                    // Rethrows any exception the remote side reported before reading the result.
                    _reply.ReadException();
                    // A null reply binder gives a null result; otherwise AsInterface wraps it,
                    // usually in a handler Proxy when it comes from another process.
                    _result = IGotaKeyHandlerStub.AsInterface(_reply.ReadStrongBinder());
                }
                finally
                {
                    _reply.Recycle();
                    _data.Recycle();
                }
                return _result;
            }

            public void NotifyPTTKeyDown()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionNotifyPTTKeyDown, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifyPTTKeyUp()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionNotifyPTTKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifySOSKeyDown()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionNotifySOSKeyDown, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifySOSKeyUp()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionNotifySOSKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifySOSKeyLong()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionNotifySOSKeyLong, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifyKeyDown(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    // The key code follows the token; the stub reads it back in this order.
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionNotifyKeyDown, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifyKeyUp(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionNotifyKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void NotifyKeyLong(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionNotifyKeyLong, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public bool PassToUser()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                var _result = false;
                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionPassToUser, _data, _reply, 0);
                    _reply.ReadException();
                    // Any nonzero int counts as true, so 1 gives true and 0 gives false.
                    _result = (_reply.ReadInt() != 0);
                }
                finally
                {
                    _reply.Recycle();
                    _data.Recycle();
                }

                return  _result;
            }
        }
    }
}
