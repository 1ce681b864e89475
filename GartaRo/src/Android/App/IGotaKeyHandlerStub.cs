/*
 * Implements both ends of a Binder interface for key events: push-to-talk, SOS and generic keys
 * that carry a key code. A subclass of the stub supplies the eight abstract handlers, and
 * OnTransact receives incoming calls, checks the interface token and invokes the matching handler.
 * Callers turn an IBinder into the interface with AsInterface, which returns the stub itself
 * in-process or a Proxy otherwise. Each Proxy method writes the token and any key code into a
 * parcel, sends it under the shared transaction code and rethrows any exception the remote side
 * reported.
 */
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public abstract class IGotaKeyHandlerStub : Binder, IInterface, IGotaKeyHandler
    {
        /// <summary>
        /// Interface token that every proxy call writes and that EnforceInterface checks on
        /// receipt; both ends must use the same string or incoming calls are rejected.
        /// </summary>
        private const string descriptor = "android.app.IGotaKeyHandler";

        /// <summary>
        /// Transaction codes 1 to 8, shared by the Proxy and OnTransact; changing a value changes
        /// the wire protocol for both ends and for any peer built against these numbers.
        /// </summary>
        internal const int TransactionOnPTTKeyDown = 1;

        internal const int TransactionOnPTTKeyUp = 2;

        internal const int TransactionOnSOSKeyDown = 3;

        internal const int TransactionOnSOSKeyUp = 4;

        internal const int TransactionOnSOSKeyLong = 5;

        internal const int TransactionOnKeyDown = 6;

        internal const int TransactionOnKeyUp = 7;

        internal const int TransactionOnKeyLong = 8;

        /// <summary>
        /// Registers this object under the descriptor, so QueryLocalInterface in the same process
        /// returns it directly instead of a Proxy.
        /// </summary>
        public IGotaKeyHandlerStub()
        {
            AttachInterface(this, descriptor);
        }

        /// <summary>
        /// A null binder gives null. A binder whose local interface is an IGotaKeyHandler is
        /// returned as is, so in-process calls skip parceling. Any other binder is wrapped in a new
        /// Proxy that forwards calls as transactions.
        /// </summary>
        public static IGotaKeyHandler AsInterface(IBinder obj)
        {
            if (obj == null)
            {
                return null;
            }
            var iin = obj.QueryLocalInterface(descriptor);

            if (iin != null && iin is IGotaKeyHandler)
                return (IGotaKeyHandler)iin;

            return new Proxy(obj);
        }

        /// <summary>
        /// The stub is itself the Binder, so it returns itself.
        /// </summary>
        public IBinder AsBinder()
        {
            return this;
        }

        // Interface methods
        public abstract void OnPTTKeyDown();
        public abstract void OnPTTKeyUp();
        public abstract void OnSOSKeyDown();
        public abstract void OnSOSKeyUp();
        public abstract void OnSOSKeyLong();
        public abstract void OnKeyDown(int keyCode);
        public abstract void OnKeyUp(int keyCode);
        public abstract void OnKeyLong(int keyCode);

        /// <summary>
        /// For each known code it validates the interface token, calls the abstract handler and
        /// writes an empty exception header, so the caller's ReadException succeeds. It then
        /// returns true to mark the call as handled.
        /// </summary>
        protected override bool OnTransact(int code, Parcel data, Parcel reply, [GeneratedEnum] TransactionFlags flags)
        {
            switch (code)
            {
                case TransactionOnPTTKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        OnPTTKeyDown();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionOnPTTKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        OnPTTKeyUp();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionOnSOSKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        OnSOSKeyDown();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionOnSOSKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        OnSOSKeyUp();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionOnSOSKeyLong:
                    {
                        data.EnforceInterface(descriptor);
                        OnSOSKeyLong();
                        reply.WriteNoException();
                        return true;
                    }
                case TransactionOnKeyDown:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        // The key code sits right after the token, where the Proxy wrote it; the
                        // read order must mirror the write order.
                        _arg0 = data.ReadInt();
                        OnKeyDown(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }
                case TransactionOnKeyUp:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        _arg0 = data.ReadInt();
                        OnKeyUp(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }
                case TransactionOnKeyLong:
                    {
                        data.EnforceInterface(descriptor);
                        int _arg0;
                        _arg0 = data.ReadInt();
                        OnKeyLong(_arg0);
                        reply.WriteNoException();
                        data.WriteInt(_arg0);
                        return true;
                    }
                // Descriptor query: it replies with the interface name and checks no token.
                case InterfaceTransaction:
                    {
                        reply.WriteString(descriptor);
                        return true;
                    }
            }
            // Codes not listed above are passed to the Binder base implementation.
            return base.OnTransact(code, data, reply, flags);

        }

        /// <summary>
        /// Client side for a handler that lives behind a binder in another process; it turns each
        /// interface call into a transaction on the held remote binder.
        /// </summary>
        public class Proxy : Java.Lang.Object, IGotaKeyHandler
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

            /// <summary>
            /// Returns the same descriptor the stub registers, so both ends agree.
            /// </summary>
            public string GetInterfaceDescriptor()
            {
                return descriptor;
            }

            public void OnPTTKeyDown()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    // The token goes first so the receiving EnforceInterface accepts the call.
                    _data.WriteInterfaceToken(descriptor);
                    // Flag 0 makes this a two-way call that blocks until the remote OnTransact
                    // finishes and fills the reply.
                    remote.Transact(TransactionOnPTTKeyDown, _data, _reply, 0);
                    // Throws here if the remote side wrote an exception instead of
                    // WriteNoException.
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnPTTKeyUp()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionOnPTTKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnSOSKeyDown()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionOnSOSKeyDown, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnSOSKeyUp()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionOnSOSKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnSOSKeyLong()
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    remote.Transact(TransactionOnSOSKeyLong, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnKeyDown(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    // The key code follows the token; OnTransact reads it back with ReadInt in
                    // this same order.
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionOnKeyDown, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnKeyUp(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionOnKeyUp, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }

            public void OnKeyLong(int keyCode)
            {
                var _data = Parcel.Obtain();
                var _reply = Parcel.Obtain();

                try
                {
                    _data.WriteInterfaceToken(descriptor);
                    _data.WriteInt(keyCode);
                    remote.Transact(TransactionOnKeyLong, _data, _reply, 0);
                    _reply.ReadException();
                }
                finally
                {
                    _data.Recycle();
                }
            }
        }
    }
}
